/*
 * Keeps one config object per ad id. On the first Get for an id, it builds T through a public
 * constructor taking that id string, loads its remote config, and caches it. Later calls return
 * the same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// 远程实验配置, one instance per ad id.
/// </summary>
public class NormetiaAbtConfig<T> where T : NormetiaAbtConfig<T>
{
    static Dictionary<string, T> instances = new Dictionary<string, T>();

    public string adid;
    public bool open = true;
    public Hashtable configs;

    public NormetiaAbtConfig(string id)
    {
        adid = id;
    }

    public static T Get(string id)
    {
        T config;
        if (!instances.TryGetValue(id, out config))
        {
            config = (T)Activator.CreateInstance(typeof(T), id);
            config.GetConfig();
            instances[id] = config;
        }
        return config;
    }

    protected virtual void GetConfig()
    {
        string json = TJAvidly.GetAbtConfig(adid);
        configs = (json == null ? null : JsonConvert.DeserializeObject<Hashtable>(json)) ?? new Hashtable();
        // open ends up false only when the value is "0" or "false", in any case. A missing key
        // becomes "", so the experiment stays open.
        string value = (string.Empty + configs["open"]).ToLower();
        open = value != "0" && value != "false";
    }
}
