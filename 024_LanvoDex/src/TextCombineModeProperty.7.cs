/*
 * Keeps the text-combine-mode style as an enumerated TextCombineMode value through the
 * CssEnumProperty base. CreateDefault yields Auto.
 */
#region Using
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
#endregion

internal class TextCombineModeProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.TextCombineMode>
{
    #region Ctor
    internal TextCombineModeProperty(CssTerm token, IList<CssTerm> inheritedTokens)
        : base(PropertyType.TextCombineMode, token, inheritedTokens)
    { }
    internal TextCombineModeProperty(TextCombineMode value) : base(PropertyType.TextCombineMode, value)
    { }
    private TextCombineModeProperty() { }
    #endregion

    /// <summary>
    /// Returns a blank instance typed to the enum base's wrapped value, built through the private
    /// constructor.
    /// </summary>
    protected override CssProperty<CssEnumValue<TextCombineMode>> CreateInstance()
    {
        return new TextCombineModeProperty();
    }

    public static TextCombineModeProperty CreateDefault()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }

}
