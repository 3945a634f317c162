/// <summary>
/// Holds shared path prefixes; ResourceDefine's folder names are joined with a file name before
/// loading through Resources.Load.
/// </summary>
public class AssetDefine
{
    public static string AssetDataLoadPrefix = "Assets/";
    public static string AssetDataPath = "Assets/Resources/";
    public static string AssetDataPrefix = "AssetData/";
}

public class ResourceDefine
{
    #region definition

    /// <summary>
    /// Each folder ends in a slash, so it can be joined straight to a file name.
    /// </summary>
    public const string UIPath = "UIPrefab/";
    public const string Image = "Image/";
    public const string TablePath = "Tables/";
    public const string Spinners = "Spinners/";
    public const string CustomSpinner = "CustomSpinner/";
    public const string Sounds = "Sounds/";
    public const string Ad = "AD/";

    #endregion
}
