/*
 * Identifies a basic-layout span as a space by always reporting the Space span type.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.BasicLayout
{
    internal class SpaceSpan : sprᰮ
    {
        public override BasicLayoutSpanType SpanType()
        {
            return BasicLayoutSpanType.Space;
        }
    }
}
