/*
 * Keeps an ordered list of string items that can be built by splitting text on commas and written
 * back with a comma between items.
 */
using System.Collections;
using System.Text;

internal class CommaSeparatedList {
	
	private IList items;
	
	public CommaSeparatedList() {
		this.items = new ArrayList();
	}
	
	public CommaSeparatedList(string text) {
		this.items = new ArrayList();
		StringTokenizer r = new StringTokenizer(text, ",");
		while (r.HasMoreTokens()) {
			this.items.Add(r.NextToken());
		}
	}
	
	public virtual bool IsEmpty {
		get {
			return this.items.Count == 0;
		}
	}
	
	public override string ToString() {
		StringBuilder sb = new StringBuilder();
		foreach (object o in this.items) {
			sb.Append(o).Append(',');
		}
		// Each item is followed by a comma, so the last character is dropped: for items a and b
		// the builder holds "a,b," and returns "a,b".
		if (sb.Length > 0) {
			return sb.ToString(0, sb.Length - 1);
		} else {
			return sb.ToString();
		}
	}
	
	public bool Add(string item) {
		return this.items.Add(item) >= 0;
	}
	
	public IEnumerator GetEnumerator() {
		return this.items.GetEnumerator();
	}
	
	/// <summary>
	/// Reports whether the item was present; ArrayList.Remove drops only the first equal entry, so
	/// duplicates stay.
	/// </summary>
	public bool Remove(string item) {
		bool b = this.items.Contains(item);
		this.items.Remove(item);
		return b;
	}
	
	public int Count {
		get {
			return this.items.Count;
		}
	}
}
