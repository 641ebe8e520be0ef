using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// The main menu as the scene holds it: the button bar (closed at x 929) and the panels, each
    /// inactive with its backdrop Image as child 0; the settings panel holds the settings (child 1,
    /// with the music and sound sliders) and the maker list (child 2).
    /// </summary>
    public static ButtonManager Menu(Transform parent)
    {
        ButtonManager m = Scene.Ui<ButtonManager>("Menu", parent);
        Transform t = m.transform;
        m.buttonPanel = Scene.Ui<Image>("ButtonBar", t).transform;
        m.buttonPanel.localPosition = new Vector3(929, 0, 0);
        m.scrollRect = Scene.Ui<ScrollRect>("ButtonList", m.buttonPanel);
        m.open = Scene.Ui<Button>("OpenBar", t).gameObject;
        m.close = Panel("CloseBar", t);
        m.userPanel = Panel("UserPanel", t);
        m.signPanel = Panel("SignPanel", t);
        m.setPanel = Panel("SetPanel", t);
        Transform settings = Scene.Ui<Image>("Settings", m.setPanel.transform).transform;
        Slider(settings, "MusicSlider").gameObject.AddComponent<BGMVolumeControl>();
        Slider(settings, "SoundSlider").gameObject.AddComponent<AudiosVolumeControl>();
        Panel("MakerList", m.setPanel.transform);
        m.ShowSkillPanel = Panel("SkillPanel", t);
        m.petPanel = Panel("PetPanel", t);
        m.storePanel = Panel("StorePanel", t);
        m.activityPanel = Panel("ActivityPanel", t);
        m.robotPanel = Panel("RobotPanel", t);
        return m;
    }

    static Slider Slider(Transform parent, string name)
    {
        Slider s = Scene.Ui<Slider>(name, parent);
        s.value = 1;
        return s;
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject go = Scene.Ui<Image>(name, parent).gameObject;
        Scene.Ui<Image>("Backdrop", go.transform).color = Color.black;
        go.SetActive(false);
        return go;
    }

    static float Alpha(GameObject panel) { return panel.transform.GetChild(0).GetComponent<Image>().color.a; }

    [Fact]
    public void BarAndPanelsSlideInAndOutAndClosingOneHidesAllOpenPanels()
    {
        Scene.Fresh();
        ButtonManager m = Menu(null);
        Scene.Add<GuideManager>("GuideManager").UIArray = new GameObject[21];
        Scene.Frames(1);

        m.Open();
        Scene.Frames(11);
        Assert.True(m.isOpen && m.close.activeSelf && !m.open.activeSelf);
        Assert.Equal(11f, m.buttonPanel.localPosition.x, 2);
        m.scrollRect.horizontalNormalizedPosition = 0.7f;
        m.Close();
        Assert.Equal(0f, m.scrollRect.horizontalNormalizedPosition);
        Scene.Frames(7);
        Assert.True(!m.isOpen && m.open.activeSelf && !m.close.activeSelf);
        Assert.Equal(929f, m.buttonPanel.localPosition.x, 2);

        // A panel comes in from the left while its backdrop darkens from clear to 150/255.
        m.OpenSet();
        Assert.True(m.setPanel.activeSelf);
        Assert.Equal(-1200f, m.setPanel.transform.localPosition.x);
        Assert.Equal(0f, Alpha(m.setPanel));
        Scene.Frames(7);
        Assert.Equal(0f, m.setPanel.transform.localPosition.x, 2);
        Assert.Equal(150f / 255, Alpha(m.setPanel), 3);

        m.OpenMakerList();
        Assert.True(!m.setPanel.transform.GetChild(1).gameObject.activeSelf && m.setPanel.transform.GetChild(2).gameObject.activeSelf);
        Scene.Frames(7);
        m.CloseMakerList();
        Scene.Frames(7);
        Assert.True(m.setPanel.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(-1200f, m.setPanel.transform.GetChild(2).localPosition.x, 2);

        m.OpenStore();
        Scene.Frames(7);
        m.CloseSet();
        Scene.Frames(4);
        Assert.True(m.setPanel.activeSelf && m.storePanel.activeSelf);
        Scene.Frames(3);
        Assert.Equal(-1200f, m.setPanel.transform.localPosition.x, 2);
        Assert.False(m.setPanel.activeSelf || m.storePanel.activeSelf || m.setPanel.transform.GetChild(2).gameObject.activeSelf);
        Assert.Equal(0f, Alpha(m.setPanel), 3);

        // The transition panel closes when the board sends ClosePanel; a notice closes by its button.
        GameObject interlude = Scene.Add<InterludeManager>("Interlude").gameObject;
        interlude.SendMessage("ClosePanel");
        CloseNotice notice = Scene.Add<CloseNotice>("Notice");
        Button ok = Scene.Ui<Button>("Ok", notice.transform);
        ok.onClick.AddListener(notice.Close);
        Engine.Click(ok.gameObject);
        Assert.False(interlude.activeSelf || notice.gameObject.activeSelf);
    }

    [Fact]
    public void ButtonListSnapsToTheNearestOfEightStopsAndListEntriesGrowAndShrinkByKey()
    {
        Scene.Fresh();
        ButtonPanel list = Scene.Add<ScrollRect>("ButtonList").gameObject.AddComponent<ButtonPanel>();
        ScrollRect scroll = list.GetComponent<ScrollRect>();
        Scene.Frames(1);
        float[] dragged = { 0.02f, 0.2f, 0.3f, 0.66f, 0.95f, 1f };
        float[] snapped = { 0, 1f / 7, 2f / 7, 5f / 7, 1, 1 };
        for (int i = 0; i < dragged.Length; i++)
        {
            scroll.horizontalNormalizedPosition = dragged[i];
            list.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null));
            Assert.Equal(snapped[i], scroll.horizontalNormalizedPosition, 5);
        }

        VerticalSrcollTest v = Scene.Add<VerticalSrcollTest>("Scroll");
        v.content = Scene.Ui<Image>("Content").gameObject;
        v.objs = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            v.objs[i] = Scene.Ui<Image>("Entry" + i, v.content.transform).gameObject;
            ((RectTransform)v.objs[i].transform).sizeDelta = new Vector2(800, 230);
        }
        Scene.Frames(1);
        // A wins over S, and the pairs of the three entries are checked apart.
        Input.PressKey(KeyCode.A);
        Input.PressKey(KeyCode.S);
        Input.PressKey(KeyCode.Z);
        Scene.Frames(12);
        Assert.Equal(new Vector2(800, 230), ((RectTransform)v.objs[0].transform).sizeDelta);
        Assert.Equal(320f, ((RectTransform)v.objs[1].transform).sizeDelta.y, 2);
        Assert.Equal(320f, ((RectTransform)v.objs[2].transform).sizeDelta.y, 2);
        Assert.Equal(-45f, v.content.transform.localPosition.y, 2);
        Input.PressKey(KeyCode.X);
        Scene.Frames(12);
        Assert.Equal(230f, ((RectTransform)v.objs[2].transform).sizeDelta.y, 2);
        Assert.Equal(0f, v.content.transform.localPosition.y, 2);
    }
}
