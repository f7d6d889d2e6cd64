/*
 * A list of Element2 items that can be searched by Key, one item at a time from the start.
 */
using System;
using System.Collections.Generic;

internal class ElementList2
	: System.Collections.Generic.List<Element2> {
	public ElementList2() {}

	/// <summary>
	/// Returns the first item whose Key matches, or null if none does.
	/// </summary>
	internal Element2 FindByKey(int key) {
		for (int i = 0; i < Count; i++) {
			if (this[i].Key == key) {
				return this[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Works like FindByKey, but throws ArgumentException when no item has the key.
	/// </summary>
	internal Element2 GetByKey(int key) {
		Element2 obj = FindByKey(key);
		if (obj == null) {
			throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("", 11));
		}
		return obj;
	}

	internal new Element2 this[int index] {
		get {
			return base[index];
		}
		set {
			base[index] = value;
		}
	}
}
