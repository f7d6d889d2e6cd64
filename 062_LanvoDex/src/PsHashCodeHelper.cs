/// <summary>
/// Wraps double.GetHashCode in a static helper; the private constructor prevents instances.
/// </summary>
internal class PsHashCodeHelper
{
  private PsHashCodeHelper()
  {
  }

  #region 方法...
  /// <summary>
  /// 哈希值。
  /// </summary>
  public static int GetHashCode(double d)
  {
    return d.GetHashCode();
  }
  #endregion
}
