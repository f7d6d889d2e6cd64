/*
 * Holds a word-break style property as an enum value, built either from parsed component values or
 * from a WordBreak directly. The private constructor lets the base make blank copies through
 * CreateEmpty.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class WordBreakProperty : EnumPropertyBase<WordBreak>
{
    #region CTOR

    internal WordBreakProperty(ComponentValue2 value, IList<ComponentValue2> values): base(PropertyType.WordBreak, value, values)
    {
    }

    internal WordBreakProperty(WordBreak value): base(PropertyType.WordBreak, value)
    {
    }

    private WordBreakProperty()
    {
    }
    #endregion

    #region non-static methods
    protected override  PropertyBase<EnumValue<WordBreak>> CreateEmpty()
    {
        return new WordBreakProperty();
    }
    #endregion

    #region static methods

    /// <summary>
    /// The starting value is WordBreak.Normal.
    /// </summary>
    public static WordBreakProperty CreateInitial()
    {
        return new WordBreakProperty(WordBreak.Normal);
    }

    #endregion
}
