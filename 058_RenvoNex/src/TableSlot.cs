/*
 * Points at one entry of a Book's hvx array by index, giving access to that entry's string hxk and
 * managing its reference count hxi. A count of int.MaxValue is never changed. When Release brings
 * the count to zero, it hands the slot to the table's hwi. Release always sets index to -1, but
 * only on this copy of the struct.
 */
using System;

internal struct TableSlot {
	internal Book table;

	internal int index;

	internal TableSlot(Book A_0, int A_1) {
		this.table = A_0;
		this.index = A_1;
	}

	internal PropertyValue ToKey() {
		return new PropertyValue(3, this.index);
	}

	internal int GetIndex() {
		return this.index;
	}

	internal int GetLength() {
		return this.table.hvx[this.index].hxk.Length;
	}

	internal string GetText() {
		return this.table.hvx[this.index].hxk;
	}

	internal void CopyTextTo(int A_0, char[] A_1, int A_2, int A_3) {
		this.table.hvx[this.index].hxk.CopyTo(A_0, A_1, A_2, A_3);
	}

	internal void AddRef() {
		if (this.table.hvx[this.index].hxi == int.MaxValue) {
			return;
		}
		this.table.hvx[this.index].hxi += 1;
	}

	internal void Release() {
		if (this.table.hvx[this.index].hxi != int.MaxValue) {
			int count = --this.table.hvx[this.index].hxi;
			if (count == 0) {
				this.table.hwi(this);
			}
		}
		this.index = -1;
	}
}
