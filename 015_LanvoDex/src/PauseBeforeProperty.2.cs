using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Implements the pause-before property from aural css.
/// </summary>
internal class PauseBeforeProperty : PropertyBase<CssNumberValue>
{        
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal PauseBeforeProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.PauseBefore, owner, input)
    { }

    /// <summary>
    /// Creates an empty pause.
    /// </summary>
    private PauseBeforeProperty()
    { }

    /// <summary>
    /// Creates a pause with the given value.
    /// </summary>
    /// <param name="value">The value of the pause.</param>
    internal PauseBeforeProperty(CssNumberValue value)
        : base(PropertyType.PauseBefore, value)
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Only the first value is read. Plain numbers are accepted, so a unitless pause such as "2"
    /// stays a Number rather than turning into pixels.
    /// </summary>
    internal override CssNumberValue CreateValue(IList<CssToken> input)
    {
        var rule = new ValueReader(GetOwner(), input);
        CssLength2 p;

        if (new CssLengthParser(true).TryParse(rule.FirstValue(), out p) == false)
        {
            // Thrown when the first token is neither a number nor a length, for example an angle.
            throw new CssUnexpectedTokenException(rule.FirstValue());
        }

        return new CssNumberValue(rule.FirstValue(), p);
    }

    protected override PropertyBase<CssNumberValue> CreateInstance()
    {
        return new PauseBeforeProperty();
    }

    /// <summary>
    /// Returns the property with a pause of 0.
    /// </summary>
    public static PauseBeforeProperty CreateInitial()
    {
        // The empty token marks a value that was not written in a style sheet.
        return new PauseBeforeProperty(new CssNumberValue(CssToken.CreateEmpty(), new CssLength2(0f, CssUnitType.Number)));
    }

    #endregion
}
