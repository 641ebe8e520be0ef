using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the Logo scene, the one the game begins with: the logo fading in
/// under its parent, and the loading screen whose SceneController loads the Main scene. The Main
/// scene is built by GameScene when the load asks for it.
/// </summary>
public class LogoScene
{
    public GameObject root, logoPanel, loading;
    public Slider slider;
    public Image logo;

    public static LogoScene Build()
    {
        GameScene.Current = null;
        SceneManager.Register("Main", () => (GameScene.Current = GameScene.Build()).root);
        LogoScene s = new LogoScene();
        s.root = new GameObject("LogoScene");
        s.root.SetActive(false);
        s.loading = GameScene.Ui<Image>("Loading", s.root.transform).gameObject;
        s.slider = GameScene.Ui<Slider>("LoadingBar", s.loading.transform);
        SceneController controller = GameScene.Ui<SceneController>("SceneController", s.root.transform);
        controller.slider = s.slider;
        controller.someThing = s.loading;
        s.logoPanel = GameScene.Ui<Image>("LogoPanel", s.root.transform).gameObject;
        Logo logo = s.logoPanel.AddComponent<Logo>();
        logo.logo = s.logo = GameScene.Ui<Image>("Logo", s.logoPanel.transform);
        s.logo.color = new Color(1, 1, 1, 0);
        logo.sc = controller.gameObject;
        s.root.SetActive(true);
        return s;
    }
}
