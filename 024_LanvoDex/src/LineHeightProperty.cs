/*
 * Parses line-height into a LineHeightValue that holds either the normal keyword or a length. It
 * also records whether the declaration was marked important, and its default comes from
 * LineHeightValue.CreateInitial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class LineHeightProperty: TypedProperty<LineHeightValue>{

    internal LineHeightProperty(TokenReader name, IList<TokenReader> tokens) : base(PropertyType.LineHeight, name, tokens) {
    }

    internal LineHeightProperty(LineHeightValue value) : base(PropertyType.LineHeight, value) {
    }

    private LineHeightProperty() {
    }

    internal override LineHeightValue Header(IList<TokenReader> tokens) {
        var parser = new ValueParser2(GetName(), tokens);
        // Parse runs first so that IsImportant and GetValue read its result.
        parser.Parse();
        base.SetImportant(parser.IsImportant());

        var type = parser.GetValue().GetTokenType();
        switch (type)
        {
            // The normal keyword is kept without a length.
            case TokenType.KeywordNormal:
                return new LineHeightValue(parser.GetValue());

            default:
                // Every other token must parse as a length through LengthParser(true). If it does
                // not, CssParseException is thrown with the offending value and no LineHeightValue
                // is built.
                if(!new LengthParser(true).TryParse(parser.GetValue(), out var length))
                    throw new CssParseException(parser.GetValue());

                return new LineHeightValue(parser.GetValue(), length);
        }
    }

    protected override TypedProperty<LineHeightValue> CreateEmpty() {
        return new LineHeightProperty();
    }

    public new static LineHeightProperty CreateInitial() {
        return new LineHeightProperty(LineHeightValue.CreateInitial());
    }
}
