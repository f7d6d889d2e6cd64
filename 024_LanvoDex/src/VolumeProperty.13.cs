/*
 * Parses the volume property from the first token read. Number and percentage tokens must parse
 * through NumberParser and lie between 0 and 100 inclusive. Any other token must match a Volume
 * keyword. Each accepted form becomes a VolumeValue holding the token and either the number or the
 * keyword, and every other case throws CssParseException.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeProperty
    : PropertyBase<VolumeValue>
{

    #region Construct

    internal VolumeProperty(ComponentValue token, System.Collections.Generic.IList<ComponentValue> values)
        : base(PropertyType.Volume, token, values)
    {
    }

    internal VolumeProperty(VolumeValue value)
        : base(PropertyType.Volume, value)
    {
    }

    private VolumeProperty()
    {
    }

    #endregion

    internal override VolumeValue Parse(System.Collections.Generic.IList<ComponentValue> values)
    {
        ComponentValue token;
        ValueReader reader;

        reader = new ValueReader(imw(), values);
        token = reader.aapq();

        // A plain number such as 50 is held to the same 0 to 100 range as a percentage.
        if (token.wjr() == TokenType.Number)
        {
            CssAngle number;

            if (new NumberParser(true).__n5feceb66ffc86f38d952786c(token, out number))
            {
                // The bounds are inclusive: 0 and 100 pass, while -1 or 100.5 throw.
                if (number.ixl() < 0F || number.ixl() > 100F)
                {
                    throw new CssParseException(token);
                }

                return new VolumeValue(token, number);
            }

            // A number token that NumberParser cannot read is an error and is not passed on to the
            // keyword check.
            throw new CssParseException(token);
        }

        if (token.wjr() == TokenType.ValuePercent)
        {
            CssAngle number;

            if (new NumberParser(true).__n5feceb66ffc86f38d952786c(token, out number))
            {
                if (number.ixl() < 0F || number.ixl() > 100F)
                {
                    throw new CssParseException(token);
                }

                return new VolumeValue(token, number);
            }

            throw new CssParseException(token);
        }

        {
            Volume volume;

            // The keyword match is tried only for tokens that are neither numbers nor percentages.
            if (new KeywordParser<Volume>().__n5feceb66ffc86f38d952786c(token, out volume))
            {
                return new VolumeValue(token, volume);
            }
        }


        throw new CssParseException(token);
    }

    #region G/S

    protected override PropertyBase<VolumeValue> Create()
    {
        return new VolumeProperty();
    }

    #endregion

    /// <summary>
    /// The default wraps VolumeValue.aluc() in a new property.
    /// </summary>
    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(VolumeValue.aluc());
    }
}
