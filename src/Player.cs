/*
 * Stores player settings and progress in PlayerPrefs through a shared instance that Init creates.
 * Each property reads or writes its key on every access, and the sound, music, coin and star
 * setters then run their change delegates so listeners can react. LoadConfig loads sign-in state
 * into fields that the day checks and SignIn use.
 */
using UnityEngine;

public class Player
{
    public static Player main;
    public UserDelegate soundChange = new UserDelegate();
    public UserDelegate musicChange = new UserDelegate();
    public UserDelegate coinChange = new UserDelegate();
    public UserDelegate starChange = new UserDelegate();

    /// <summary>
    /// SoundControl plays no effects while this is 1; the default of 0 leaves sound on.
    /// </summary>
    public int SoundOpen
    {
        set
        {
            PlayerPrefs.SetInt("SoundOpen", value);
            soundChange.ExecuteCalls();
        }
        get
        {
            return PlayerPrefs.GetInt("SoundOpen", 0);
        }
    }

    public static bool Bo_NoAdv
    {
        set
        {
            PlayerPrefs.SetInt("Bo_NoAdv", value ? 1 : 0);
        }
        get
        {
            return PlayerPrefs.GetInt("Bo_NoAdv", 0) == 1;
        }
    }

    /// <summary>
    /// As with SoundOpen, 1 silences background music and the default of 0 plays it.
    /// </summary>
    public int MusicOpen
    {
        set
        {
            PlayerPrefs.SetInt("MusicOpen", value);
            musicChange.ExecuteCalls();
        }

        get
        {
            return PlayerPrefs.GetInt("MusicOpen", 0);
        }
    }

    public int Coin
    {
        set
        {
            PlayerPrefs.SetInt("Coin", value);
            coinChange.ExecuteCalls();
        }
        get
        {
            return PlayerPrefs.GetInt("Coin", 0);
        }
    }

    public int Star
    {
        set
        {
            PlayerPrefs.SetInt("Star", value);
            starChange.ExecuteCalls();
        }
        get
        {
            return PlayerPrefs.GetInt("Star", 0);
        }
    }
    /// <summary>
    /// Only ever raises the stored value: with 5 saved, setting 3 is ignored and setting 7 stores
    /// 7. No change delegate runs.
    /// </summary>
    public int MaxLevel
    {
        set
        {
            int level = PlayerPrefs.GetInt("PICMaxLevel", 1);
            if (level <= value)
            {
                PlayerPrefs.SetInt("PICMaxLevel", value);
            }
        }
        get
        {
            return PlayerPrefs.GetInt("PICMaxLevel", 1);
        }
    }

    public static void Init()
    {
        main = new Player();
        main.LoadConfig();
    }

    public void LoadConfig()
    {
        lastSignTime = UtilTools.LongParse(PlayerPrefs.GetString("lastSignTime"), 0L);
        GameFirstTime = UtilTools.LongParse(PlayerPrefs.GetString("GameFirstTime"), 0L);
        // On the first run the ticks are saved, but the field stays 0 for this session, so
        // CheckFirstDay returns true through its zero branch.
        if (GameFirstTime == 0L)
        {
            PlayerPrefs.SetString("GameFirstTime", System.DateTime.Now.Ticks.ToString());
        }
        SignDay = PlayerPrefs.GetInt("SignDay");
    }

    public void SaveConfig()
    {
        CSData data = new CSData();
        SaveLoad.SaveData(data, typeof(CSData), "CSData.dat");
    }
    public int SignDay;
    private long lastSignTime, GameFirstTime;

    public bool CheckTodaySignInState()
    {

        // Compares calendar dates in local time, so a sign-in at 23:59 checked at 00:01 returns
        // false.
        if (lastSignTime == 0)
        {
            return false;
        }
        var lastSignTimeDate = new System.DateTime(lastSignTime);
        if (System.DateTime.Now.Date == lastSignTimeDate.Date)
        {
            return true;
        }
        return false;
    }
    public bool CheckFirstDay()
    {
        if (GameFirstTime == 0)
        {
            return true;
        }
        var lastSignTimeDate = new System.DateTime(GameFirstTime);
        if (System.DateTime.Now.Date == lastSignTimeDate.Date)
        {
            return true;
        }
        return false;
    }

    public void SignIn(System.Action<int> callBack)
    {
        // The callback receives the new day count before the time and the count are written to
        // PlayerPrefs.
        this.SignDay++;
        callBack(this.SignDay);
        lastSignTime = System.DateTime.Now.Ticks;
        PlayerPrefs.SetString("lastSignTime", lastSignTime.ToString());
        PlayerPrefs.SetInt("SignDay", SignDay);
    }
}
