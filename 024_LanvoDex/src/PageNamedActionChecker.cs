/// <summary>
/// Matches a node whose iuh() passes spr5474.ge.gf.aasv, on which ivt finds "Sound", and whose "S"
/// check against "Mute" succeeds.
/// </summary>
internal class PageNamedActionChecker : RuleBase
{
	public PageNamedActionChecker(CssToken token) : base(token)
	{
	}

	internal override bool __n7902699be42c8a8e46fbbb45(MatchContext context)
	{
		DomNode node = context.aivz();
		if (!spr5474.ge.gf.aasv(node.iuh()))
		{
			return false;
		}
		if (!CssSelector.ivt(node, "Sound"))
		{
			return false;
		}
		return CssSelector.__n7902699be42c8a8e46fbbb45(node, "S", "Mute");
	}
}
