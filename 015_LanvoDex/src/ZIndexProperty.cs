using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Drawing rendering css z index value class
/// </summary>
internal class ZIndexProperty : CssPropertyValue<NullableLengthValue>
{
    #region Constructors

    internal ZIndexProperty(Token token, IList<Token> tokens) : base(PropertyType.ZIndex, token, tokens) { }

    internal ZIndexProperty(NullableLengthValue value) : base(PropertyType.ZIndex, value) { }

    private ZIndexProperty() { }

    #endregion

    #region Methods

    /// <summary>
    /// Used by the base class to get a blank instance of this exact type.
    /// </summary>
    protected override CssPropertyValue<NullableLengthValue> CreateInstance()
    {
        return new ZIndexProperty();
    }

    /// <summary>
    /// Each read returns a new instance holding NullableLengthValue.Default, so callers may change
    /// it freely.
    /// </summary>
    public static ZIndexProperty CreateZIndex
    {
        get
        {
            return new ZIndexProperty(NullableLengthValue.Default);
        }
    }
    #endregion
}
