/*
 * Loads achievement definitions from the JSON strings set on the component and serves them through
 * static lookups. Awake parses each dataList entry into Data, so the static methods work only
 * after some Manager has awoken; before that, Datas is null and they throw. AShowAchievement is
 * the abstract display hook resolved through MBI, and Param pairs one Data with its callbacks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.Game.Achievement
{
    public class Manager : MonoBehaviour
    {
        public string[] dataList;

        static Manager Instance;

        static List<Data> Datas;

        private void Awake()
        {
            // Static state is replaced on every Awake, so when there are several Managers the last
            // one to wake wins.
            Instance = this;
            Datas = new List<Data>();
            if (dataList != null)
            {
                for (int i = 0; i < dataList.Length; i++)
                {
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
            return Datas.Find(item => item.id == id);
        }
        public static Data GetDataByName(string name)
        {
            return Datas.Find(item => item.name == name);
        }
    }

    public abstract class AShowAchievement : MBI<AShowAchievement>
    {
        public abstract void ShowAchievement(Param param);
    }

    public class Param
    {
        public Data data;
        public CallbackInfo cbi = new CallbackInfo();
    }

    public class Data
    {
        public string id;
        public string name;
    }
}
