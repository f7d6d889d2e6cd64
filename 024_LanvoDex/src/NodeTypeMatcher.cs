/*
 * Parses the filter value once with LengthParser in the constructor. A node matches when
 * node.ᜈ().ᜇ() equals the parsed value's ᜇ().
 */
using LanvoDex.General.Paper.Drawing.Rendering;
using LanvoDex.General.Paper.Css.Selector;

internal partial class NodeTypeMatcher : FilterBase, sprể
{
	public NodeTypeMatcher(CssTokenReader name, CssTokenReader value): base(name, value)
	{
		rjc = new LengthParser().ᜀ(value);
	}

	public override bool Matches(sprὼ node)
	{
		return node.ᜈ().ᜇ() == rjc.ᜇ();
	}
}
