/// <summary>
/// 管理敏感词检验
/// </summary>
public class SensitiveWordManager : Lanvifen.SingleTon<SensitiveWordManager>
{
    private SensitivewordFilter filter;

    /// <summary>
    /// 检验敏感词
    /// </summary>
    public bool CheckSensitiveword(string text)
    {
        // A new filter is built on every check, so the field holds only the most recent one.
        filter = new SensitivewordFilter();   //敏感词处理 
        return filter.isContaintSensitiveWord(text, 1);

    }
}
