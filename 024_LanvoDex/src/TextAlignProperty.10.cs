/*
 * Keeps the text-align style as an enumerated TextAlign value held through the CssEnumProperty
 * base. Two factories give preset instances: CreateDefault with Left and CreateRightDefault with
 * Right.
 */
#region Using
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
#endregion

/// <summary>
/// Contains left/right alignment values.
/// </summary>
internal class TextAlignProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.TextAlign>
{
    #region Ctor
    internal TextAlignProperty(CssTerm token, IList<CssTerm> inheritedTokens)
        : base(PropertyType.TextAlign, token, inheritedTokens)
    { }
    internal TextAlignProperty(TextAlign value) : base(PropertyType.TextAlign, value)
    { }
    private TextAlignProperty() { }
    #endregion

    /// <summary>
    /// The return type is CssProperty of CssEnumValue&lt;TextAlign&gt;, matching the value type
    /// that the enum base class wraps.
    /// </summary>
    protected override CssProperty<CssEnumValue<TextAlign>> CreateInstance()
    {
        return new TextAlignProperty();
    }

    public static TextAlignProperty CreateDefault()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    public static TextAlignProperty CreateRightDefault()
    {
        return new TextAlignProperty(TextAlign.Right);
    }

}
