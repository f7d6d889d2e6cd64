/*
 * Holds the border image repeat setting as a typed property: the token-list constructor passes
 * tokens to the base, Header turns them into a BorderImageRepeatValue, and Initial gives the
 * default value.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class BorderImageRepeatProperty : TypedProperty<BorderImageRepeatValue>
{
    internal BorderImageRepeatProperty(TokenReader word, IList<TokenReader> words) : base(PropertyType.BorderImageRepeat, word, words) { }
    internal BorderImageRepeatProperty(BorderImageRepeatValue word) : base(PropertyType.BorderImageRepeat, word) { }
    private BorderImageRepeatProperty() { }

    internal override BorderImageRepeatValue Header(IList<TokenReader> words)
    {
        // An empty token list is rejected, with the property's own token, so the value type never
        // receives zero words.
        if (words.Count == 0) throw new CssParseException(GetToken());
        return new BorderImageRepeatValue(words);
    }
    protected override TypedProperty<BorderImageRepeatValue> CreateEmpty()
    {
        return new BorderImageRepeatProperty();
    }
    public static BorderImageRepeatProperty Initial()
    {
        return new BorderImageRepeatProperty(BorderImageRepeatValue.CreateDefault());
    }
}
