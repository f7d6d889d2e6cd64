internal partial class DecodeParameters : FilterBase
{
    /// <summary>
    /// Stores the three arguments in pbg, pbi and pbh; the array reference is kept as given, not
    /// copied.
    /// </summary>
    public DecodeParameters(DecodeContext A_0, bool A_1, int[] A_2, int A_3) : base(A_0)
    {
        pbg = A_1;
        pbi = A_2;
        pbh = A_3;
    }
}
