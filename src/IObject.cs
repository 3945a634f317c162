using System;

/// <summary>
/// 可重置、可释放的对象接口
/// </summary>
public interface IObject : IDisposable
{
    /// <summary>
    /// Returns the object to a reusable state, separate from Dispose.
    /// </summary>
    void Reset();
}
