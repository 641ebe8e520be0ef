/// <summary>
/// Sound names: each is a clip under AUDIO_PATH in Resources, loaded by AudioManager.
/// </summary>
public class AUDIO_DEFINE {
    public const string AUDIO_PATH = "Audio/";

    // Music, looped.
    public const string AUDIO_GAMEBG = "gamebg";
    public const string AUDIO_FIGHTBG = "fightbg";

    // Effects.
    public const string AUDIO_ELIMINATE = "eliminate";
    public const string AUDIO_SKILL_FIRE = "fire";
    public const string AUDIO_SKILL_WATER = "water";
    public const string AUDIO_SKILL_Nose = "nose";
    public const string AUDIO_SKILL_Eat = "eat";
    public const string AUDIO_Eff_BossHurt = "bosshurt";
    public const string AUDIO_Eff_BossDead = "bossdead";
    public const string AUDIO_Eff_Success = "success";
    public const string AUDIO_Eff_GameOver = "gameover";
    public const string AUDIO_Eff_LevelUp = "levelup";
    public const string AUDIO_Eff_GetItem = "getitem";
    public const string AUDIO_Eff_WindowsShow = "windowshow";

    /// <summary>
    /// One rising note per tile of a chain: ElimMouseMoveControl plays [count - 1]. A chain is at
    /// most ElimLength + ExtraElimLength + petExtraElimLength long, i.e. 10 (Player distance)
    /// + 1 (booster) + 2 (pets 2 and 5) = 13, so 13 notes.
    /// </summary>
    public static readonly string[] AUDIO_MUSIC_SCALE = {
        "scale1", "scale2", "scale3", "scale4", "scale5", "scale6", "scale7",
        "scale8", "scale9", "scale10", "scale11", "scale12", "scale13"
    };
}
