/*
 * Parses a nav-index declaration into a PerspectiveValue built from ValueBuilder.aavl() and
 * rejects values whose value.iow().ixq() is not above zero. CreateDefault builds one from
 * ComponentValue.wpc() and DefaultValues.ahls().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class NavIndexProperty : PropertyBase<PerspectiveValue>
{
    internal NavIndexProperty(ComponentValue token, IList<ComponentValue> values)
        : base(PropertyType.NavIndex, token, values)
    {

    }
    private NavIndexProperty(PerspectiveValue value)
        : base(PropertyType.NavIndex, value)
    {

    }
    private NavIndexProperty()
    {

    }
    internal override PerspectiveValue Parse(IList<ComponentValue> values)
    {
        ValueBuilder builder = new ValueBuilder(ine(), values);
        PerspectiveValue value = new PerspectiveValue(builder.aavl());
        // Zero is rejected as well as negatives: an ixq() result of 0 or -1 throws, while 0.5 is
        // kept.
        if (value.iow().ixq() <= 0f)
        {
            throw new CssParseException(builder.aavl());
        }
        return value;
    }
    protected override PropertyBase<PerspectiveValue> CreateEmpty()
    {
        return new NavIndexProperty();
    }
    internal static NavIndexProperty CreateDefault()
    {
        return new NavIndexProperty(new PerspectiveValue(ComponentValue.wpc(), DefaultValues.ahls()));
    }

}
