using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Represents a property with repeat value.
/// <para>Values: <c>repeat | repeat-x | repeat-y | no-repeat | inherit</c></para>
/// see http://www.w3.org/TR/CSS21/colors.html#propdef-background-repeat
/// </summary>
internal class BackgroundRepeatProperty : CssProperty<RepeatType>
{
    #region constructors
    private BackgroundRepeatProperty()
    {
    }

    /// <summary>
    /// Initializes a new instance of the BackgroundRepeatProperty class from the CSS syntax.
    /// </summary>
    /// <param name="term">The instance of <see cref="CssToken"/> that represents the attributes and values of the value.</param>
    /// <param name="styleSheetComponents">The child components of the including style sheet.</param>
    internal BackgroundRepeatProperty(CssToken term, IList<CssToken> styleSheetComponents)
        : base(PropertyType.BackgroundRepeat, term, styleSheetComponents)
    {

    }

    /// <summary>
    /// Initializes a new instance of the BackgroundRepeatProperty class with the computed RepeatType value.
    /// </summary>
    /// <param name="value">The instance of <see cref="RepeatType"/> that represents the computed value.</param>
    internal BackgroundRepeatProperty(RepeatType value)
        : base(PropertyType.BackgroundRepeat, value)
    {
    }
    #endregion

    #region methods
    protected override PropertyBase<EnumValue<RepeatType>> NewInstance()
    {
        return new BackgroundRepeatProperty();
    }

    public static BackgroundRepeatProperty CreateRepeat()
    {
        return new BackgroundRepeatProperty(RepeatType.Repeat);
    }
    #endregion
}
