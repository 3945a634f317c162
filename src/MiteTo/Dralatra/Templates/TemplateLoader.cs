/*
 * Loads a list of named table assets from the tables resource folder, registers each one as a
 * template under its runtime type, initializes it, and calls a completion callback once every
 * table has loaded. AddData queues names, and StartLoadResourceScriptObjects stores the callback
 * and starts the coroutine. Each successful load marks a slot that OnStringFileLoaded checks.
 */
using Assets.Scripts.Launch.Template;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MiteTo.Dralatra.Templates
{
    public class TemplateLoader : MonoBehaviour
    {
        public List<string> tableNeedtoLoad = new List<string>();

        public static long totalCount = 0;

        //记录累计载入的内存
        public static void CCount(string name, long count)
        {
            // The total is static, so it spans every loader.
            totalCount += count;
            LogSystem.LogFormat("total count is {0}, {1} count is {2}", totalCount, name, count);
        }

        private Action completeCallback;

        public void AddData(string tableName)
        {
            tableNeedtoLoad.Add(tableName);
        }

        public void StartLoadResourceScriptObjects(Action completeCallback)
        {
            this.completeCallback = completeCallback;
            StartCoroutine(LoadResourceScriptObjects());
        }

        public IEnumerator LoadResourceScriptObjects()
        {
            // Sized from the queue when loading starts, so names added later are neither loaded
            // nor counted.
            bool[] loadStatus = new bool[tableNeedtoLoad.Count];
            int index = 0;
            for (int i = 0; i < tableNeedtoLoad.Count; i++)
            {
                string strPath = UtilTools.StringBuilder(ResourceDefine.TablePath, tableNeedtoLoad[i]);
                ResourceManager.LoadRes(strPath,
                    (args) =>
                    {
                        try
                        {
                            TemplateData data = (TemplateData)args[0];
                            string keyName = data.name;
                            CacheObjects.PushForeverCache(keyName, data);
                            Type key = data.GetType();
                            // The first table of a given type stays registered; a later table of
                            // the same type is still cached and initialized.
                            if (!TemplateManager.TemplateDataDic.ContainsKey(key))
                            {
                                TemplateManager.TemplateDataDic.Add(key, data);
                            }
                            data.Init();

                            // index advances only on success, in callback order. A table that
                            // fails to load or throws in Init leaves its slot false, so the
                            // completion callback never runs.
                            loadStatus[index] = true;
                            OnStringFileLoaded(index++, loadStatus);
                        }
                        catch (Exception e)
                        {
                            LogSystem.LogErrorFormat("Init template error! path:{0}, exception is : \n {1} ", strPath, e.ToString());
                        }
                        return;
                    }
                );
                // Yields a frame after tables 0, 10, 20 and so on, so 25 tables load over four
                // frames.
                if (i % 10 == 0)
                    yield return null;
            }
        }



        private void OnStringFileLoaded(int iTotal, bool[] args)
        {
            var isFinished = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i])
                {
                    isFinished++;
                }
            }
            // Counts every set slot, so the callback fires on the call that sets the last one.
            if (isFinished == args.Length && this.completeCallback != null)
            {
                this.completeCallback();
            }
        }
    }
}
