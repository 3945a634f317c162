namespace VELMENEX.DevKit.PlayerSetting.AD
{
    // 广告展示位置
    public enum Place { LEFT = 3, RIGHT = 5, CENTER = 17, TOP = 48, BOTTOM = 80 };
}
