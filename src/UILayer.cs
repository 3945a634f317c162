/// <summary>
/// UI 层级
/// </summary>
public enum UILayer
{
    /// <summary>
    /// Gaps between values leave room for layers in between; a higher value is meant to sit above a
    /// lower one.
    /// </summary>
    None = -1,
    Bottom = 0,
    Normal = 2,
    Top = 6,
    Guide = 10,
    SystemLockJoy = 12,
    SystemTip = 14,
    System = 16,
    Loading = 18,
}
