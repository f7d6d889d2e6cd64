internal partial class FilterStageBase : DecoderBase2
{
    public FilterStageBase(DecodeContext context, bool enabled, int[] parameters, int parameter)
    : base(context)
    {
      this.ozu = enabled;
      this.ozw = parameters;
      this.ozv = parameter;
    }
}
