namespace Lanvifen
{
    /// <summary>The same singleton as Yishimu.SingleTon, under the name some scripts use.</summary>
    public class SingleTon<T> : Yishimu.SingleTon<T> where T : class, new()
    {
    }
}
