/*
 * Parses the volume property from its current token into a CssVolume. It accepts either a number
 * or percentage from 0 to 100 inclusive, or a Volume keyword, and throws CssParseException
 * otherwise. CreateValidator gives the base class a blank instance, and CreateDefault wraps
 * CssVolume's default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumePropertyParser : CssProperty<CssVolume>
{
    internal VolumePropertyParser(ComponentValue2 token, IList<ComponentValue2> values)
        : base(PropertyType.Volume, token, values)
    {
    }

    internal VolumePropertyParser(CssVolume value)
        : base(PropertyType.Volume, value)
    {
    }

    private VolumePropertyParser()
    {
    }

    internal override CssVolume Parse(IList<ComponentValue2> values)
    {
        CssAngle term;
        Volume keyword;

        CssTokenReader reader = new CssTokenReader(GetPropertyName(), values);
        // Only the reader's current token is examined, and its token type chooses between the
        // numeric branch and the keyword branch.
        TokenType unit = reader.GetCurrent().GetTokenType();

        if (unit == TokenType.Number || unit == TokenType.ValuePercent)
        {
            if (!new NumberParser(true).TryParse(reader.GetCurrent(), out term))
            {
                throw new CssParseException(reader.GetCurrent());
            }
            // Both bounds are inclusive, so 0 and 100 pass while -1 or 100.5 are rejected.
            if (term.GetValue() < 0f)
            {
                throw new CssParseException(reader.GetCurrent());
            }
            if (term.GetValue() > 100f)
            {
                throw new CssParseException(reader.GetCurrent());
            }
            return new CssVolume(reader.GetCurrent(), term);
        }

        if (new KeywordParser<Volume>().TryParse(reader.GetCurrent(), out keyword))
        {
            return new CssVolume(reader.GetCurrent(), keyword);
        }

        // This is reached when a non-numeric token is also not a Volume keyword.
        throw new CssParseException(reader.GetCurrent());
    }

    protected override CssProperty<CssVolume> CreateValidator()
    {
        return new VolumePropertyParser();
    }

    public static VolumePropertyParser CreateDefault()
    {
        return new VolumePropertyParser(CssVolume.CreateDefault());
    }
}
