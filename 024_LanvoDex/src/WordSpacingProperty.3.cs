/*
 * Holds a word-spacing style property as a SpacingValue, built either from parsed component values
 * or from a value directly. The private parameterless constructor exists for CreateEmpty, which
 * the base uses to make blank instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Word-Spacing.被用来增加（或减少）字间空白。
/// </summary>
internal class WordSpacingProperty : PropertyBase<SpacingValue>
{
    #region CTOR

    internal WordSpacingProperty(ComponentValue2 value, IList<ComponentValue2> values): base(PropertyType.WordSpacing, value, values)
    {
    }

    internal WordSpacingProperty(SpacingValue value): base(PropertyType.WordSpacing, value)
    {
    }

    private WordSpacingProperty()
    {
    }
    #endregion

    #region non-static methods
    protected override  PropertyBase<SpacingValue> CreateEmpty()
    {
        return new WordSpacingProperty();
    }
    #endregion

    #region static methods

    public static WordSpacingProperty CreateInitial()
    {
        // The starting value is SpacingValue.Normal().
        return new WordSpacingProperty(SpacingValue.Normal());
    }

    #endregion
}
