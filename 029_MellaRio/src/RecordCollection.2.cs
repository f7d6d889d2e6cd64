/*
 * Keeps an ordered list of ColorStop3 entries, filled by copying another collection, by building
 * an entry from a Cell5 and an int, or by appending an existing entry.
 */
using System;
using System.Collections;

internal class RecordCollection : CollectionBase {
    internal RecordCollection() {}
    /// <summary>
    /// Appends one new ColorStop3 per source entry, each filled from its source entry by ikk;
    /// entries already held are kept.
    /// </summary>
    internal void CopyFrom(RecordCollection A_0) {
        for (int n = 0; n < A_0.Count; n++) {
            ColorStop3 onn = new ColorStop3();
            onn.ikk(A_0[n]);
            InnerList.Add(onn);
        }
    }
    public ColorStop3 this[int A_0] {
        get {
            // A negative index passes this check and reaches InnerList, which throws
            // ArgumentOutOfRangeException instead.
            if (A_0 >= InnerList.Count) {
                throw new System.ArgumentException("index:" + A_0);
            }
            return (ColorStop3) InnerList[A_0];
        }
    }
    public int AddEntry(Cell5 A_0, int A_1) {
        InnerList.Add(new ColorStop3(A_0, A_1));
        // Returns the new entry's index, for example 0 after the first add.
        return this.Count - 1;
    }

    public int AddItem(ColorStop3 A_0) {
        InnerList.Add(A_0);
        return this.Count - 1;
    }
}
