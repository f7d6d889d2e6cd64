/*
 * Declares the letter-spacing property over LetterSpacingValue with no Parse override of its own,
 * so parsing of tokens comes from the base class. It adds the constructors, CreateInstance, and a
 * default built from LetterSpacingValue.vws().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class LetterSpacingProperty : PropertyBase<LetterSpacingValue>
{
    internal LetterSpacingProperty(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.LetterSpacing, source, tokens)
    { }

    internal LetterSpacingProperty(LetterSpacingValue value)
        : base(PropertyType.LetterSpacing, value)
    { }

    private LetterSpacingProperty()
        : base() { }

    protected override PropertyBase<LetterSpacingValue> CreateInstance()
    {
        return new LetterSpacingProperty();
    }

    public static LetterSpacingProperty CreateDefault()
    {
        return new LetterSpacingProperty(LetterSpacingValue.vws());
    }

}
