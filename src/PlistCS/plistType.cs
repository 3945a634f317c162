/*
 * Selects the property list format: automatic detection, binary, or XML.
 */
namespace PlistCS
{
    public enum plistType
    {
        Auto,
        Binary,
        Xml
    }
}
