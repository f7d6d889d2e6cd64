/*
 * Defines the CSS pitch-range property: its parser accepts one plain number from 0 to 100, and
 * Default supplies 50.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class PitchRange : CssProperty<CssValue>
{
    internal PitchRange(CssTokenReader token, IList<CssTokenReader> tokens)
        : base(PropertyType.PitchRange, token, tokens)
    {

    }

    private PitchRange()
    {

    }

    internal PitchRange(CssValue blockValue)
        : base(PropertyType.PitchRange, blockValue)
    {
    }

    internal override CssValue Parse(IList<CssTokenReader> tokens)
    {
        // The shorthand is validated before its important flag is recorded on this property.
        ShorthandProperty shorthand = new ShorthandProperty(ᜊ(), tokens);
        shorthand.Validate();
        ((PropertyParser)this).ᜀ(shorthand.IsImportant());

        CssReal pitchRange = default(CssReal);

        // Only a bare number token passes; a token of another type is rejected before numeric
        // parsing.
        if (shorthand.Primary().ᜅ() != TokenType.Number)
        {
            throw new CssSyntaxException(shorthand.Primary());
        }

        LengthParser parser = new LengthParser(true);
        if (!parser.ᜀ(shorthand.Primary(), out pitchRange))
        {
            throw new CssSyntaxException(shorthand.Primary());
        }
        // Both bounds are inclusive: 0 and 100 pass, while -1 or 120 throw a syntax error.
        if (pitchRange.ᜇ() < 0f)
        {
            throw new CssSyntaxException(shorthand.Primary());
        }
        if (pitchRange.ᜇ() > 100f)
        {
            throw new CssSyntaxException(shorthand.Primary());
        }

        return new CssValue(shorthand.Primary(), pitchRange);
    }

    protected override CssProperty<CssValue> CreateEmpty()
    {
        // Returns a blank instance through the private constructor, with no token or value
        // attached.
        return new PitchRange();
    }

    public static PitchRange Default()
    {
        // The default is the unitless number 50.
        return new PitchRange(new CssValue(CssTokenReader.ᜀ(), new CssReal(50f, CssUnitType.Number)));
    }
}
