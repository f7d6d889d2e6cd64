/*
 * Parses the width property into a ZIndexValue that holds either the auto keyword or a length. It
 * records the important flag from the declaration and defaults to ZIndexValue.CreateAuto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WidthProperty : TypedProperty<ZIndexValue> {

    internal WidthProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.Width, name, tokens) {
    }
    
    internal WidthProperty(ZIndexValue value) : base(PropertyType.Width, value) {
    }

    private WidthProperty() {
    }

    internal override ZIndexValue Header(IList<TokenReader> tokens) {
        var parser = new ValueParser2(GetName(), tokens);
        parser.Parse();
        base.SetImportant(parser.IsImportant());
        var value = parser.GetValue();
        var type = value.GetTokenType();
        switch (type)
        {
            // The auto keyword is stored without a length.
            case TokenType.KeywordAuto:
                return new ZIndexValue(value);

            default:
                // Any other single value must parse with a default LengthParser. If it does not,
                // CssParseException reports that value and nothing is returned.
                if(!new LengthParser().TryParse(value, out var length))
                    throw new CssParseException(value);

                return new ZIndexValue(value, length);
        }
    }

    protected override TypedProperty<ZIndexValue> CreateEmpty() {
        return new WidthProperty();
    }

    public new static WidthProperty CreateInitial() {
        return new WidthProperty(ZIndexValue.CreateAuto());
    }
}
