/*
 * Turns each stored target into a NamedActionEntry named by PdfNamedAction.GetActionName for
 * action code 15. The explicit ElementBase.GetActions returns that array as ActionEntry[].
 */
using System.Collections;
using LanvoDex.Actions;

internal class NamedActionSet : ElementBase
{
	private ArrayList targets = new ArrayList();

	ActionEntry[] ElementBase.GetActions()
	{
		return this.BuildActions();
	}

	public NamedActionEntry[] BuildActions()
	{
		int actionCode = 15;
		ArrayList arrayList = new ArrayList();
		foreach (ActionTarget target in targets)
		{
			arrayList.Add(new NamedActionEntry(PdfNamedAction.GetActionName("", actionCode), target));
		}
		return (NamedActionEntry[])arrayList.ToArray(typeof(NamedActionEntry));
	}
}
