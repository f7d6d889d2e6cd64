using System.Collections;

/// <summary>
/// 枚举器适配器。
/// </summary>
internal class EnumeratorAdapter
{
  private readonly IEnumerator _enumerator;

  public EnumeratorAdapter(IEnumerator enumerator)
  {
    _enumerator = enumerator;
  }

  #region 方法...
  /// <summary>
  /// 当前对象。
  /// </summary>
  public object Current
  {
    get { return _enumerator.Current; }
  }
  /// <summary>
  /// 内部枚举器。
  /// </summary>
  protected IEnumerator Enumerator
  {
    get { return _enumerator; }
  }
  /// <summary>
  /// 移到下一个。
  /// </summary>
  /// <returns>是否还有元素。</returns>
  public bool MoveNext()
  {
    return _enumerator.MoveNext();
  }
  /// <summary>
  /// 重置。
  /// </summary>
  public void Reset()
  {
    _enumerator.Reset();
  }
  #endregion
}
