using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents the overflow-wrap value.
/// </summary>
internal class OverflowWrapProperty : CssProperty<OverflowWrap>
{
    /// <summary>
    /// Initializes a new instance of the OverflowWrapProperty class.
    /// </summary>
    internal OverflowWrapProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.OverflowWrap, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OverflowWrapProperty class.
    /// </summary>
    internal OverflowWrapProperty(OverflowWrap value)
        : base(PropertyType.OverflowWrap, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the OverflowWrapProperty class.
    /// </summary>
    private OverflowWrapProperty()
    {
    }

    /// <summary>
    /// Clones the property value.
    /// </summary>
    /// <returns>The clone.</returns>
    protected override CssPropertyBase2<CssKeywordValue<OverflowWrap>> CreateDefaultValue()
    {
        return new OverflowWrapProperty();
    }

    /// <summary>
    /// Returns the initial value.
    /// </summary>
    /// <returns>The instance which represents the initial value.</returns>
    public static OverflowWrapProperty CreateNormal()
    {
        return new OverflowWrapProperty(OverflowWrap.Normal);
    }
}
