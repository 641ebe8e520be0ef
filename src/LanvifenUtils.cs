namespace Lanvifen
{
    /// <summary>The same saved settings as Yishimu.Utils, under the name some scripts use.</summary>
    public class Utils : Yishimu.Utils
    {
    }
}
