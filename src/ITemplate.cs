/// <summary>
/// 元素模板接口
/// </summary>
/// <typeparam name="K">主键类型</typeparam>
public interface ITemplate<K>
{
    /// <summary>
    /// 返回主键
    /// </summary>
    /// <returns></returns>
    K GetKey();

    /// <summary>
    /// Called to prepare a template after it is created.
    /// </summary>
    void Init();
}
