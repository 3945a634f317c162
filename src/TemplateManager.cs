/*
 * Loads template data through a TemplateLoader component on a new GameObject and hands out entries
 * by type from a static dictionary. Init stores the callback, creates the loader if none exists,
 * queues "ImageInfo" and starts loading. OnCompleted destroys the loader's GameObject and then
 * invokes the stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using MiteTo.Dralatra.Templates;

/// <summary>
/// 模板管理器。对外提供模板数据的获取接口
/// </summary>
public class TemplateManager
{
    /// <summary>
    /// 模板数据字典
    /// </summary>
    static Dictionary<Type, object> templateDataDic = new Dictionary<Type, object>();
    public static Dictionary<Type, object> TemplateDataDic { get { return templateDataDic; } }

    /// <summary>
    /// 加载器
    /// </summary>
    static TemplateLoader loader;
    static Action completeCallback = null;
    
    /// <summary>
    /// 初始化，传入方法完成回调
    /// </summary>
    public static void Init(Action callback)
    {
        // Only one callback is held, so a second Init before loading completes replaces the first.
        completeCallback = callback;

        //第一次初始化要实例化加载器
        if (loader == null)
        {
            GameObject obj = new GameObject("TemplateLoader");
            loader = obj.AddComponent<TemplateLoader>();
        }

        //添加要加载的数据类型

        //图片信息
        loader.AddData("ImageInfo");

        //开始加载模板
        loader.StartLoadResourceScriptObjects(OnCompleted);
    }

    /// <summary>
    /// 加载完成。执行下外界传入的回调
    /// </summary>
    static void OnCompleted()
    {
        //加载完成的时候，销毁loader对象
        if (loader != null)
        {
            GameObject.Destroy(loader.gameObject);
        }

        if (completeCallback != null)
        {
            completeCallback();
        }
    }

    /// <summary>
    /// 根据类型获取数据。这个是泛型方法
    /// </summary>
    public static T GetTemplateData<T>() where T : TemplateData
    {
        if (templateDataDic.ContainsKey(typeof(T)))
        {
            // The cast throws if the value stored under typeof(T) is not a T, and a missing key
            // returns null instead.
            return ((T)templateDataDic[typeof(T)]);
        }
        return null;
    }
}
