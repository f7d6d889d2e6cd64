internal partial class DecodeOptions : LayoutBase
{
  public DecodeOptions(DecodeContext context, bool enabled, int[] values, int value)
    : base(context)
  {
    this.ozw = enabled;
    this.ozy = values;
    this.ozx = value;
  }
}
