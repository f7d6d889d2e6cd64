/*
 * Holds the word-spacing property as a LengthValue2. The parser validates the declaration and
 * wraps its first value, CreateDefault uses LengthValue2.Normal(), and CreateInstance gives the
 * base class an empty instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
internal class WordSpacingProperty : CssPropertyValue<LengthValue2>
{
    internal WordSpacingProperty(Token item, IList<Token> tokens)
        : base(PropertyType.WordSpacing, item, tokens)
    {
    }
    internal WordSpacingProperty(LengthValue2 item)
        : base(PropertyType.WordSpacing, item)
    {
    }

    private WordSpacingProperty()
    {
    }

    internal override LengthValue2 ParseValue(IList<Token> tokens)
    {
        DeclarationValues declaration = new DeclarationValues(Reader(), tokens);
        declaration.Validate();
        // Only the first value becomes the length, and it is read after Validate has run.
        return new LengthValue2(declaration.FirstValue);
    }

    protected override CssPropertyValue<LengthValue2> CreateInstance()
    {
        return new WordSpacingProperty();
    }

    public static WordSpacingProperty CreateDefault()
    {
        return new WordSpacingProperty(LengthValue2.Normal());
    }

}
