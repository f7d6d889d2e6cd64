/*
 * A layout span that reports the Space span type and adds nothing else.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

    internal class SpaceSpan : BasicLayoutSpanBase
    {
		public override BasicLayoutSpanType GetSpanType()
		{
			return BasicLayoutSpanType.Space;
		}
    }
