/*
 * Reports no attributes and one child entry, labeled "functions", for each element of functions;
 * an element that is not spr44 makes the foreach cast throw.
 */
using System.Collections;

internal class EntryCollection2 : PropertyBase2
{
	private ArrayList functions = new ArrayList();

	public ActionInfo[] GetAttributes() {
		return new ActionInfo[0];
	}

	public ActionEntry[] GetChildren() {
		ArrayList entries = new ArrayList();
		foreach (spr44 function in functions) {
			entries.Add(new ActionEntry("functions", function));
		}
		return (ActionEntry[])entries.ToArray(typeof(ActionEntry));
	}
}
