internal partial class SegmentReader : BaseNode
{
  /// <summary>
  /// Keeps the given array reference, so later changes by the caller show through.
  /// </summary>
  public SegmentReader(ByteSource source, bool enabled, int[] values, int count) : base(source)
  {
    this.pgg = enabled;
    this.pgi = values;
    this.pgh = count;
  }
}
