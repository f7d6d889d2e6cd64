/*
 * Matches targets through a two-step check: a decoded name must match first, then a helper
 * decides.
 */
using LanvoDex.Actions;

internal class NamedActionFilter : ActionBase
{
	public NamedActionFilter(ComponentValue2 value)
		: base(value)
	{
	}

	internal override bool Matches(ActionTarget target)
	{
		int key = 15;
		if (target.aixe().ivj().Equals(PdfNamedAction.b("", key)))
		{
			return ActionHelper.iwv(target.aixe(), PdfNamedAction.b("", key));
		}
		// Targets whose name differs always match.
		return true;
	}
}
