/*
 * Types the column-count property as a CssTextIndent: the tokens go through ParsedValueProperty
 * and the resulting value token is wrapped. CreateDefault builds an Auto-valued property.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ColumnCountProperty : TypedStyleProperty<CssTextIndent>
{    
    internal ColumnCountProperty(TokenReader token, IList<TokenReader> tokens) : base(PropertyType.ColumnCount, token, tokens)
    {
    }

    internal ColumnCountProperty(CssTextIndent property) : base(PropertyType.ColumnCount, property)
    {
    }

    /// <summary>
    /// Used only by CreateInstance to produce blank instances for the base class.
    /// </summary>
    private ColumnCountProperty() : base()
    {
    }

    internal override CssTextIndent TypedValue(IList<TokenReader> tokens)
    {
        ParsedValueProperty pvp = new ParsedValueProperty(this.Property, tokens);
        pvp.ParseTokens();
        return new CssTextIndent(pvp.GetValue());
    }

    protected override TypedStyleProperty<CssTextIndent> CreateInstance()
    {
        return new ColumnCountProperty();
    }

    /// <summary>
    /// Each read builds a new instance, so callers never share one default object.
    /// </summary>
    public static ColumnCountProperty CreateDefault
    {
        get
        {
            return new ColumnCountProperty(CssTextIndent.Auto());
        }
    }
}
