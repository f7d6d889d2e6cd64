/*
 * A set of objects stored in a SortedList under the key that KeyNormalizer.wqb returns for each
 * value, so values with equal keys count as one; enumeration yields the stored values in key
 * order.
 */
using System.Collections;

internal class ItemSet : ItemSetBase {
	private readonly SortedList items;

	public ItemSet() {
		items = new SortedList();
	}

	private ItemSet(SortedList items) {
		this.items = items;
	}

	/// <summary>
	/// The first value stored for a key wins: a later value with the same key is rejected with
	/// false and does not replace it.
	/// </summary>
	public bool Add(object value) {
		object key = KeyNormalizer.wqb(value);
		if (items.Contains(key))
			return false;

		items.Add(key, value);
		return true;
	}

	public void Clear() {
		items.Clear();
	}

	public bool Contains(object value) {
		return items.Contains(KeyNormalizer.wqb(value));
	}

	public IEnumerator GetEnumerator() {
		return items.GetValueList().GetEnumerator();
	}

	public bool Remove(object value) {
		object key = KeyNormalizer.wqb(value);
		if (!items.Contains(key))
			return false;

		items.Remove(key);
		return true;
	}

	public int Count {
		get {
			return items.Count;
		}
	}

	/// <summary>
	/// Both factories pass a static member straight to the SortedList constructor and wrap the
	/// result without copying it.
	/// </summary>
	public static ItemSet CreateEmpty() {
		return new ItemSet(new SortedList(EmptyItems.aaqa));
	}

	public static ItemSet CreateFromTemplate() {
		return new ItemSet(new SortedList(TemplateItems.uqw));
	}
}
