/*
 * Types outline-offset as a CssTextIndent wrapping the value that ParsedValueProperty reports for
 * the tokens. The value-taking constructor is private, so outside code gets a preset instance only
 * through FromDefault, which builds a new zero-valued property on each read.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OutlineOffsetProperty : TypedStyleProperty<CssTextIndent>
{
    internal OutlineOffsetProperty(TokenReader token, IList<TokenReader> tokens)
        : base(PropertyType.OutlineOffset, token, tokens) { }

    private OutlineOffsetProperty(CssTextIndent property)
        : base(PropertyType.OutlineOffset, property) { }

    /// <summary>
    /// Used only by CreateInstance to produce blank instances.
    /// </summary>
    private OutlineOffsetProperty()
        : base() { }

    internal override CssTextIndent TypedValue(IList<TokenReader> tokens)
    {
        ParsedValueProperty property = new ParsedValueProperty(this.Property, tokens);
        return new CssTextIndent(property.GetValue());
    }

    protected override TypedStyleProperty<CssTextIndent> CreateInstance()
    {
        return new OutlineOffsetProperty();
    }

    internal static OutlineOffsetProperty FromDefault
    {
        get
        {
            return new OutlineOffsetProperty(CssTextIndent.Zero());
        }
    }
}
