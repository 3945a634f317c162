/*
 * Analytics calls that only write to the Unity log. Each public method maps to a short event code,
 * and Log joins the code and its arguments with spaces, so Ad_Result("home", 1, "noAdv") logs
 * "TJGA T0R home 1 noAdv".
 */
using UnityEngine;

/// <summary>
/// 统计事件. The third argument of Resource_Flows is 0 for coins gained, 1 for coins spent.
/// </summary>
public static class TJGA
{
    public static string PlayerId
    {
        get { return VELMENEX.DevKit.PlayerSetting.Account.Manager.PlayerId; }
    }

    public static string HolaOpenId
    {
        // This returns the same value as PlayerId.
        get { return PlayerId; }
    }

    public static void Guide_Step(string step) { Log("T0A", step); }
    public static void Resource_Sink(string place) { Log("T0C", place); }
    public static void Shop_Quit(int seconds) { Log("T0C1", seconds); }
    public static void Purchase_Click(string item) { Log("T0D", item); }
    public static void Purchase_Success(string item) { Log("T0E", item); }
    public static void Resource_Flows(string reason, int amount, int spend) { Log("T0G", reason, amount, spend); }
    public static void Ad_Request(string place, int ready) { Log("T0O", place, ready); }
    public static void Ad_Result(string place, int ready, string result) { Log("T0R", place, ready, result); }
    public static void Ad_Button(string place) { Log("T06", place); }
    public static void Event(string name) { Log("Event", name); }
    public static void PlayLog(string action) { Log("PlayLog", action); }
    public static void Stage_Begin() { Log("Stage_Begin"); }
    public static void Stage_End(int result) { Log("Stage_End", result); }

    /// <summary>
    /// With no arguments, as in Stage_Begin, the joined string is empty, so the line ends with a
    /// trailing space.
    /// </summary>
    static void Log(string name, params object[] args)
    {
        Debug.Log("TJGA " + name + " " + string.Join(" ", args));
    }
}
