/*
 * Defines the letter-spacing property, built either from a name and raw tokens or from a ready
 * value; CreateDefault yields Auto.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// letter-spacing
/// http://www.w3.org/TR/css3-text/#letter-spacing-property
/// </summary>
internal class LetterSpacingProperty : PropertyBase<LetterSpacingValue>
{
    internal LetterSpacingProperty(ComponentValue name, IList<ComponentValue> origiTokenValues)
        : base(PropertyType.LetterSpacing, name, origiTokenValues)
    {

    }


    internal LetterSpacingProperty(LetterSpacingValue iniValue)
        : base(PropertyType.LetterSpacing, iniValue)
    {

    }

    private LetterSpacingProperty()
    {

    }

    /// <summary>
    /// Returns a bare instance, reached only through the private constructor.
    /// </summary>
    protected override PropertyBase<LetterSpacingValue> CreateEmpty()
    {
        return new LetterSpacingProperty();
    }

    /// <summary>
    /// Gives a property already holding LetterSpacingValue.Auto, with no tokens parsed.
    /// </summary>
    public static LetterSpacingProperty CreateDefault()
    {
        return new LetterSpacingProperty(LetterSpacingValue.Auto);
    }
}
