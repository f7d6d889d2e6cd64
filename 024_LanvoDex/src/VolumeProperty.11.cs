/*
 * Parses the volume property from its first token into a ParsedValue. A number or percentage goes
 * through LengthParser and must lie between 0 and 100 inclusive. Any other token must match a
 * member of the Volume enum through EnumReader. Every rejection throws CssParseException carrying
 * that token. CreateDefault returns the property holding ParsedValue.Auto.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// http://www.w3.org/TR/speech/#speech-props
/// volume
/// </summary>
internal class VolumeProperty : PropertyBase<ParsedValue>
{
    internal VolumeProperty(ComponentValue name, IList<ComponentValue> origiTokenValues)
        : base(PropertyType.Volume, name, origiTokenValues)
    {

    }
    internal VolumeProperty(ParsedValue iniValue)
        : base(PropertyType.Volume, iniValue)
    {

    }

    private VolumeProperty()
    {

    }

    /// <summary>
    /// Only the filter's current token decides the result; later tokens are never read.
    /// </summary>
    internal override ParsedValue Parse(IList<ComponentValue> originalValues)
    {
        FontSizeAdjustParser filter = new FontSizeAdjustParser(this.ExpressionToken, originalValues);
        TokenType firstValueType = filter.Current().Type;
        switch (firstValueType)
        {
            case TokenType.Number :
            case TokenType.ValuePercent:
                {
                    // The parsed length keeps its own type, so the range test below covers numbers
                    // and percentages alike.
                    LengthParser handler = new LengthParser(true);
                    CssLength volume;
                    if (handler.EqualsTo(filter.Current(), out volume))
                    {
                        // Bounds are inclusive: 100 and 0 pass, while 100.5 or -1 throw.
                        if (volume.FloatValue > 100)
                        {
                            throw new CssParseException(filter.Current());
                        }
                        if (volume.FloatValue < 0)
                        {
                            throw new CssParseException(filter.Current());
                        }
                        return new ParsedValue(filter.Current(), volume);
                    }
                    else
                    {
                        throw new CssParseException(filter.Current());
                    }
                }
            // Every other token type, including units such as px, is tried as a Volume keyword.
            default:
                {
                    EnumReader<Volume> keyword = new EnumReader<Volume>();
                    Volume volume;
                    if (keyword.EqualsTo(filter.Current(), out volume))
                    {
                        return new ParsedValue(filter.Current(), volume);
                    }
                    else
                    {
                        throw new CssParseException(filter.Current());
                    }
                }
        }
    }


    /// <summary>
    /// Bare instance for the base class, built with the private constructor.
    /// </summary>
    protected override PropertyBase<ParsedValue> CreateEmpty()
    {
        return new VolumeProperty();
    }

    /// <summary>
    /// Preset value with no tokens behind it.
    /// </summary>
    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(ParsedValue.Auto);
    }
}
