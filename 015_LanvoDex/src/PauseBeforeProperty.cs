using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Defines a property
/// </summary>
internal class PauseBeforeProperty : CssPropertyValue<NumberProperty>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PauseBeforeProperty" /> class.
    /// </summary>
    internal PauseBeforeProperty(Token term, IList<Token> list)
        : base(PropertyType.PauseBefore, term, list)
    {
    }

    /// <summary>
    /// Empty instance for CreateInstance75; the base class fills it.
    /// </summary>
    private PauseBeforeProperty()
    {             
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PauseBeforeProperty" /> class
    /// </summary>
    /// <param name="value">The value to attach to this property</param>
    internal PauseBeforeProperty(NumberProperty value)
        : base(PropertyType.PauseBefore, value)
    {
    }

    /// <summary>
    /// Unlike the other number properties, this accepts any unit, or none, through the permissive
    /// parser.
    /// </summary>
    internal override NumberProperty ParseValue(IList<Token> list)
    {
        var state = new DeclarationValues(Reader(), list);
        CssLength value;

        // The true flag makes a unitless or unknown-unit value succeed as Number instead of
        // failing or turning into pixels.
        if (!new CssValueParser(true).TryParse(state.FirstValue, out value))
        {
            throw new UnexpectedTokenException(state.FirstValue);
        }

        // Only the first value is used; any further tokens are ignored here.
        return new NumberProperty(state.FirstValue, value);
    }

    /// <summary>
    /// Creates a new instance of the CssProperty
    /// </summary>
    /// <returns>The new instance</returns>
    protected override CssPropertyValue<NumberProperty> CreateInstance()
    {
        return new PauseBeforeProperty();
    }

    /// <summary>
    /// Gets an initialized instance
    /// </summary>
    /// <returns>A new PauseBeforeProperty instance</returns>
    public static PauseBeforeProperty Initial()
    {
        // Default is a unitless zero, which matches what the parser gives for any zero input.
        return
            new PauseBeforeProperty(
                new NumberProperty(
                    Token.CreateEmpty(),
                    new CssLength(0f, CssUnitType.Number)));
    }
}
