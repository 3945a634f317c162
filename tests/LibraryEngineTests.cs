using System;
using System.IO;
using UnityEngine;

/// <summary>
/// An empty scene on a desktop platform and a fresh data folder per test; the log (standard error)
/// is kept in <see cref="log"/> so a test can read what the Java-side stand-in was asked.
/// </summary>
public abstract class LibraryEngineTests : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "libtests-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter stderr = Console.Error;

    protected LibraryEngineTests()
    {
        Application.persistentDataPath = dataPath;
        Application.platform = RuntimePlatform.WindowsPlayer;
        EngineLoop.Reset();
        Console.SetError(log);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Application.platform = RuntimePlatform.WindowsPlayer;
        Console.SetError(stderr);
        if (Directory.Exists(dataPath))
        {
            Directory.Delete(dataPath, true);
        }
    }
}
