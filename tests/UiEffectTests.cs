using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiEffectTests
{
    static Image Effect(string name, Transform parent, Color color)
    {
        Image image = Scene.Ui<Image>(name, parent);
        image.color = color;
        return image;
    }

    [Fact]
    public void EffectsBlinkStepSpinPlayTheLiquidAndDestroyThemselvesOverFrames()
    {
        Scene.Fresh();
        Image blink = Effect("Blink", null, new Color(1, 0.5f, 0, 0.3f));
        blink.gameObject.AddComponent<BLNControl>();
        LightLinkCon link = Scene.Ui<Image>("Link").gameObject.AddComponent<LightLinkCon>();
        Sprite[] lights = { new Sprite(), new Sprite(), new Sprite() };
        link.lights.AddRange(lights);
        Transform spin = Scene.Add<SkillInstanceRotate>("SkillInstance").transform;
        GameObject spark = Scene.Add<DestroySelf>("Spark").gameObject;
        // NianYe plays when its object is enabled, its fields set as the editor would beforehand.
        GameObject holder = new GameObject("NianYe");
        holder.SetActive(false);
        NianYe nianYe = holder.AddComponent<NianYe>();
        nianYe.nianye0 = Effect("NianYe0", holder.transform, Color.white).gameObject;
        nianYe.nianye1 = Effect("NianYe1", holder.transform, Color.red).gameObject;
        holder.SetActive(true);
        Assert.True(nianYe.nianye0.activeSelf && nianYe.nianye1.activeSelf);
        Assert.Equal(0f, nianYe.nianye1.GetComponent<Image>().color.a);

        List<Sprite> shown = new List<Sprite>();
        float low = 1, high = 0;
        for (int frame = 1; frame <= 60; frame++)
        {
            Scene.Frames(1);
            if (shown.Count == 0 || shown[shown.Count - 1] != link.GetComponent<Image>().sprite) shown.Add(link.GetComponent<Image>().sprite);
            if (frame > 30) low = System.Math.Min(low, blink.color.a);
            else high = System.Math.Max(high, blink.color.a);
            if (frame == 5) Assert.InRange(nianYe.nianye0.transform.localScale.x, 0.01f, 0.99f);
            if (frame == 20) Assert.Equal(60f, spin.eulerAngles.z, 2);
            if (frame == 30) Assert.True(spark != null);
            if (frame == 32) Assert.True(spark == null);
        }
        // The image blinks between alpha 0.35 and 0.65 and keeps its colour.
        Assert.InRange(high, 0.649f, 0.651f);
        Assert.InRange(low, 0.349f, 0.351f);
        Assert.Equal(new Color(1, 0.5f, 0, 0).ToString(), new Color(blink.color.r, blink.color.g, blink.color.b, 0).ToString());
        Assert.Equal(new List<Sprite> { null, lights[0], lights[1], lights[2], lights[0], lights[1], lights[2], lights[0] }, shown.GetRange(0, 8));
        Assert.Equal(180f, spin.eulerAngles.z, 2);
        // The liquid shrinks away and springs back transparent, while the second image fades in.
        Assert.Equal(Vector3.one, nianYe.nianye0.transform.localScale);
        Assert.Equal(0f, nianYe.nianye0.GetComponent<Image>().color.a);
        Assert.Equal(Color.red, nianYe.nianye1.GetComponent<Image>().color);
        holder.SetActive(false);
        Assert.Equal(Color.white, nianYe.nianye0.GetComponent<Image>().color);
        Assert.False(nianYe.nianye0.activeSelf || nianYe.nianye1.activeSelf);

        // The test screen plays the same liquid on P and resets it on the next P.
        TESTNIANYE test = Scene.Add<TESTNIANYE>("TestNianYe");
        test.niaye0 = Effect("Niaye0", null, Color.white).gameObject;
        test.niaye1 = Effect("Niaye1", null, Color.red).gameObject;
        test.niaye0.SetActive(false);
        test.niaye1.SetActive(false);
        Scene.Frames(1);
        Input.PressKey(KeyCode.P);
        Scene.Frames(1);
        Assert.True(test.niaye0.activeSelf && test.niaye1.activeSelf);
        Scene.Frames(15);
        Assert.Equal(0f, test.niaye0.GetComponent<Image>().color.a);
        Assert.Equal(Color.red, test.niaye1.GetComponent<Image>().color);
        Input.PressKey(KeyCode.P);
        Scene.Frames(1);
        Assert.Equal(Color.white, test.niaye0.GetComponent<Image>().color);
        Assert.False(test.niaye0.activeSelf || test.niaye1.activeSelf);
    }

    static Color32[] Gradient(float center, bool enabled)
    {
        UITextGradient gradient = Scene.Ui<Text>("Title").gameObject.AddComponent<UITextGradient>();
        gradient.topColor = new Color32(200, 0, 0, 255);
        gradient.bottomColor = new Color32(0, 0, 100, 255);
        gradient.center = center;
        gradient.enabled = enabled;
        VertexHelper vh = new VertexHelper();
        foreach (float y in new float[] { 10, 30, -10, 0 })
            vh.AddVert(new UIVertex { position = new Vector3(0, y, 0), color = new Color32(1, 2, 3, 4) });
        gradient.ModifyMesh(vh);
        Color32[] colors = new Color32[4];
        for (int i = 0; i < 4; i++)
        {
            UIVertex v = new UIVertex();
            vh.PopulateUIVertex(ref v, i);
            colors[i] = v.color;
        }
        return colors;
    }

    static string Rgba(params Color32[] c)
    {
        return string.Join(" ", System.Array.ConvertAll(c, x => x.r + "," + x.g + "," + x.b + "," + x.a));
    }

    [Fact]
    public void TextGradientColoursVerticesByHeightAroundTheCenterAndOnlyWhenActive()
    {
        Scene.Fresh();
        // y 10, 30, -10, 0 of the span -10..30; the middle colour (100,0,50) sits at the center.
        Assert.Equal("100,0,50,255 200,0,0,255 0,0,100,255 50,0,75,255", Rgba(Gradient(0.5f, true)));
        Assert.Equal("133,0,33,255 200,0,0,255 0,0,100,255 100,0,50,255", Rgba(Gradient(0.25f, true)));
        Assert.Equal("0,0,100,255 0,0,100,255 0,0,100,255 0,0,100,255", Rgba(Gradient(0, true)));
        Assert.Equal("200,0,0,255 200,0,0,255 200,0,0,255 200,0,0,255", Rgba(Gradient(1, true)));
        Assert.Equal("1,2,3,4 1,2,3,4 1,2,3,4 1,2,3,4", Rgba(Gradient(0.5f, false)));
        VertexHelper empty = new VertexHelper();
        Scene.Ui<Text>("Empty").gameObject.AddComponent<UITextGradient>().ModifyMesh(empty);
        Assert.Equal(0, empty.currentVertCount);
    }
}
