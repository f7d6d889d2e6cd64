/*
 * Parses the DropInitialBeforeAlign property by running a CssTokenReader over the value tokens and
 * wrapping the reader's aaow() result in an spr4235. CreateDefault uses spr4235.iod().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class DropInitialBeforeAlignProperty : CssProperty<spr4235>
{
    internal DropInitialBeforeAlignProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.DropInitialBeforeAlign, name, values)
    {
    }

    internal DropInitialBeforeAlignProperty(spr4235 value)
        : base(PropertyType.DropInitialBeforeAlign, value)
    {
    }

    private DropInitialBeforeAlignProperty()
    {
    }

    internal override spr4235 __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        // The reader gets ilz() and the full token list. aaoy() is called before aaow() is read,
        // and aaoy's own result is not used.
        CssTokenReader reader = new CssTokenReader(ilz(), values);
        reader.aaoy();
        return new spr4235(reader.aaow());
    }

    protected override CssProperty<spr4235> __n5feceb66ffc86f38d952786c()
    {
        return new DropInitialBeforeAlignProperty();
    }

    [SpecialName]
    public static DropInitialBeforeAlignProperty CreateDefault()
    {
        return new DropInitialBeforeAlignProperty(spr4235.iod());
    }
}
