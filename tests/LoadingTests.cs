/*
 * Checks the start in two steps from a fresh scene. After 30 frames the logo is still fading in,
 * and the main scene is built but inactive with no user loaded. Twelve frames later both steps are
 * done and the user row has been read.
 */
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LogoFadesInWhileTheMainSceneWaitsBuiltAndInactiveThenTheLoadEndsAndHidesTheLoadingScreen()
    {
        Scene.Fresh();
        LogoScene logo = Program.Begin();
        Scene.Frames(30);
        Assert.InRange(logo.logo.color.a, 0.5f, 0.99f);
        Assert.True(logo.logoPanel.activeSelf);
        // Held at 0.9 of the load, shown as 0.9 / 0.8, which the slider clamps to full.
        Assert.Equal(1f, logo.slider.value);
        Assert.True(logo.loading.activeSelf);
        Assert.False(GameScene.Current.root.activeSelf);
        // The user id is still 0 while loading and becomes 1 only once the load ends.
        Assert.Equal(0, Yishimu.SingleTon<UserManager>.Instance.vo.id);

        Scene.Frames(12);
        Assert.Equal(1f, logo.logo.color.a);
        Assert.False(logo.logoPanel.activeSelf);
        Assert.False(logo.loading.activeSelf);
        Assert.True(GameScene.Current.root.activeSelf && GameScene.Current.basicScene.startScene.activeSelf);
        Assert.Equal(1, Yishimu.SingleTon<UserManager>.Instance.vo.id);
    }
}
