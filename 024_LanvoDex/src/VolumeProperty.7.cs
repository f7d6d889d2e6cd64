/*
 * Parses volume, which takes either a number or percentage in the range 0 to 100, or a keyword.
 * Number and percentage terms go through NumericParser and are then range-checked. Every other
 * token type is handed to SystemFontResolver<Volume>. A term that neither path accepts raises
 * ParseException at that term, and Default comes from VolumeValue.Default.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class VolumeProperty : CssProperty<VolumeValue>
{
    internal VolumeProperty(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.Volume, nameTerm, terms)
    {
    }

    internal VolumeProperty(VolumeValue value) : base(PropertyType.Volume, value)
    {
    }

    private VolumeProperty()
    {
    }

    internal override VolumeValue ParseValue(IList<CssTerm> terms)
    {
        NumericValue number;
        CssValueResolver resolver = new CssValueResolver(GetNameTerm(), terms);
        CssTerm term = resolver.Current();
        var type = term.GetTokenType();
        // Only Number and ValuePercent tokens take the numeric path; dimension tokens such as px
        // fall through to the keyword lookup below.
        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Number || type == LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent)
        {
            if (!new NumericParser(true).TryParse(resolver.Current(), out number))
            {
                throw new ParseException(resolver.Current());
            }
            // Both bounds are inclusive, so 0 and 100 pass, while -1 or 100.5 fail at the current
            // term.
            if (number.GetValue() < 0f)
            {
                throw new ParseException(resolver.Current());
            }
            if (number.GetValue() > 100f)
            {
                throw new ParseException(resolver.Current());
            }
            return new VolumeValue(resolver.Current(), number);
        }
        // A non-numeric term becomes a keyword-based VolumeValue only if the resolver yields a
        // Volume for it; otherwise parsing fails at that term.
        if (!new SystemFontResolver<Volume>().TryParse(resolver.Current(), out var volume))
        {
            throw new ParseException(resolver.Current());
        }
        return new VolumeValue(resolver.Current(), volume);
    }

    protected override CssProperty<VolumeValue> CreateEmpty()
    {
        return new VolumeProperty();
    }

    public static VolumeProperty Default()
    {
        return new VolumeProperty(VolumeValue.Default());
    }
}
