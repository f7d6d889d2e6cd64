/*
 * Reports no attributes and one child entry, labeled "modes", for each element of modes; an
 * element that is not spr44 makes the cast throw.
 */
using System.Collections;

internal class NodeCollection : PropertyBase2
{
	private ArrayList modes = new ArrayList();

	public ActionInfo[] GetAttributes() {
		return new ActionInfo[0];
	}

	public ActionEntry[] GetChildren() {
		ArrayList entries = new ArrayList();
		foreach (spr44 mode in modes) {
			entries.Add(new ActionEntry("modes", mode));
		}
		return (ActionEntry[])entries.ToArray(typeof(ActionEntry));
	}
}
