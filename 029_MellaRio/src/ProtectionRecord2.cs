/*
 * Builds an 18-byte tag-434 payload and fills its index and count fields from a NodeCollection.
 */
using System;

internal class ProtectionRecord2 : PacketBase {
    internal ProtectionRecord2() {
        Tag(434);
        Size(18);
        data = new byte[18];
        data[0] = 4;
        for (int i = 10; i < 14; i++) {
            data[i] = 255;
        }
    }

    internal bool TryWriteCount(NodeCollection validations) {
        int count = 0;
        for (int i = 0; i < validations.Count; i++) {
            RangeValue item = validations[i];
            // Modified items are skipped, and each other item counts once if any of its rectangles
            // is a CellRange7.
            if (item.IsModified()) {
                continue;
            }
            for (int j = 0; j < item.Rectangles().Count; j++) {
                object range = item.Rectangles()[j];
                if (range is CellRange7) {
                    count++;
                    break;
                }
            }
        }
        // SelectedIndex overwrites the 0xFF bytes even when the method then returns false, leaving
        // bytes 14–17 zero.
        Array.Copy(BitConverter.GetBytes(validations.SelectedIndex()), 0, data, 10, 4);
        if (count == 0) {
            return false;
        }
        Array.Copy(BitConverter.GetBytes(count), 0, data, 14, 4);
        return true;
    }
}
