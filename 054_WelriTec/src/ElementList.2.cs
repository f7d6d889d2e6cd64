/// <summary>
/// Keeps an ordered list of PointPolygon references and runs whole-list operations on them.
/// AddOrMerge and AddRange fold a new polygon into any existing entries that ElementUtil.qgk
/// combines into a single polygon, while Add appends without merging. Reconcile replaces each entry
/// with its ElementUtil.qgm result against a given polygon. The remaining methods orient, transform
/// or measure every entry.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class ElementList {
	private readonly System.Collections.ArrayList items;

	internal ElementList(PointPolygon polygon)
		: this() {
		items.Add(polygon);
	}

	internal ElementList(PointPolygon first, PointPolygon second)
		: this() {
		items.Add(first);
		items.Add(second);
	}

	internal ElementList(ElementList other)
		: this() {
		// Only references are copied, so both lists share the same polygon instances.
		items.AddRange(other.items);
	}

	internal ElementList() {
		items = new System.Collections.ArrayList();
	}

	internal void AddOrMerge(PointPolygon polygon) {
		// The loop runs over a snapshot because its body removes from and adds to items. Each
		// successful merge replaces polygon with the merged result, so later entries are tested
		// against the growing polygon. With [A, B] and a new P, merging A with P gives M1 and the
		// list [B, M1]; merging B with M1 then gives M2 and the list [M2].
		System.Collections.ArrayList arrayList = (System.Collections.ArrayList)items.Clone();
		bool flag = false;
		int i = 0;
		for (int count = arrayList.Count; i < count; i++) {
			PointPolygon existing = (PointPolygon)arrayList[i];
			ElementList merged = ElementUtil.qgk(existing, polygon);
			if (merged.Count() == 1) {
				flag = true;
				items.Remove(existing);
				// On the first merge polygon is not yet in the list, so this removal does nothing;
				// on later merges it removes the previous merge result.
				items.Remove(polygon);
				polygon = merged.Item(0);
				items.Add(polygon);
			}
		}
		if (!flag) {
			items.Add(polygon);
		}
	}

	internal void AddRange(ElementList other) {
		System.Collections.IEnumerator enumerator = other.items.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				PointPolygon polygon = (PointPolygon)enumerator.Current;
				// Each incoming polygon goes through AddOrMerge, so it can merge with existing
				// entries and with polygons added earlier from the same list.
				AddOrMerge(polygon);
			}
		} finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}

	internal void Add(PointPolygon polygon) {
		items.Add(polygon);
	}

	internal void ApplyFlag(bool flag) {
		for (int i = 0; i < Count(); i++) {
			((PointPolygon)items[i]).EnsureOrientation(flag);
		}
	}

	internal void ApplyVisitor(TransformMatrix matrix) {
		System.Collections.IEnumerator enumerator = items.GetEnumerator();
		try {
			while (enumerator.MoveNext()) {
				PointPolygon polygon = (PointPolygon)enumerator.Current;
				polygon.Transform(matrix);
			}
		} finally {
			System.IDisposable disposable = enumerator as System.IDisposable;
			if (disposable != null) {
				disposable.Dispose();
			}
		}
	}

	internal PointPolygon[] ToArray() {
		return (PointPolygon[])items.ToArray(typeof(PointPolygon));
	}

	internal System.Drawing.RectangleF GetBounds() {
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		for (int i = 0; i < Count(); i++) {
			arrayList.AddRange(Item(i).ToPointArray());
		}
		// An empty list, or polygons with no points, yields RectangleF.Empty.
		if (arrayList.Count == 0) {
			return System.Drawing.RectangleF.Empty;
		}
		return GeometryMath2.__n6b86b273ff34fce19d6b804e((System.Drawing.PointF[])arrayList.ToArray(typeof(System.Drawing.PointF)));
	}

	internal void Reconcile(PointPolygon polygon) {
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList(items.Count);
		for (int i = 0; i < Count(); i++) {
			PointPolygon item = ElementUtil.qgm(polygon, Item(i));
			// Results with no points are dropped, and the remaining entries keep their order.
			if (item.Count() != 0) {
				arrayList.Add(item);
			}
		}
		items.Clear();
		items.AddRange(arrayList);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Count() {
		return items.Count;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal PointPolygon Item(int index) {
		if (0 > index || index >= Count()) {
			throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", 8));
		}
		return (PointPolygon)items[index];
	}
}
