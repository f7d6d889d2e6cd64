/// <summary>
/// Stores the constructor's flag, array and length into the inherited owy, oxa and owz fields.
/// </summary>
internal class FilterSettings : DecodeProcedureBase
{
    public FilterSettings(DecodeContext context, bool flag, int[] values, int length)
        : base(context)
    {
        this.owy = flag;
        this.oxa = values;
        this.owz = length;
    }
}
