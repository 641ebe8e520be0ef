using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LogoFadesInForTwoSecondsWhileTheLoadHoldsThenItAllowsTheLoadToFinish()
    {
        Scene.Fresh();
        GameObject screen = Scene.Ui<Image>("LoadingScreen").gameObject;
        SceneController loader = Scene.Add<SceneController>("SceneController");
        loader.someThing = screen;
        loader.slider = Scene.Ui<Slider>("Progress", screen.transform);
        Image logo = Scene.Ui<Image>("Logo", Scene.Ui<Image>("LogoPanel").transform);
        logo.color = new Color(1, 1, 1, 0);
        Logo logoControl = Scene.Add<Logo>("LogoControl");
        logoControl.logo = logo;
        logoControl.sc = loader.gameObject;

        Scene.Frames(30);
        Assert.InRange(logo.color.a, 0.5f, 0.99f);
        Assert.True(logo.transform.parent.gameObject.activeSelf);
        // Held at 0.9 of the load, shown as 0.9 / 0.8, which the slider clamps to full.
        Assert.Equal(1f, loader.slider.value);
        Assert.True(screen.activeSelf);

        Scene.Frames(12);
        Assert.Equal(1f, logo.color.a);
        Assert.False(logo.transform.parent.gameObject.activeSelf);
        Assert.False(screen.activeSelf);
    }
}
