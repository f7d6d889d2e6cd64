using WelriTec.Documents;

/// <summary>
/// Properties of an equation content control.
/// </summary>
internal class EquationSdtProperties : SdtControlProperties
{
    #region Overrides

    /// <summary>
    /// Gets the type of the control.
    /// </summary>
    /// <value>The type.</value>
    internal override SdtType SdtType
    {
        get { return SdtType.Equation; }
    }
    #endregion
}
