/// <summary>
/// Keeps distinct values in a SortedList, using each value (or the shared sentinel for null) as key
/// and the value itself as entry, so enumeration yields the original values in key order.
/// </summary>
internal class KeyedSet : IFilterList {
	private readonly System.Collections.SortedList items;
	public KeyedSet() {
		items = new System.Collections.SortedList();
	}
	private KeyedSet(System.Collections.SortedList A_0) {
		items = A_0;
	}
	public bool Add(object A_0) {
		object key = KeyHelper.KeyOrSentinel(A_0);
		// Checking first returns false on duplicates instead of letting SortedList.Add throw.
		if (items.Contains(key)) {
			return false;
		}
		items.Add(key, A_0);
		return true;
	}
	bool IFilterList.Add(object A_0) {
		return this.Add(A_0);
	}
	public void Clear2() {
		items.Clear();
	}
	void IFilterList.Clear() {
		this.Clear2();
	}
	public bool Contains(object A_0) {
		return items.Contains(KeyHelper.KeyOrSentinel(A_0));
	}
	public System.Collections.IEnumerator GetEnumerator() {
		return items.GetValueList().GetEnumerator();
	}
	public bool Remove(object A_0) {
		A_0 = KeyHelper.KeyOrSentinel(A_0);
		if (!items.Contains(A_0)) {
			return false;
		}
		items.Remove(A_0);
		return true;
	}
	public int Count() {
		return items.Count;
	}
	int IFilterList.Count() {
		return this.Count();
	}
	/// <summary>
	/// Both factories build an empty set ordered by a supplied comparer rather than the keys'
	/// default ordering.
	/// </summary>
	public static KeyedSet Clear() {
		return new KeyedSet(new System.Collections.SortedList(sprḪ.Primary));
	}
	public static KeyedSet Add() {
		return new KeyedSet(new System.Collections.SortedList(DefaultData.Fallback));
	}
}
