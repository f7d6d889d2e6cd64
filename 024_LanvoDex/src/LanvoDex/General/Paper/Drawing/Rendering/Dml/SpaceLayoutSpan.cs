/*
 * Reports its span type as Space, and adds no other behavior to the inherited span.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml
{
    internal class SpaceLayoutSpan : sprᬃ
    {
        public override BasicLayoutSpanType SpanType
        {
            get
            {
                return BasicLayoutSpanType.Space;
            }
        }
    }
}
