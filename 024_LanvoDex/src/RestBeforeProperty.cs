/*
 * Parses the RestBefore property by reading its tokens with a CssTokenReader and wrapping the
 * aaow() result in an spr291. The default comes from spr291.ims().
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

internal class RestBeforeProperty : CssProperty<spr291>
{
    internal RestBeforeProperty(ComponentValue2 name, IList<ComponentValue2> values)
        : base(PropertyType.RestBefore, name, values)
    {
    }

    internal RestBeforeProperty(spr291 value)
        : base(PropertyType.RestBefore, value)
    {
    }

    private RestBeforeProperty()
    {
    }

    internal override spr291 __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values)
    {
        // aaoy() is called on the reader before aaow() is read, the same order the other
        // reader-based properties here use.
        CssTokenReader reader = new CssTokenReader(ilz(), values);
        reader.aaoy();
        return new spr291(reader.aaow());
    }

    protected override CssProperty<spr291> __n5feceb66ffc86f38d952786c()
    {
        return new RestBeforeProperty();
    }

    [SpecialName]
    public static RestBeforeProperty CreateDefault()
    {
        return new RestBeforeProperty(spr291.ims());
    }
}
