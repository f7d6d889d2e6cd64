/*
 * Defines a span provider subclass that identifies itself by returning the Space layout span type.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
    internal class
        SpaceSpanProvider
            :
            SpanProviderBase
    {
        public override
           BasicLayoutSpanType
            GetSpanType()
        {
            return BasicLayoutSpanType.Space;
        }
    }
}
