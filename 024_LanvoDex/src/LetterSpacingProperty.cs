/*
 * Declares letter-spacing as a SpacingValue property with no ParseValue override, so parsing
 * relies on what PropertyBase<SpacingValue> provides. Initial() wraps SpacingValue.Initial().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class LetterSpacingProperty : PropertyBase<SpacingValue>
{
    internal LetterSpacingProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.LetterSpacing, firstValue, nextValues) { }
    internal LetterSpacingProperty(SpacingValue value) : base(PropertyType.LetterSpacing, value) { }

    /// <summary>
    /// Used only by CreateDefault in this class.
    /// </summary>
    private LetterSpacingProperty() { }

    protected override PropertyBase<SpacingValue> CreateDefault()
    {
        return new LetterSpacingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LetterSpacingProperty Initial()
    {
        return new LetterSpacingProperty(SpacingValue.Initial());
    }
}
