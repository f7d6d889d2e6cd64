/*
 * Serializes column entries into packet tag 26: a count, then one six-byte slot per entry in the
 * order EntryKeyComparer sorts them.
 */
namespace MellaRio {
    using System;
    using System.Collections;

    internal class KeyWriter : PacketBase {

        internal KeyWriter(SheetContext A_0) {
            Tag(26);
            this.context = A_0;
        }

        internal void SerializeEntries(ColumnInfoCollection A_0) {
            int count = A_0.Count;
            // For three entries the size is 2 + 6 * 3 = 20, and the last slot ends at bytes 18 and
            // 19.
            Size((short)(2 + 6 * count));
            data = new byte[Size()];
            // Only the first two bytes of the int count are copied.
            Array.Copy(BitConverter.GetBytes(count), 0, data, 0, 2);
            SortedList sorted = new SortedList(new EntryKeyComparer());
            for (int i = 0; i < count; i++) {
                ColumnInfo2 entry = A_0.zuc(i);
                // Two entries the comparer treats as equal make Add throw ArgumentException.
                sorted.Add(entry, entry);
            }

            int index = 0;
            foreach (ColumnInfo2 item in sorted.Values) {
                Array.Copy(BitConverter.GetBytes((ushort)item.gjx()), 0, data, 6 * index + 2, 2);
                Array.Copy(BitConverter.GetBytes((ushort)item.gjv()), 0, data, 6 * index + 4, 2);
                Array.Copy(BitConverter.GetBytes((ushort)item.gjw()), 0, data, 6 * index + 6, 2);
                index++;
            }
        }
    }
}
