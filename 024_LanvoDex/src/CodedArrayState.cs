internal partial class CodedArrayState : BaseSource
{
    /// <summary>
    /// Stores the flag, the value array and the count as given; the array reference is kept, so
    /// later changes by the caller show through.
    /// </summary>
    public CodedArrayState(DecodeContext context, bool flag, int[] values, int count)
        : base(context)
    {
        ozt = flag;
        ozv = values;
        ozu = count;
    }
}
