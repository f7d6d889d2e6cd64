/*
 * Represents the volume property, whose value is either a number or percentage from 0 to 100 or a
 * keyword parsed into the Volume enum. Parse looks at the type of the token returned by
 * reader.acmi() to choose between these two paths. CreateDefault wraps VolumeValue.aozb().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class VolumeProperty : PropertyBase<VolumeValue>
{
    internal VolumeProperty(ComponentValue source, IList<ComponentValue> tokens)
        : base(PropertyType.Volume, source, tokens)
    { }

    internal VolumeProperty(VolumeValue value)
        : base(PropertyType.Volume, value)
    { }

    private VolumeProperty()
        : base() { }

    internal override VolumeValue Parse(IList<ComponentValue> tokens)
    {
        PropertyValueReader reader = new PropertyValueReader(ium(), tokens);
        TokenType tokenType = reader.acmi().xvm();
        // Number and percentage tokens take the numeric path, and every other token type is tried
        // as a keyword.
        switch (tokenType)
        {
            case TokenType.Number:
            case TokenType.ValuePercent:
                CssNumber volume;
                if (!new NumericValueParser(true).__n5feceb66ffc86f38d952786c(reader.acmi(), out volume))
                    throw new InvalidValueException(reader.acmi());

                // The bounds are inclusive. For example, 0 and 100 are accepted, while -1 and
                // 100.5 throw. A number that NumericValueParser cannot read throws before these
                // checks run.
                if (volume.jev() < 0f)
                    throw new InvalidValueException(reader.acmi());

                if (volume.jev() > 100f)
                    throw new InvalidValueException(reader.acmi());

                return new VolumeValue(reader.acmi(), volume);
            // A token that is not a Volume keyword throws InvalidValueException, so no other token
            // type gets past this branch.
            default:
                Volume keyword;
                if (!new EnumParser<Volume>().__n5feceb66ffc86f38d952786c(reader.acmi(), out keyword))
                    throw new InvalidValueException(reader.acmi());

                return new VolumeValue(reader.acmi(), keyword);
        }
    }

    protected override PropertyBase<VolumeValue> CreateInstance()
    {
        return new VolumeProperty();
    }

    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(VolumeValue.aozb());
    }

}
