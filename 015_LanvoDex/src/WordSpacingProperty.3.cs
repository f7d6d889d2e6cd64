/*
 * Represents the word-spacing CSS property as a WordSpacingValue, built from tokens or from a
 * ready value. Parse runs a ValueParser named after the property, stores that parser's important
 * flag on this property and wraps the parsed value.
 */
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;

internal class WordSpacingProperty : ValueProperty<WordSpacingValue>
{
    internal WordSpacingProperty(TokenReader reader, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, reader, tokens)
    {
    }
    internal WordSpacingProperty(WordSpacingValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WordSpacing, value)
    {
    }

    private WordSpacingProperty()
    {
    }

    internal override WordSpacingValue Parse(System.Collections.Generic.IList<TokenReader> tokens)
    {
        ValueParser vs = new ValueParser(GetPropertyName(), tokens);
        vs.Parse();

        SetImportant(vs.IsImportant());

        return new WordSpacingValue(vs.GetValue());
    }

    /// <summary>
    /// Gives the generic base a new, empty object of this concrete type through the private
    /// constructor.
    /// </summary>
    protected override ValueProperty<WordSpacingValue> CreateInstance()
    {
        return new WordSpacingProperty();
    }

    public static WordSpacingProperty Initial()
    {
        return new WordSpacingProperty(WordSpacingValue.Initial());
    }
}
