/// <summary>
/// Keeps CellLocation items in insertion order and finds them by linear scan, either by the code
/// from Sheet.ang() or by row and column. When several items match, the first one found is used.
/// </summary>
internal class TokenCollection : System.Collections.IEnumerable {
 private System.Collections.ArrayList items = new System.Collections.ArrayList();
 public TokenCollection() {
 }
 public System.Collections.IEnumerator GetEnumerator() {
	return items.GetEnumerator();
 }
 public int Add(CellLocation location) {
	return items.Add(location);
 }
 public int IndexOfCode(ushort code) {
	for (int i = 0; i < Count; i++)
	{
		if (this[i].Sheet.ang() == code)
		{
			return i;
		}
	}
	return -1;
 }
 public ushort GetCodeAt(int row, int column) {
	for (int i = 0; i < Count; i++)
	{
		if (this[i].Column == column && this[i].Row == row)
		{
			return this[i].Sheet.ang();
		}
	}
	// Returned when no item has this row and column.
	return 15;
 }
 public CellLocation this[int index] {
	get { return items[index] as CellLocation; }
	set { items[index] = value; }
 }
 public int Count {
	get { return items.Count; }
 }
}
