/// <summary>
/// A node matches when its ᜎ() value, taken as PositionItem, reports a position type listed at
/// construction; listing one twice changes nothing.
/// </summary>
internal class PositionFilter : sprẒ, IFilter2<DomNode> {
	public PositionFilter(params LanvoDex.General.Paper.Css.Model.PositionType[] positions) {
		rds = new System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model.PositionType>(positions);
	}

	public override bool Matches(DomNode node) {
		PositionItem item = node.ᜎ() as PositionItem;
		return rds.Contains(item.ᜋ());
	}
}
