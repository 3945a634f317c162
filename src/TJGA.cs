using UnityEngine;

/// <summary>
/// 统计事件. The third argument of T0G is 0 for coins gained, 1 for coins spent.
/// </summary>
public static class TJGA
{
    public static string PlayerId
    {
        get { return VELMENEX.DevKit.PlayerSetting.Account.Manager.PlayerId; }
    }

    public static string HolaOpenId
    {
        get { return PlayerId; }
    }

    public static void T0A(string step) { Log("T0A", step); }
    public static void T0C(string place) { Log("T0C", place); }
    public static void T0C1(int seconds) { Log("T0C1", seconds); }
    public static void T0D(string item) { Log("T0D", item); }
    public static void T0E(string item) { Log("T0E", item); }
    public static void T0G(string reason, int amount, int spend) { Log("T0G", reason, amount, spend); }
    public static void T0O(string place, int ready) { Log("T0O", place, ready); }
    public static void T0R(string place, int ready, string result) { Log("T0R", place, ready, result); }
    public static void T06(string place) { Log("T06", place); }
    public static void Event(string name) { Log("Event", name); }
    public static void PlayLog(string action) { Log("PlayLog", action); }
    public static void Stage_Begin() { Log("Stage_Begin"); }
    public static void Stage_End(int result) { Log("Stage_End", result); }

    static void Log(string name, params object[] args)
    {
        Debug.Log("TJGA " + name + " " + string.Join(" ", args));
    }
}
