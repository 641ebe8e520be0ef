using System.Linq;
using Xunit;
using static MissionHelp;

/// <summary>The music by screen, the effects and the volume sliders, as the start prints them.</summary>
public class SoundTests
{
    [Fact]
    public void MusicFollowsTheScreenEachEffectIsHeardAndTheSlidersVolumesAreKeptAfterRestart()
    {
        Map();
        Assert.Contains("music: gamebg (volume 0.2)", Log);
        string set = Type("OpenMenu\nOpenSet\nset MusicSlider 0.5\nset SoundSlider 0.6\nCloseSet\nwait 0.3");
        Assert.Contains("sound: windowshow (volume 1)", set);
        Assert.Contains("music: gamebg (volume 0.1)", set);

        // A level's fight music, a note per linked tile and the chain's blast, then the map's music again.
        Play(0);
        Drag(Triples().First());
        Type("wait 1\nPause\nPauseHome\nPauseSure\nwait 0.1");
        Scene.InOrder(Log, "music: fightbg (volume 0.1)", "sound: scale1 (volume 0.6)", "sound: scale2 (volume 0.6)", "sound: scale3 (volume 0.6)",
            "sound: eliminate (volume 0.6)", "music: gamebg (volume 0.1)");

        Scene.Restart();
        Scene.Start();
        Assert.Contains("music: gamebg (volume 0.1)", Scene.Play("R\nwait 0.1"));
        Assert.Contains("SoundSlider value 0.6", Scene.Play("OpenMenu\nOpenSet\nwait 0.3\nlook"));
    }
}
