/*
 * Loads product definitions from the JSON strings on the component and exposes static lookups. The
 * store SDK adapters use these lookups to map store skus back to configured products. Awake must
 * have run before any lookup, or the lookup hits a null Datas. APurchase and AQueryAll are the
 * abstract purchase and query hooks, and Param carries the product, a consume flag and callbacks.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace VELMENEX.DevKit.PlayerSetting.IAP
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
                    try
                    {
                        // Every entry becomes an IAP Data. Its subs and restore flags come from
                        // its base type and decide fulfillment in the Amazon adapter.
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

    public abstract class APurchase : MBI<APurchase>
    {
        public abstract void Purchase(Param param);
    }

    public abstract class AQueryAll : MBI<AQueryAll>
    {
        public abstract void QueryAll(Param param);
    }

    public class Param
    {
        public Data data;
        public bool consume;
        public CallbackInfo cbi = new CallbackInfo();
    }
    public class Data : VELMENEX.DevKit.BaseSetting.AppSer.Product.Data
    {
        public string id;
    }
}
