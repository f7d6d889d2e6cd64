using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Parses hyphens value.
/// </summary>
internal class HyphensProperty : CssPropertyBase<Hyphens>
{
    #region Constructors

    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    /// <param name="tokens">Tokens contain hyphens value.</param>
    internal HyphensProperty(CssTerm term, IList<CssTerm> tokens)
        : base(PropertyType.Hyphens, term, tokens)
    { }

    /// <summary>
    /// Constructor with value.
    /// </summary>
    /// <param name="value">hyphens value.</param>
    internal HyphensProperty(Hyphens value)
        : base(PropertyType.Hyphens, value)
    { }

    private HyphensProperty()
    { }

    #endregion

    protected override PropertyBase<CascadedValue<Hyphens>> CreateProperty()
    {
        return new HyphensProperty();
    }

    /// <summary>
    /// Gets default value.
    /// </summary>
    /// <returns>Default value.</returns>
    public static HyphensProperty CreateManual()
    {
        return new HyphensProperty(Hyphens.Manual);
    }
}
