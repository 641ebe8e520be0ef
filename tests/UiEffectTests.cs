using System.Collections.Generic;
using System.Linq;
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

    /// <summary>A returning player's map.</summary>
    static GameScene Map()
    {
        Scene.Fresh();
        Yishimu.Utils.SetBool(GuideManager.GUIDE_ISFINISH, true);
        PlayerPrefs.SetInt("firstPanel", 1);
        GameScene s = Scene.Start();
        Scene.Play("R\nwait 0.5");
        return s;
    }

    [Fact]
    public void MapArrowsBlinkTheTestKeysPlayTheLiquidAndGrowTheListAndTheInterludeCloses()
    {
        GameScene s = Map();
        Image arrow = Program.Find("Levels/0/Arrow").GetComponent<Image>();
        arrow.color = new Color(1, 0.5f, 0, 0.3f);
        float low = 1, high = 0;
        for (int frame = 1; frame <= 60; frame++)
        {
            Scene.Frames(1);
            if (frame > 30) low = System.Math.Min(low, arrow.color.a);
            else high = System.Math.Max(high, arrow.color.a);
        }
        // The arrow blinks between alpha 0.35 and 0.65 and keeps its colour.
        Assert.InRange(high, 0.649f, 0.651f);
        Assert.InRange(low, 0.349f, 0.351f);
        Assert.Equal(new Color(1, 0.5f, 0, 0).ToString(), new Color(arrow.color.r, arrow.color.g, arrow.color.b, 0).ToString());

        // The liquid's test plays it on P and resets it on the next P.
        GameObject liquid0 = Engine.AllObjects().First(o => o.name == "NianYeTest0"), liquid1 = Engine.AllObjects().First(o => o.name == "NianYeTest1");
        liquid1.GetComponent<Image>().color = Color.red;
        Scene.Play("P");
        Assert.True(liquid0.activeSelf && liquid1.activeSelf);
        Scene.Play("wait 0.75");
        Assert.Equal(0f, liquid0.GetComponent<Image>().color.a);
        Assert.Equal(Color.red, liquid1.GetComponent<Image>().color);
        Scene.Play("P");
        Assert.Equal(Color.white, liquid0.GetComponent<Image>().color);
        Assert.False(liquid0.activeSelf || liquid1.activeSelf);

        // The list's test grows its second entry on A and moves the content up by half the growth.
        Scene.Play("A\nwait 0.6");
        Assert.Equal(new Vector2(800, 320), Program.Find("ScrollTestEntry1").GetComponent<RectTransform>().sizeDelta);
        Assert.Equal(-45f, Program.Find("ScrollTestContent").transform.localPosition.y, 2);

        // The board closes the interlude by message.
        s.basicScene.interlude.SetActive(true);
        s.basicScene.interlude.SendMessage("ClosePanel");
        Assert.False(s.basicScene.interlude.activeSelf);
    }

    [Fact]
    public void MissionEffectsStepSpinPlayTheLiquidAndDestroyThemselvesOverFrames()
    {
        Scene.Fresh();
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
        for (int frame = 1; frame <= 60; frame++)
        {
            Scene.Frames(1);
            if (shown.Count == 0 || shown[shown.Count - 1] != link.GetComponent<Image>().sprite) shown.Add(link.GetComponent<Image>().sprite);
            if (frame == 5) Assert.InRange(nianYe.nianye0.transform.localScale.x, 0.01f, 0.99f);
            if (frame == 20) Assert.Equal(60f, spin.eulerAngles.z, 2);
            if (frame == 30) Assert.True(spark != null);
            if (frame == 32) Assert.True(spark == null);
        }
        Assert.Equal(new List<Sprite> { null, lights[0], lights[1], lights[2], lights[0], lights[1], lights[2], lights[0] }, shown.GetRange(0, 8));
        Assert.Equal(180f, spin.eulerAngles.z, 2);
        // The liquid shrinks away and springs back transparent, while the second image fades in.
        Assert.Equal(Vector3.one, nianYe.nianye0.transform.localScale);
        Assert.Equal(0f, nianYe.nianye0.GetComponent<Image>().color.a);
        Assert.Equal(Color.red, nianYe.nianye1.GetComponent<Image>().color);
        holder.SetActive(false);
        Assert.Equal(Color.white, nianYe.nianye0.GetComponent<Image>().color);
        Assert.False(nianYe.nianye0.activeSelf || nianYe.nianye1.activeSelf);
    }

    [Fact]
    public void LevelTextGradientColoursVerticesByHeightAroundTheCenterAndOnlyWhenActive()
    {
        GameScene s = Map();
        UITextGradient gradient = s.mainData.levelText.GetComponent<UITextGradient>();
        gradient.topColor = new Color32(200, 0, 0, 255);
        gradient.bottomColor = new Color32(0, 0, 100, 255);
        // y 10, 30, -10, 0 of the span -10..30; the middle colour (100,0,50) sits at the center.
        Assert.Equal("100,0,50,255 200,0,0,255 0,0,100,255 50,0,75,255", Rgba(gradient, 0.5f, true));
        Assert.Equal("133,0,33,255 200,0,0,255 0,0,100,255 100,0,50,255", Rgba(gradient, 0.25f, true));
        Assert.Equal("0,0,100,255 0,0,100,255 0,0,100,255 0,0,100,255", Rgba(gradient, 0, true));
        Assert.Equal("200,0,0,255 200,0,0,255 200,0,0,255 200,0,0,255", Rgba(gradient, 1, true));
        Assert.Equal("1,2,3,4 1,2,3,4 1,2,3,4 1,2,3,4", Rgba(gradient, 0.5f, false));
        VertexHelper empty = new VertexHelper();
        gradient.enabled = true;
        gradient.ModifyMesh(empty);
        Assert.Equal(0, empty.currentVertCount);
    }

    /// <summary>The colours of four vertices at y 10, 30, -10, 0 once the gradient has modified them, as the text's mesh is built.</summary>
    static string Rgba(UITextGradient gradient, float center, bool enabled)
    {
        gradient.center = center;
        gradient.enabled = enabled;
        VertexHelper vh = new VertexHelper();
        foreach (float y in new float[] { 10, 30, -10, 0 })
            vh.AddVert(new UIVertex { position = new Vector3(0, y, 0), color = new Color32(1, 2, 3, 4) });
        gradient.ModifyMesh(vh);
        string[] colors = new string[4];
        for (int i = 0; i < 4; i++)
        {
            UIVertex v = new UIVertex();
            vh.PopulateUIVertex(ref v, i);
            colors[i] = v.color.r + "," + v.color.g + "," + v.color.b + "," + v.color.a;
        }
        return string.Join(" ", colors);
    }
}
