/*
 * Color filter whose Tint copies a color and shifts its third component by a scaled offset.
 */
using Spire;
using LanvoDex.Annotations.Appearance;
using System.Runtime.CompilerServices;
using LanvoDex.Collections;
using LanvoDex.Exporting.XML;
using LanvoDex.Exporting.XML.Schema;
using LanvoDex.Xml;
using sprpគ;
using sprᠥò;
internal class TintFilter : ColorFilter2
{
    public override sprḉ Tint(sprḉ color)
    {
        // The offset is 255 times ᜂ().ᜀ(), passed through MathUtil.ᜂ. The other three components
        // pass through unchanged.
        return new sprḉ(color.ᜁ(), color.ᜃ(), color.ᜆ() + MathUtil.ᜂ(255d * ᜂ().ᜀ()), color.ᜄ());
    }
    public TintFilter()
        : base()
    {
    }
    protected override ColorFilter2 CreateInstance()
    {
        return new TintFilter();
    }
}
