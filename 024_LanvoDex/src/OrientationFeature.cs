/*
 * A media condition that parses its value text into an Orientation once, at construction, and
 * matches when the context reports that same orientation.
 */
using LanvoDex.General.Paper.Css;

internal partial class OrientationFeature : MediaFeature, IMediaCondition
{
	public OrientationFeature(CssNode name, CssNode value) : base(name, value)
	{
		orientation = EnumParser.GetParser<Orientation>().Parse(value.GetText());
	}

	public override bool Matches(MediaContext context)
	{
		return orientation == context.GetOrientation();
	}
}
