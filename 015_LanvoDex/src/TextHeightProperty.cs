/*
 * Holds a text-height declaration as a struct value of TextHeight. No ParseValue override exists
 * here, so the CssStructValue base handles parsing, and Initial starts at Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextHeightProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TextHeight>
{
    internal TextHeightProperty(Token name, IList<Token> tokens) : base(PropertyType.TextHeight, name, tokens) { }

    internal TextHeightProperty(LanvoDex.General.Paper.Css.Model.TextHeight value) : base(PropertyType.TextHeight, value) { }

    /// <summary>
    /// Used only by CreateInstance, to hand the base a blank instance.
    /// </summary>
    private TextHeightProperty() { }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TextHeight>> CreateInstance()
    {
        return new TextHeightProperty();
    }

    public static TextHeightProperty Initial
    {
        get { return new TextHeightProperty(LanvoDex.General.Paper.Css.Model.TextHeight.Auto); }
    }
}
