/*
 * Supplies FactoryBase duplication with a brand-new ElementFactory on every CreateInstance call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ElementFactory : FactoryBase
{
    public override Duplicable CreateInstance()
    {
        return new ElementFactory();
    }
}
