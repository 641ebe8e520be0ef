namespace Yishimu.Utlis
{
    // DrawPanel imports this namespace and calls nothing from it.
    internal static class Unused
    {
    }
}
