/// <summary>
/// Special sector index values.
/// </summary>
internal class SpecialIndexes
{
    #region Constant variable

    /// <summary>
    /// Constant variable for 0xFFFFFFFC.
    /// </summary>
    internal const uint MinusFour = 0xFFFFFFFC;

    /// <summary>
    /// Constant variable for 0xFFFFFFFD.
    /// </summary>
    internal const uint MinusThree = 0xFFFFFFFD;

    /// <summary>
    /// Constant variable for 0xFFFFFFFE.
    /// </summary>
    internal const uint MinusTwo = 0xFFFFFFFE;

    /// <summary>
    /// Constant variable for 0xFFFFFFFF.
    /// </summary>
    internal const uint MinusOne = 0xFFFFFFFF;


    #endregion

    #region Constructors
    public SpecialIndexes()
    {
    }
    #endregion
}
