/*
 * Parses volume into a VolumeValue from the first declaration. Numbers and percentages are read as
 * lengths and kept only within 0 to 100 inclusive; any other token must match a Volume enum name.
 * Every rejected case throws TokenException pointing at the first declaration. Initial() wraps
 * VolumeValue.Initial().
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

class VolumeProperty : PropertyBase<VolumeValue>
{
    internal VolumeProperty(ComponentValue2 firstValue, IList<ComponentValue2> nextValues) : base(PropertyType.Volume, firstValue, nextValues) { }

    internal VolumeProperty(VolumeValue value) : base(PropertyType.Volume, value) { }

    private VolumeProperty() { }

    internal override VolumeValue ParseValue(IList<ComponentValue2> values)
    {
        CssLength volume;
        Volume keyword;
        DeclarationGroup tokens = new DeclarationGroup(FirstValue(), values);
        TokenType type = tokens.FirstDeclaration().GetTokenType();
        // Only Number and ValuePercent take the numeric path. Other token types, including lengths
        // with other units, fall to the keyword match below.
        if (type == TokenType.Number || type == TokenType.ValuePercent)
        {
            // ExpressionReader, created with true, must read the token into volume before the
            // range check. The bounds are inclusive, so 0 and 100 pass, while 100.5 or -1 throws.
            if (new ExpressionReader(true).Check(tokens.FirstDeclaration(), out volume))
            {
                if ((volume.GetValue() > 100f))
                    throw new TokenException(tokens.FirstDeclaration());
                else if ((volume.GetValue() < 0f))
                    throw new TokenException(tokens.FirstDeclaration());
                else
                    return new VolumeValue(tokens.FirstDeclaration(), volume);
            }
            else
            {
                throw new TokenException(tokens.FirstDeclaration());
            }
        }
        else
        {
            // EnumMatcher<Volume>.Check maps the token to a Volume member, and a token that
            // matches no member throws.
            if (new EnumMatcher<Volume>().Check(tokens.FirstDeclaration(), out keyword))
                return new VolumeValue(tokens.FirstDeclaration(), keyword);
            else
                throw new TokenException(tokens.FirstDeclaration());
        }
    }

    protected override PropertyBase<VolumeValue> CreateDefault()
    {
        return new VolumeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static VolumeProperty Initial()
    {
        return new VolumeProperty(VolumeValue.Initial());
    }
}
