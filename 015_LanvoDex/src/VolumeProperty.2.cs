/*
 * Parses the volume property from either a number/percentage or a Volume keyword, and offers
 * default and blank-instance factories.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using Volume = LanvoDex.General.Paper.Css.Model.Volume;

internal class VolumeProperty : TypedStyleProperty<VolumeValue>
{
    internal VolumeProperty(TokenReader name, IList<TokenReader> values)
        : base(PropertyType.Volume, name, values)
    {
    }

    internal VolumeProperty(VolumeValue value)
        : base(PropertyType.Volume, value)
    {
    }

    private VolumeProperty()
        : base()
    {
    }

    /// <summary>
    /// Only the cursor's current token is examined. A numeric form is tried first and then a
    /// keyword, and anything else throws CssParseException at that token.
    /// </summary>
    internal override VolumeValue TypedValue(IList<TokenReader> tokens)
    {
        CssLength length;
        var keyword = default(Volume);

        var cursor = new TokenCursor(NameToken(), tokens);
        var type = cursor.Current().GetTokenType();

        // Plain numbers and percentages go through LengthParser(true) and must lie in 0 to 100
        // inclusive. For example, 50 and 100 are accepted, while -1 or 101 throws at the same
        // token.
        if (type == TokenType.Number || type == TokenType.ValuePercent)
        {
            if (!new LengthParser(true).TryParse(cursor.Current(), out length))
                throw new CssParseException(cursor.Current());
            if (length.Value() < 0)
                throw new CssParseException(cursor.Current());
            if (length.Value() > 100)
                throw new CssParseException(cursor.Current());
            return new VolumeValue(cursor.Current(), length);
        }
        // A token that is not numeric is accepted only if EnumParser can map it to a Volume value.
        if (new EnumParser<Volume>().TryParse(cursor.Current(), out keyword))
        {
            return new VolumeValue(cursor.Current(), keyword);
        }
        throw new CssParseException(cursor.Current());
    }

    protected override TypedStyleProperty<VolumeValue> CreateInstance()
    {
        return new VolumeProperty();
    }

    /// <summary>
    /// The default is VolumeValue.CreateDefault(), wrapped through the value constructor.
    /// </summary>
    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(VolumeValue.CreateDefault());
    }
}
