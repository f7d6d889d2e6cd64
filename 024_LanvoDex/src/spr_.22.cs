/*
 * sprῇ overrides sprᴗ's SpanType and always reports BasicLayoutSpanType.Space.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class sprῇ:sprᴗ
{
	public override BasicLayoutSpanType SpanType
	{
		get
		{
			return BasicLayoutSpanType.Space;
		}
	}
}
