using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class SpaceSpan : bx
{
	public override BasicLayoutSpanType ᜁ
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
