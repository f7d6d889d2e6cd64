internal partial class Limits
{
  /// <summary>
  /// Compile-time constant, so its value is built into each place that uses it.
  /// </summary>
  public const int MaxCount = 50;
}
