/*
 * Keeps CellRange6 items in insertion order. Add returns each item's zero-based position for use
 * with the indexer.
 */
using System.Collections;

internal class TokenCollection : CollectionBase {
	internal TokenCollection() {
	}

	public CellRange6 this[int index] {
		get { return (CellRange6)InnerList[index]; }
	}

	internal int Add(CellRange6 range) {
		InnerList.Add(range);
		return Count - 1;
	}
}
