/*
 * Parses the BorderSpacing property value from one or two tokens into an spr1718, with
 * NumberParser reading each token into a CssAngle. Zero tokens, more than two tokens, or any token
 * NumberParser rejects raise CssParseException. CreateDefault builds the value from spr1718.iom().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class BorderSpacingProperty : CssProperty<spr1718>
{
    internal BorderSpacingProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.BorderSpacing, name, values)
    {
    }

    internal BorderSpacingProperty(spr1718 value)
        : base(PropertyType.BorderSpacing, value)
    {
    }

    private BorderSpacingProperty()
    {
    }

    /// <summary>
    /// Dispatches on the token count. One token goes to the two-argument spr1718 constructor and
    /// two tokens go to the four-argument one, with each parsed value kept next to its source
    /// token. For example, three tokens fail all three count checks and reach the final throw.
    /// </summary>
    internal override spr1718 __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(ilz());
        }
        if (values.Count == 1)
        {
            CssAngle single;
            if (new NumberParser().__n5feceb66ffc86f38d952786c(values[0], out single))
            {
                return new spr1718(values[0], single);
            }
            // A rejected token is passed to the exception itself, so the error names the token
            // that failed rather than the whole list.
            throw new CssParseException(values[0]);
        }
        if (values.Count == 2)
        {
            CssAngle horizontal;
            if (!new NumberParser().__n5feceb66ffc86f38d952786c(values[0], out horizontal))
            {
                throw new CssParseException(values[0]);
            }
            CssAngle vertical;
            if (!new NumberParser().__n5feceb66ffc86f38d952786c(values[1], out vertical))
            {
                throw new CssParseException(values[1]);
            }
            return new spr1718(values[0], horizontal, values[1], vertical);
        }
        throw new CssParseException(ilz());
    }

    protected override CssProperty<spr1718> __n5feceb66ffc86f38d952786c()
    {
        return new BorderSpacingProperty();
    }

    [SpecialName]
    public static BorderSpacingProperty CreateDefault()
    {
        return new BorderSpacingProperty(spr1718.iom());
    }
}
