/*
 * Wraps XmlSerializer to turn XML text or a stream into an object of a given type, and to turn an
 * object back into an XML string.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Plugin xml utility.
/// </summary>
public class PluginXmlUtil
{
    public static object Deserialize(Type type, string xml)
    {
        using (StringReader sr = new StringReader(xml))
        {
            XmlSerializer xmldes = new XmlSerializer(type);
            return xmldes.Deserialize(sr);
        }
    }

    /// <summary>
    /// The caller keeps ownership of stream; it is not disposed here.
    /// </summary>
    public static object Deserialize(Type type, Stream stream)
    {
        XmlSerializer xmldes = new XmlSerializer(type);
        return xmldes.Deserialize(stream);
    }

    public static string Serializer(Type type, object obj)
    {
        MemoryStream Stream = new MemoryStream();
        XmlSerializer xml = new XmlSerializer(type);
        //序列化对象  
        xml.Serialize(Stream, obj);
        // Rewinds after writing; without this, ReadToEnd would start at the end and return an
        // empty string.
        Stream.Position = 0;
        StreamReader sr = new StreamReader(Stream);
        string str = sr.ReadToEnd();

        sr.Dispose();
        Stream.Dispose();

        return str;
    }
}
