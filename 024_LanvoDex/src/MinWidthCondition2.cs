/// <summary>
/// Media condition comparing a length with the viewport width.
/// </summary>
internal class MinWidthCondition2 : MediaFeatureCondition
{
	public MinWidthCondition2(TokenReader name, TokenReader value) : base(name, value)
	{
	}

	public override bool Matches(MediaInfo media)
	{
		return GetLength().ToPixels() >= media.GetViewportSize().Width;
	}
}
