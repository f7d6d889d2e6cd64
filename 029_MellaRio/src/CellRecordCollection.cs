/*
 * Keeps a workbook's list of SheetShape entries, where a named entry can have unnamed children
 * that point back to it through ShapeIndex. BuildHeaderRow seeds the list with 21 fixed entries.
 * MergeCell, FindOrInsertCell and FindLastMatch reuse an equal entry when one exists and otherwise
 * append a copy, returning the entry's position. ReserveSlot, RegisterCell and CommitCell match
 * entries by name instead.
 */
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellRecordCollection : CollectionBase {
	/// <summary>
	/// Defines the underlying workbook object for the collection.
	/// </summary>
	private Workbook2 workbook;
	/// <summary>
	/// Initializes a new instance of the collection.
	/// </summary>
	/// <param name="owner">The workbook that owns the collection.</param>
	internal CellRecordCollection(Workbook2 owner) {
		workbook = owner;
	}

	/// <summary>
	/// Gets or sets the format record at the specified index.
	/// </summary>
	public SheetShape this[int index] {
		get {
			return (SheetShape)InnerList[index];
		}
		set {
			InnerList[index] = value;
		}
	}


	/// <summary>
	/// Appends the shape itself, not a copy, and returns its new position.
	/// </summary>
	internal int AppendRecord(SheetShape shape) {

		InnerList.Add(shape);
		return Count - 1;
	}

	/// <summary>
	/// Linear search by name; returns the first match, or null when none matches.
	/// </summary>
	internal SheetShape this[string extendName] {
		get {
			for (int i = 0; i < Count; i++) {

				SheetShape rg = (SheetShape)InnerList[i];
				if (rg.Name() == extendName)
					return rg;
			}
			return null;
		}
	}

	/// <summary>
	/// Looks after parentIndex for the same object, or for a child of that parent with an equal
	/// layout; otherwise it appends a copy tied to parentIndex. The shape's auto-size flag is set
	/// to true for the comparison, and its earlier value is put back after a new entry is appended.
	/// </summary>
	internal int FindOrInsertCell(SheetShape shape, int parentIndex) {
		bool autoSized = shape.IsAutoSized();
		shape.IsAutoSized(true);
		for (int i = parentIndex + 1; i < Count; i++) {
			SheetShape item = (SheetShape)InnerList[i];
			if (ReferenceEquals(shape, item))
				return i;
			if (parentIndex != item.ShapeIndex())
				continue;
			if (shape.LayoutEquals(item))
				return i;
		}
		SheetShape br = new SheetShape(workbook);
		br.CopyFrom(shape);
		br.ShapeIndex = parentIndex;
		InnerList.Add(br);
		shape.IsAutoSized(autoSized);
		return Count - 1;
	}

	/// <summary>
	/// Scans from the end down to position 16, so the 16 seeded entries at 0 to 15 are never
	/// matched; returns -1 when nothing matches.
	/// </summary>
	internal int FindLastMatch(SheetShape shape) {
		int num = InnerList.Count - 1;
		while (num >= 16) {
			if (shape.LayoutEquals((SheetShape)InnerList[num]))
				return num;
			num--;
		}
		return -1;
	}

	public int MergeCell(SheetShape shape) {
		// Shapes without a usable parent index are handled here; those with a parent index are
		// handled below.
		if (shape.ShapeIndex() <= 0 || shape.ShapeIndex() == 4095) {
			if (shape.Name() == null || shape.Name() == "") {
				// Position 15 is the seeded entry built at a == 10 in BuildHeaderRow (5 + 10), so
				// an unnamed shape with that layout reuses it.
				if (shape.LayoutEquals((SheetShape)InnerList[15]))
					return 15;
				for (int t = InnerList.Count - 1; t >= 16; t--) {
					SheetShape item = (SheetShape)InnerList[t];
					if (item.ShapeIndex() == 0 && shape.LayoutEquals(item))
						return t;
				}
				SheetShape copy = new SheetShape(workbook);
				copy.CopyFrom(shape);
				InnerList.Add(copy);
				return InnerList.Count - 1;
			}
			// A named shape is matched by reference or by name; a same-named different object
			// takes over that slot.
			bool found = false;
			int index = 0;
			for (; index < InnerList.Count; index++) {
				SheetShape item = (SheetShape)InnerList[index];
				if (item == null)
					continue;
				if (ReferenceEquals(item, shape) || item.Name() == shape.Name()) {
					if (!ReferenceEquals(item, shape))
						InnerList[index] = shape;
					found = true;
					break;
				}
			}
			// A new name is appended as itself with auto-size off, followed by an auto-sized copy
			// with zero presence flags that points to it; the copy's position is returned.
			if (!found) {
				shape.IsAutoSized(false);
				InnerList.Add(shape);
				SheetShape cellFormat = new SheetShape(workbook);
				cellFormat.CopyFrom(shape);
				cellFormat.IsAutoSized(true);
				cellFormat.PresenceFlags(0);
				cellFormat.ShapeIndex = InnerList.Count - 1;
				InnerList.Add(cellFormat);
				return InnerList.Count - 1;
			}
			int styleIndex = index;
			// The shape is marked auto-sized only while children are compared under its own
			// presence-flag mask, and it is reset on both return paths.
			shape.IsAutoSized(true);
			byte flags = shape.PresenceFlags();
			for (int i = styleIndex + 1; i < InnerList.Count; i++) {
				SheetShape item = (SheetShape)InnerList[i];
				if (item != null && item.ShapeIndex() == styleIndex && item.MatchesMask(shape, flags)) {
					shape.IsAutoSized(false);
					return i;
				}
			}
			SheetShape child = new SheetShape(workbook);
			child.CopyFrom(shape);
			child.IsAutoSized(true);
			child.PresenceFlags(0);
			child.ShapeIndex = styleIndex;
			InnerList.Add(child);
			shape.IsAutoSized(false);
			shape.PresenceFlags(flags);
			return InnerList.Count - 1;
		}
		// A shape whose Drawing is this workbook already has a parent index that is valid in this
		// list.
		if (ReferenceEquals(shape.Drawing(), workbook)) {
			for (int i = shape.ShapeIndex() + 1; i < InnerList.Count; i++) {
				SheetShape item = (SheetShape)InnerList[i];
				if (ReferenceEquals(shape, item))
					return i;
				if (shape.ShapeIndex() == item.ShapeIndex() && shape.LayoutEquals(item))
					return i;
			}
			SheetShape copy = new SheetShape(workbook);
			copy.CopyFrom(shape);
			InnerList.Add(copy);
			return InnerList.Count - 1;
		}
		// A shape from another workbook has its parent looked up in that workbook, then matched
		// here by the parent's name.
		SheetShape parent = shape.Drawing.rff()[shape.ShapeIndex];
		bool flag = false;
		int num = 0;
		for (; num < InnerList.Count; num++) {
			SheetShape item = (SheetShape)InnerList[num];
			if (item != null && item.Name() == parent.Name()) {
				flag = true;
				break;
			}
		}
		if (flag) {
			int styleIndex = num;
			for (int i = num + 1; i < InnerList.Count; i++) {
				SheetShape item = (SheetShape)InnerList[i];
				if (ReferenceEquals(shape, item))
					return i;
				if (styleIndex == item.ShapeIndex() && shape.LayoutEquals(item))
					return i;
			}
			SheetShape cellFormat = new SheetShape(workbook);
			cellFormat.CopyFrom(shape);
			cellFormat.ShapeIndex = styleIndex;
			InnerList.Add(cellFormat);
			return InnerList.Count - 1;
		}
		// With no local parent, a copy of the parent is appended first, then the shape's copy
		// pointing to it; with 21 entries, the parent lands at 21 and the returned child at 22.
		SheetShape style = new SheetShape(workbook);
		style.CopyFrom(parent);
		style.RawName(parent.Name());
		style.IsAutoSized(false);
		InnerList.Add(style);
		SheetShape result = new SheetShape(workbook);
		result.CopyFrom(shape);
		result.IsAutoSized(true);
		result.ShapeIndex = InnerList.Count - 1;
		InnerList.Add(result);
		return InnerList.Count - 1;
	}
	/// <summary>
	/// Like AppendRecord, but clears the auto-size flag first.
	/// </summary>
	internal int AppendCell(SheetShape shape) {
		shape.IsAutoSized(false);
		InnerList.Add(shape);
		return Count - 1;
	}
	/// <summary>
	/// Replaces a same-named entry with the given object, or appends it; returns the position
	/// either way.
	/// </summary>
	internal int ReserveSlot(SheetShape shape) {
		shape.IsAutoSized(false);
		for (int i = 0; i < InnerList.Count; i++) {
			SheetShape item = (SheetShape)InnerList[i];
			if (item != null && (item.Name() == shape.Name())) {
				if (ReferenceEquals(shape, item))
					return i;

				InnerList[i] = shape;
				return i;
			}
		}

		InnerList.Add(shape);
		return Count - 1;
	}
	/// <summary>
	/// Unlike ReserveSlot, a same-named entry is kept as it is and its position returned.
	/// </summary>
	internal int RegisterCell(SheetShape shape) {
		shape.IsAutoSized(false);
		for (int i = 0; i < InnerList.Count; i++) {
			SheetShape item = (SheetShape)InnerList[i];
			if (item != null && (ReferenceEquals(shape, item) || item.Name() == shape.Name()))
				return i;
		}
		InnerList.Add(shape);
		return Count - 1;
	}
	/// <summary>
	/// Same steps as ReserveSlot.
	/// </summary>
	internal int CommitCell(SheetShape shape) {
		shape.IsAutoSized(false);
		for (int i = 0; i < InnerList.Count; i++) {
			SheetShape item = (SheetShape)InnerList[i];
			if (item != null && (item.Name() == shape.Name())) {
				if (ReferenceEquals(shape, item))
					return i;

				InnerList[i] = shape;
				return i;
			}
		}

		InnerList.Add(shape);
		return Count - 1;
	}
	/// <summary>
	/// Appends copies bound to this collection's workbook, keeping each source entry's name.
	/// </summary>
	internal void CopyFrom(CellRecordCollection source) {
		for (int i = 0; i < source.Count; i++) {
			SheetShape copy = new SheetShape(workbook);
			SheetShape v = (SheetShape)source.InnerList[i];
			copy.CopyFrom(v);
			copy.RawName(v.Name());
			InnerList.Add(copy);
		}
	}
	/// <summary>
	/// Adds the built-in fonts.
	/// </summary>
	internal void InitializeRows() {
		// Adds five fonts with indices 0 to 4; setting i to 5 at i == 4 ends the loop after that
		// pass.
		for (int i = 0; i < 5; i++) {
			FontInfo2 u = new FontInfo2(workbook.Sheets(), null, false);
			u.Index(i);
			if (i == 4)
				i = 5;
			workbook.fge().Add(u);
		}
	}
	/// <summary>
	/// Adds the built-in fonts and formats.
	/// </summary>
	internal void BuildHeaderRow() {
		int key = 3;
		for (int i = 0; i < 5; i++) {
			FontInfo2 u = new FontInfo2(workbook.Sheets(), null, false);
			u.Index(i);
			if (i == 4)
				i = 5;
			workbook.fge().Add(u);
		}
		// Position 0 is the only named entry before the loop below, with font 0 and presence flags
		// 252.
		SheetShape r = new SheetShape(workbook);
		r.IsAutoSized(false);
		r.RawName(RecordTableEnumerator.b("", key));
		r.ChildShapes.FontIndex = 0;
		r.Level(0);
		r.PresenceFlags(252);
		InnerList.Add(r);
		// Positions 1 and 2 use font 1, and positions 3 and 4 use font 2.
		for (int a = 0; a < 2; a++) {
			r = new SheetShape(workbook);
			r.IsAutoSized(false);
			r.ChildShapes.FontIndex = 1;
			r.Level(0);
			r.PresenceFlags(8);
			InnerList.Add(r);
		}
		for (int a = 0; a < 2; a++) {
			r = new SheetShape(workbook);
			r.IsAutoSized(false);
			r.ChildShapes.FontIndex = 2;
			r.Level(0);
			r.PresenceFlags(8);
			InnerList.Add(r);
		}
		// Fills positions 5 to 20; a == 10 gives position 15, the only auto-sized entry, and a ==
		// 11 to 15 give the named entries at 16 to 20.
		for (int a = 0; a < 16; a++) {
			r = new SheetShape(workbook);
			r.ChildShapes.FontIndex = 0;
			r.IsAutoSized(a == 10);
			switch (a) {
			case 10:
				r.PresenceFlags(0);
				break;
			case 11:
				r.Level(9);
				r.RawName(RecordTableEnumerator.b("", key));
				r.PresenceFlags(4);
				break;
			case 12:
				r.Level(44);
				r.RawName(RecordTableEnumerator.b("", key));
				r.PresenceFlags(4);
				break;
			case 13:
				r.Level(42);
				r.RawName(RecordTableEnumerator.b("", key));
				r.PresenceFlags(4);
				break;
			case 14:
				r.Level(43);
				r.RawName(RecordTableEnumerator.b("", key));
				r.PresenceFlags(4);
				break;
			case 15:
				r.Level(41);
				r.RawName(RecordTableEnumerator.b("", key));
				r.PresenceFlags(4);
				break;
			default:
				r.PresenceFlags(8);
				break;
			}
			InnerList.Add(r);
		}
		// Every entry with a non-empty raw name (positions 0 and 16 to 20) is passed to
		// workbook.rea().vfq.
		for (int i = 0; i < InnerList.Count; i++) {
			SheetShape item = (SheetShape)InnerList[i];
			if (item.RawName() == null || item.RawName() == "")
				continue;
			workbook.rea().vfq(item);
		}
	}
}
