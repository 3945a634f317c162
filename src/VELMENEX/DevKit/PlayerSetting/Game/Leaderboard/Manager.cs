/*
 * Loads leaderboard definitions from the JSON strings on the component and serves them through
 * static lookups, alongside abstract hooks for reporting a score and showing a board. Awake fills
 * the static Datas, so GetDataById and GetDataByName throw before any Manager has awoken. Param
 * bundles the target Data, the score and a CallbackInfo.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Game.Leaderboard
{
    public class Manager : MonoBehaviour
    {
        public string[] dataList;

        static Manager Instance;

        static List<Data> Datas;

        private void Awake()
        {
            Instance = this;
            Datas = new List<Data>();
            if (dataList != null)
            {
                for (int i = 0; i < dataList.Length; i++)
                {
                    // A malformed entry is logged and skipped, so one bad string does not stop the
                    // rest from loading.
                    try
                    {
                        var data = JsonConvert.DeserializeObject<Data>(dataList[i]);
                        Datas.Add(data);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }


        public static List<Data> GetProducts
        {
            get
            {
                return Datas;
            }
        }

        public static Data GetDataById(string id)
        {
            // Find returns the first match or null, so with duplicate ids the earliest entry wins.
            return Datas.Find(item => item.id == id);
        }
        public static Data GetDataByName(string name)
        {
            return Datas.Find(item => item.name == name);
        }
    }

    public abstract class AReportScore : MBI<AReportScore>
    {
        public abstract void ReportScore(Param param);
    }

    public abstract class AShowLeaderboard : MBI<AShowLeaderboard>
    {
        public abstract void ShowLeaderboard(Param param);
    }

    public class Param
    {
        public Data data;
        public int score;
        public CallbackInfo cbi = new CallbackInfo();
    }

    public class Data
    {
        public string id;
        public string name;
    }
}
