/*
 * Parses the right offset from one token into OffsetValue. Auto keeps only the token, a length
 * that LengthParser accepts is stored with the token, and any other token raises
 * CssParseException. CreateInitial starts at auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class RightProperty : TypedStyleProperty<OffsetValue> {
    internal RightProperty(TokenReader nameToken, IList<TokenReader> tokens) : base(PropertyType.Right, nameToken, tokens) {
    }
    internal RightProperty(OffsetValue value) : base(PropertyType.Right, value) {
    }
    private RightProperty() {
    }
    internal override OffsetValue TypedValue(IList<TokenReader> tokens) {
        SingleValueReader reader = new SingleValueReader(GetNameToken(), tokens);
        reader.Read();
        // Copies the importance flag that the reader reports onto this property before the value
        // is checked, so the flag is set even when parsing then throws.
        SetImportant(reader.IsImportant());
        TokenReader token = reader.Token();
        CssLength length;
        if (token.GetTokenType() == TokenType.KeywordAuto) {
            return new OffsetValue(token);
        }
        if (new LengthParser().TryParse(token, out length)) {
            return new OffsetValue(token, length);
        }
        throw new CssParseException(token);
    }
    protected override TypedStyleProperty<OffsetValue> CreateInstance() {
        return new RightProperty();
    }
    public static RightProperty CreateInitial() {
        return new RightProperty(OffsetValue.CreateAuto());
    }
}
