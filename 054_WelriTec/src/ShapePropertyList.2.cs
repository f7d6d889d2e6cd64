/*
 * Reads and writes a keyed list of shape properties as six-byte headers (a 16-bit id with flag
 * bits, then a 32-bit value), followed by extra payloads for complex entries. Both directions emit
 * or consume those payloads in list index order after all headers.
 */
using System.IO;

internal class ShapePropertyList : WelriTec.Fields.Shape.SortedIntegerList {
	internal void AddItem(IKeyedEntry A_0) {
		Add(A_0.iya(), A_0);
	}

	internal void AddNumericItem(int A_0, int A_1) {
		AddItem(new NumericEntry(A_0, A_1));
	}

	internal void AddStringItem(int A_0, string A_1) {
		AddItem(new StringEntry(A_0, A_1));
	}

	internal void ReadProperties(BinaryReader A_0, int A_1, ReadContext A_2) {
		for (int i = 0; i < A_1; i++) {
			int header = A_0.ReadUInt16();
			// The low 14 bits give the id and bit 15 marks a complex entry; bit 14 is not kept
			// when reading.
			int id = header & 16383;
			bool complex = (header & 32768) != 0;
			int value = A_0.ReadInt32();
			IKeyedEntry entry;
			if (!complex) {
				entry = new NumericEntry(id, value);
			} else {
				// Clearing the low six bits gives the id's group; these six groups share one key
				// layout in CreateComplexEntry.
				int group = id & -64;
				if (group == 448 || group == 1344 || group == 1408 || group == 1472 || group == 1536 || group == 1600) {
					entry = CreateComplexEntry(id, value, A_2);
				} else {
					entry = CreateEntry(id, value, A_2);
				}
			}
			if (entry != null) {
				AddItem(entry);
			}
		}
		// Payloads sit after every header in the stream, so this pass must run only after the
		// first loop finishes.
		for (int i = 0; i < Count; i++) {
			IKeyedEntry entry = (IKeyedEntry)GetByIndex(i);
			if (entry.__nd4735e3a265e16eee03f5971()) {
				((ISerializableEntry)entry).__n5feceb66ffc86f38d952786c(A_0);
			}
		}
	}

	private static IKeyedEntry CreateComplexEntry(int A_0, int A_1, ReadContext A_2) {
		int group = A_0 & -64;
		// Shifts the id into the 448 group: id 1350 is in group 1344 and maps to key 454, which
		// yields a StringEntry.
		int key = A_0 - (group - 448);
		if (key == 454) {
			return new StringEntry(A_0, A_1);
		}
		if (key == 463) {
			return new ByteEntry(A_0, A_1);
		}
		return new FlagEntry(A_0, A_1);
	}

	private static IKeyedEntry CreateEntry(int A_0, int A_1, ReadContext A_2) {
		switch (A_0) {
			case 192:
			case 197:
			case 261:
			case 272:
			case 391:
			case 896:
			case 897:
			case 909:
			case 910:
			case 919:
			case 922:
			case 1921:
			case 1922:
			case 1923:
			case 1924:
			case 1925:
			case 1926:
			case 1927:
			case 1928:
				return new StringEntry(A_0, A_1);
			case 325:
			case 326:
			case 337:
			case 338:
			case 341:
			case 342:
			case 343:
			case 407:
			case 899:
			case 1284:
			case 1288:
				return new ByteEntry(A_0, A_1);
			case 780:
				return new TextEntry(A_0, A_1);
			case 898:
				return new RawEntry(A_0, A_1);
			case 1792:
				return new LinkEntry(A_0, A_1);
			default:
				return new FlagEntry(A_0, A_1);
		}
	}

	internal int WriteProperties(BinaryWriter A_0) {
		int start = (int)A_0.BaseStream.Position;
		for (int i = 0; i < Count; i++) {
			IKeyedEntry entry = (IKeyedEntry)GetByIndex(i);
			int header = entry.iya();
			// Bit 14 is set for the ids IsBlipProperty lists, though ReadProperties masks it away.
			if (IsBlipProperty(entry.iya())) {
				header |= 16384;
			}
			if (entry.__nd4735e3a265e16eee03f5971()) {
				header |= 32768;
			}
			A_0.Write((short)header);
			int value;
			// For complex entries, the header value comes from iyc() rather than from the entry's
			// plain value.
			if (entry.__nd4735e3a265e16eee03f5971()) {
				value = ((ISerializableEntry)entry).iyc();
			} else {
				value = entry.__n6b86b273ff34fce19d6b804e();
			}
			A_0.Write(value);
		}
		for (int i = 0; i < Count; i++) {
			IKeyedEntry entry = (IKeyedEntry)GetByIndex(i);
			if (entry.__nd4735e3a265e16eee03f5971()) {
				((ISerializableEntry)entry).__n5feceb66ffc86f38d952786c(A_0);
			}
		}
		// Returns the number of bytes written; for example, two simple entries give 2 × (2 + 4) =
		// 12.
		return (int)A_0.BaseStream.Position - start;
	}

	private static bool IsBlipProperty(int A_0) {
		switch (A_0) {
			case 260:
			case 261:
			case 390:
			case 391:
			case 453:
			case 454:
				return true;
			default:
				return false;
		}
	}

	public ShapePropertyList() {
	}
}
