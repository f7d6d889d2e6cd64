/*
 * Parses the volume style into a VolumeValue. A number or percentage term is read as a length and
 * must fall within 0 to 100 inclusive. Any other token is matched against the Volume enumeration
 * by EnumParser. A failure in either branch throws a CssParseException pointing at the current
 * term. CreateDefault wraps VolumeValue's default.
 */
#region Using
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#endregion

/// <summary>
/// Converts tokens to properties.
/// </summary>
internal class VolumeProperty : CssProperty<VolumeValue>
{
    #region Ctor
    internal VolumeProperty(CssTerm token, IList<CssTerm> inheritedTokens) : base(PropertyType.Volume, token, inheritedTokens) { }

    internal VolumeProperty(VolumeValue value) : base(PropertyType.Volume, value)
    { }

    private VolumeProperty() { }
    #endregion

    #region Protected methods

    internal override VolumeValue Parse(IList<CssTerm> terms)
    {
        var cursor = new CssValueCursor(GetToken(), terms);
        // Only the cursor's current term decides the branch and supplies the value; later terms
        // are not examined.
        var type = cursor.Current().GetTokenType();

        CssLength length;
        Volume volume;

        switch (type)
        {
            case TokenType.Number:
            case TokenType.ValuePercent:
                {
                    // Numbers and percentages both go through CssUnitValueParser constructed with
                    // true, and a term it cannot read is a parse error.
                    if (!new CssUnitValueParser(true).TryParse(cursor.Current(), out length))
                    {
                        throw new CssParseException(cursor.Current());
                    }
                    // The bounds are inclusive and the same for numbers and percentages. For
                    // example, 0 and 100 are kept, while -1 or 100.5 throw.
                    if (length.GetValue() < 0f || length.GetValue() > 100f)
                    {
                        throw new CssParseException(cursor.Current());
                    }
                    return new VolumeValue(cursor.Current(), length);
                }

            default:
                {
                    // Every other token type, keywords included, is tried as a Volume name, and a
                    // name that does not match throws.
                    if (!new EnumParser<Volume>().TryParse(cursor.Current(), out volume))
                    {
                        throw new CssParseException(cursor.Current());
                    }
                    return new VolumeValue(cursor.Current(), volume);
                }
        }
    }

    protected override CssProperty<VolumeValue> CreateInstance()
    {
        return new VolumeProperty();
    }
    #endregion

    #region Property factory methods

    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(VolumeValue.CreateDefault());
    }
    #endregion
}
