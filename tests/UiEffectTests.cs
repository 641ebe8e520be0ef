/*
 * Drives the map and mission screens through typed start commands and single frame steps, then
 * checks what each visual effect leaves behind: the blinking map arrow, the liquid and list test
 * keys, the menu scroll, the link light's sprite cycle, the skill picture's spin, the heal
 * effect's lifetime, the boss cover's liquid and the level text's gradient. Each test begins from
 * a fresh game, through the local Map or MissionHelp.Map. Rgba builds a four-vertex mesh so the
 * gradient's colours can be read back without rendering any text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiEffectTests
{
    /// <summary>A returning player's map.</summary>
    static GameScene Map()
    {
        // Unlike MissionHelp.Map, this does not capture the console, so tests built on it read
        // output only from what Scene.Play returns.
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
        // An orange tint at alpha 0.3 lets the test see both that alpha is driven and that red,
        // green and blue are kept.
        arrow.color = new Color(1, 0.5f, 0, 0.3f);
        float low = 1, high = 0;
        // The first 30 frames record the highest alpha and the next 30 the lowest, so the peak
        // must fall in the first half and the trough in the second.
        for (int frame = 1; frame <= 60; frame++)
        {
            Scene.Frames(1);
            if (frame > 30) low = System.Math.Min(low, arrow.color.a);
            else high = System.Math.Max(high, arrow.color.a);
        }
        // The arrow blinks between alpha 0.35 and 0.65 and keeps its colour.
        Assert.InRange(high, 0.649f, 0.651f);
        Assert.InRange(low, 0.349f, 0.351f);
        // Alpha is zeroed on both sides so that only the tint is compared.
        Assert.Equal(new Color(1, 0.5f, 0, 0).ToString(), new Color(arrow.color.r, arrow.color.g, arrow.color.b, 0).ToString());

        // The liquid's test plays it on P and resets it on the next P.
        GameObject liquid0 = Engine.AllObjects().First(o => o.name == "NianYeTest0"), liquid1 = Engine.AllObjects().First(o => o.name == "NianYeTest1");
        // Painting liquid1 red shows that the fade touches only liquid0.
        liquid1.GetComponent<Image>().color = Color.red;
        Scene.Play("P");
        Assert.True(liquid0.activeSelf && liquid1.activeSelf);
        Scene.Play("wait 0.75");
        Assert.Equal(0f, liquid0.GetComponent<Image>().color.a);
        Assert.Equal(Color.red, liquid1.GetComponent<Image>().color);
        // The second P restores liquid0 to white and hides both liquids.
        Scene.Play("P");
        Assert.Equal(Color.white, liquid0.GetComponent<Image>().color);
        Assert.False(liquid0.activeSelf || liquid1.activeSelf);

        // The list's test grows its second entry on A and moves the content up by half the growth.
        Scene.Play("A\nwait 0.6");
        Assert.Equal(new Vector2(800, 320), Program.Find("ScrollTestEntry1").GetComponent<RectTransform>().sizeDelta);
        // The last argument compares to two decimal places.
        Assert.Equal(-45f, Program.Find("ScrollTestContent").transform.localPosition.y, 2);

        // The board closes the interlude by message.
        s.basicScene.interlude.SetActive(true);
        // SendMessage reaches ClosePanel on any component of the interlude object.
        s.basicScene.interlude.SendMessage("ClosePanel");
        Assert.False(s.basicScene.interlude.activeSelf);
    }

    [Fact]
    public void LookShowsTheTextsGradientTheBlinkTheMenusScrollTheListsSizesTheSpinAndTheLiquidsScale()
    {
        Map();
        string look = Scene.Play("look");
        Assert.Contains("LevelText \"1\" colours #FFFFFF..#000000", look);
        Assert.Matches(@"Arrow alpha 0\.[3-6]", look);
        look = Scene.Play("OpenMenu\nwait 0.5\ndrag MenuList -100,0\nA\nwait 0.6\nlook");
        Assert.Contains("MenuList scroll 0.14", look);
        Assert.Contains("ScrollTestEntry1 size 800x320", look);

        // skillID is saved before the start, so the only skill slot already holds skill 0 when the
        // level opens.
        MissionHelp.Map("skillID=0");
        MissionHelp.Play(0);
        MissionHelp.Paint("2323");
        MissionHelp.Drag(0, 0, 0, 1, 0, 2, 0, 3);
        look = Scene.Play("wait 1\n0\nwait 0.5\nlook");
        Assert.Matches(@"SkillInstance turn [1-9]", look);
        look = Scene.Play("G\nwait 0.25\nlook");
        Assert.Matches(@"CoverDrop scale 0\.\d", look);
    }

    [Fact]
    public void MissionEffectsStepSpinPlayTheLiquidAndDestroyThemselvesOverFrames()
    {
        // Level 3's boss heals after three chains; the one skill slot holds skill 0 ("2323", a random blast).
        GameScene s = MissionHelp.Map();
        // Save reloads the user data, so setting skillID after the map has loaded still takes
        // effect.
        MissionHelp.Save("user", "skillID", "0");
        MissionHelp.Play(2);
        MissionHelp.Paint("2323");
        // The light between two linked blocks steps through its frames while the link is held.
        Input.MouseDown(MissionHelp.Cell(0, 0).transform.position);
        Scene.Frames(1);
        Input.MouseMove(MissionHelp.Cell(0, 1).transform.position);
        Scene.Frames(1);
        Image link = Engine.Find("LightLink(Clone)").GetComponent<Image>();
        List<Sprite> lights = link.GetComponent<LightLinkCon>().lights, shown = new List<Sprite> { link.sprite };
        // Only sprite changes are recorded; the first entry is the prefab's own sprite, followed
        // by the cycle 0, 1, 2.
        for (int frame = 1; frame <= 40; frame++)
        {
            Scene.Frames(1);
            if (shown[shown.Count - 1] != link.sprite) shown.Add(link.sprite);
        }
        Assert.Equal(new List<Sprite> { s.elimControl.lightLink.GetComponent<Image>().sprite, lights[0], lights[1], lights[2], lights[0], lights[1], lights[2], lights[0] }, shown.GetRange(0, 8));
        for (int j = 2; j < 4; j++)
        {
            Input.MouseMove(MissionHelp.Cell(0, j).transform.position);
            Scene.Frames(1);
        }
        // Releasing on the fourth cell completes the chain "2323", the links skill 0 asks for.
        Input.MouseUp(MissionHelp.Cell(0, 3).transform.position);
        MissionHelp.Wait(1);

        // The used skill's picture spins 60 degrees a second on its way to the boss.
        Scene.Play(s.bossManager.skills[0].name);
        Transform spin = s.bossManager.skillInstance.transform;
        float z = spin.eulerAngles.z;
        Scene.Frames(20);
        // Twenty frames turn the picture by 60 degrees, so at the stated 60 degrees a second each
        // frame counts as 0.05 s.
        Assert.Equal(z + 60, spin.eulerAngles.z, 2);
        Scene.Play("wait 2");
        Assert.False(spin.gameObject.activeSelf);

        // The heal's effect destroys itself 1.5 s after it starts.
        MissionHelp.Drag(MissionHelp.Triples().First());
        MissionHelp.Wait(2.5f);
        MissionHelp.Drag(MissionHelp.Triples().First());
        int frames = 0;
        while (Engine.Find("Cure(Clone)") == null && frames++ < 100) Scene.Frames(1);
        GameObject cure = Engine.Find("Cure(Clone)");
        Assert.NotNull(cure);
        // At 0.05 s a frame, 1.5 s is 30 frames: the effect is still alive after 29 frames and
        // gone after 31.
        Scene.Frames(29);
        Assert.True(cure != null);
        Scene.Frames(2);
        // A destroyed Unity object compares equal to null through Unity's == operator, although
        // the reference itself is not null, which is why == is used rather than Assert.Null.
        Assert.True(cure == null);

        // A boss's cover on a skill slot: the liquid shrinks away and springs back transparent while the stain fades in.
        NianYe cover = s.bossManager.nianYe[0].GetComponent<NianYe>();
        // Covers skill slot 0 with the boss's liquid.
        s.bossManager.UseBossSkill();
        Assert.True(cover.nianye0.activeSelf && cover.nianye1.activeSelf);
        Assert.Equal(0f, cover.nianye1.GetComponent<Image>().color.a);
        Scene.Frames(5);
        Assert.InRange(cover.nianye0.transform.localScale.x, 0.01f, 0.99f);
        Scene.Frames(55);
        Assert.Equal(Vector3.one, cover.nianye0.transform.localScale);
        Assert.Equal(0f, cover.nianye0.GetComponent<Image>().color.a);
        Assert.Equal(Color.white, cover.nianye1.GetComponent<Image>().color);
        // Clearing the cover restores the liquid to white and hides both parts.
        s.bossManager.CacheBossSkill();
        Assert.Equal(Color.white, cover.nianye0.GetComponent<Image>().color);
        Assert.False(cover.nianye0.activeSelf || cover.nianye1.activeSelf);
        MissionHelp.NoThrow();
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
        // Here the center sits at y 0 and takes the middle colour (100,0,50); y 10 lies a third of
        // the way up to 30, giving 100+100/3=133 red and 50-50/3=33 blue.
        Assert.Equal("133,0,33,255 200,0,0,255 0,0,100,255 100,0,50,255", Rgba(gradient, 0.25f, true));
        Assert.Equal("0,0,100,255 0,0,100,255 0,0,100,255 0,0,100,255", Rgba(gradient, 0, true));
        Assert.Equal("200,0,0,255 200,0,0,255 200,0,0,255 200,0,0,255", Rgba(gradient, 1, true));
        // While disabled, the gradient leaves the vertices' own colours unchanged.
        Assert.Equal("1,2,3,4 1,2,3,4 1,2,3,4 1,2,3,4", Rgba(gradient, 0.5f, false));
        VertexHelper empty = new VertexHelper();
        gradient.enabled = true;
        // An empty mesh stays empty, and the enabled gradient does not throw on it.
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
            // PopulateUIVertex reads back vertex i as ModifyMesh left it; the Color32 channels
            // print as bytes from 0 to 255.
            vh.PopulateUIVertex(ref v, i);
            colors[i] = v.color.r + "," + v.color.g + "," + v.color.b + "," + v.color.a;
        }
        return string.Join(" ", colors);
    }
}
