/*
 * Copies a directory tree recursively, copying the files at each level first and then each
 * subdirectory through a recursive call, and creating destination folders as needed. Every
 * overload ends up in Copy(string, string, bool). Without overwrite, files that already exist at
 * the destination are left untouched.
 */
using System.IO;

/// <summary>
/// 文件夹拷贝扩展
/// </summary>
public static class DirectoryEX
{
    public static void CopyTo(this DirectoryInfo di, string destFolderName)
    {
        Copy(di.FullName, destFolderName, false);
    }
    public static void CopyTo(this DirectoryInfo di, string destFolderName, bool overwrite)
    {
        Copy(di.FullName, destFolderName, overwrite);
    }
    public static void Copy(string sourceFolderName, string destFolderName)
    {
        Copy(sourceFolderName, destFolderName, false);
    }
    public static void Copy(string sourceDirPath, string saveDirPath, bool overwrite)
    {
        if (!Directory.Exists(saveDirPath))
        {
            Directory.CreateDirectory(saveDirPath);
        }

        string[] fileNames = Directory.GetFiles(sourceDirPath);               //获取所有文件名称

        foreach (var fileName in fileNames)
        {
            string destFileName = Path.Combine(saveDirPath, Path.GetFileName(fileName));
            // Skipping existing files up front keeps File.Copy from throwing IOException when
            // overwrite is false. With overwrite true, an existing file is replaced.
            if (!overwrite && File.Exists(destFileName))
            {
                continue;
            }
            File.Copy(fileName, destFileName, overwrite);
        }

        string[] directoryNames = Directory.GetDirectories(sourceDirPath);   //获取所有文件夹名称

        foreach (var directoryName in directoryNames)
        {
            Copy(directoryName, Path.Combine(saveDirPath, Path.GetFileName(directoryName)), overwrite);
        }
    }
}
