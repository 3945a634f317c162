/*
 * A List type whose XML root element is named Object, used when deserializing tables.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
[XmlRoot("Object")]
public class MyList<T> : List<T>
{
}
