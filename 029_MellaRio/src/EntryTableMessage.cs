/// <summary>
/// Builds a tag-26 packet payload from a RangeCollection2. The payload is a 16-bit count followed
/// by one 6-byte entry per ColumnRange, holding start, end and extent as ushorts. Entries are
/// written in the order that SortableItemComparer sorts them, not in collection order.
/// </summary>
internal class EntryTableMessage : PacketBase
{
  internal EntryTableMessage(Session A_0)
  {
    this.Tag(26);
    this.kind = A_0;
  }

  internal void WriteEntries(RangeCollection2 A_0)
  {
    System.Collections.IEnumerator enumerator = null;
    try
    {
      int count = A_0.Count;
      // The payload is 2 + 6 × count bytes, e.g. 20 bytes for three ranges.
      this.Size((short) (2 + 6 * count));
      this.data = new byte[this.Size()];
      // Only the low two bytes of the int count are copied.
      System.Array.Copy((System.Array) System.BitConverter.GetBytes(count), 0, (System.Array) this.data, 0, 2);
      System.Collections.SortedList sortedList = new System.Collections.SortedList(new SortableItemComparer());
      for (int index = 0; index < count; ++index)
      {
        ColumnRange range = A_0[index];
        // SortedList.Add throws if the comparer finds the range equal to one already added.
        sortedList.Add((object) range, (object) range);
      }
      int num = 0;
      enumerator = sortedList.Values.GetEnumerator();
      while (enumerator.MoveNext())
      {
        ColumnRange current = (ColumnRange) enumerator.Current;
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) current.GetStart()), 0, (System.Array) this.data, 6 * num + 2, 2);
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) current.GetEnd()), 0, (System.Array) this.data, 6 * num + 4, 2);
        System.Array.Copy((System.Array) System.BitConverter.GetBytes((ushort) current.GetExtent()), 0, (System.Array) this.data, 6 * num + 6, 2);
        ++num;
      }
    }
    finally
    {
      System.IDisposable disposable = enumerator as System.IDisposable;
      if (disposable != null)
        disposable.Dispose();
    }
  }
}
