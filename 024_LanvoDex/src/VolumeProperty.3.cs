/*
 * Parses volume as either a number or percentage limited to 0 through 100, or a Volume keyword.
 * The result is wrapped in a VolumeValue together with its source term.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeProperty : PropertyBase<VolumeValue>
{
    internal VolumeProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Volume, term, terms)
    {
    }

    internal VolumeProperty(VolumeValue value) : base(PropertyType.Volume, value)
    {
    }

    private VolumeProperty()
    {
    }

    internal override VolumeValue Parse(IList<CssTerm> terms)
    {
        ComponentValueReader reader = new ComponentValueReader(GetPropertyName(), terms);
        TokenType type = reader.GetCurrent().GetTokenType();
        // Numeric tokens take the length path, and every other token type falls through to the
        // keyword lookup.
        if (type == TokenType.Number || type == TokenType.ValuePercent)
        {
            CssLength length;
            if (!new CssLengthParser(true).TryParse(reader.GetCurrent(), out length))
            {
                throw new CssParseException(reader.GetCurrent());
            }
            // The range is inclusive: 0 and 100 pass, while -1 or 100.5 throws.
            if (length.GetValue() < 0f || length.GetValue() > 100f)
            {
                throw new CssParseException(reader.GetCurrent());
            }
            return new VolumeValue(reader.GetCurrent(), length);
        }

        Volume volume;
        // Any term that is neither a valid number nor a Volume member ends here with a
        // CssParseException naming the term.
        if (!new EnumParser<Volume>().TryParse(reader.GetCurrent(), out volume))
        {
            throw new CssParseException(reader.GetCurrent());
        }
        return new VolumeValue(reader.GetCurrent(), volume);
    }

    protected override PropertyBase<VolumeValue> CreateInstance()
    {
        return new VolumeProperty();
    }

    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(VolumeValue.CreateDefault());
    }
}
