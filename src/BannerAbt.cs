/// <summary>
/// 横幅广告.
/// </summary>
public static class BannerAbt
{
    public static void Close()
    {
        TJAD.BannerAD(false);
    }
}
