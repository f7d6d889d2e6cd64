/*
 * Parses the inline-box-align property into an InlineBoxAlignValue and provides its default.
 * Header passes the value tokens through ValueParser2 and wraps the result, and CreateInitial
 * takes its value from InlineBoxAlignValue.CreateInitial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class InlineBoxAlignProperty : TypedProperty<InlineBoxAlignValue>
{

    internal InlineBoxAlignProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.InlineBoxAlign, name, tokens) {
    }

    private InlineBoxAlignProperty() {
    }
    
    internal InlineBoxAlignProperty(InlineBoxAlignValue value) : base(PropertyType.InlineBoxAlign, value) {
    }

    /// <summary>
    /// No keyword or length check happens here, so the parsed value is wrapped as it is.
    /// </summary>
    internal override InlineBoxAlignValue Header(IList<TokenReader> tokens) {
        var parser = new ValueParser2(GetName(), tokens);

        return new InlineBoxAlignValue(parser.GetValue());
    }

    protected override TypedProperty<InlineBoxAlignValue> CreateEmpty() {
        return new InlineBoxAlignProperty();
    }

    public new static InlineBoxAlignProperty CreateInitial() {
        return new InlineBoxAlignProperty(InlineBoxAlignValue.CreateInitial());
    }
}
