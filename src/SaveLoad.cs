using System;
using System.IO;
using UnityEngine;

public static class SaveLoad
{
    /// <summary>
    /// Writes obj as XML to fileName under the persistent data folder.
    /// </summary>
    public static void SaveData(object obj, Type type, string fileName)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, fileName), PluginXmlUtil.Serializer(type, obj));
    }
}
