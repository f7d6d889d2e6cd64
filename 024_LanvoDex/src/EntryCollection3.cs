/*
 * Keeps sprṰ entries in the order they were added and exposes them through non-generic
 * enumeration; entries can be added but never removed.
 */
using System.Collections;
using System.Collections.Generic;

internal class EntryCollection3 : IEnumerable
{
	private List<sprṰ> entries = new List<sprṰ>();
	internal EntryCollection3() {
	}
	public void Add(sprṰ entry) {
		this.entries.Add(entry);
	}
	public IEnumerator GetEnumerator() {
		return this.entries.GetEnumerator();
	}
}
