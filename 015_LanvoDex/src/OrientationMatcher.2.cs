/*
 * Reads an orientation from the value token once in the constructor, then matches any candidate
 * whose GetOrientation equals it.
 */
using LanvoDex.General.Paper.Css;

internal partial class OrientationMatcher : CssValueFactory, IMediaFeature
{
	public OrientationMatcher(TokenReader name, TokenReader value) : base(name, value)
	{
		orientation = CssEnumRegistry.GetConverter<Orientation>().Parse(value.GetText());
	}

	public override bool Matches(Candidate candidate)
	{
		return orientation == candidate.GetOrientation();
	}
}
