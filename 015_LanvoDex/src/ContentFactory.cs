/*
 * Supplies FactoryBase duplication with a brand-new ContentFactory on every CreateInstance call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ContentFactory : FactoryBase
{
    public override Duplicable CreateInstance()
    {
        return new ContentFactory();
    }
}
