internal partial class PredictorFilter : CodeEncoderBase
{
    #region Constructor
    /// <summary>
    /// Keeps the flag, the array reference and the integer as given, so later changes the caller
    /// makes to the array are seen here.
    /// </summary>
    public PredictorFilter(CodeOptions options, bool flag, int[] values, int value)
        : base(options)
    {
        pah = flag;
        paj = values;
        pai = value;
    }
    #endregion
}
