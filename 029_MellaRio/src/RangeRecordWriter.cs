/*
 * Serializes a RecordTable's ranges into packet 2169: a 26-byte header followed by eight bytes per
 * range. WriteRecord fills the header and writes each range through WriteRangeBytes while tracking
 * the overall bounding box. It then stores that box twice in the header.
 */
using System;

internal partial class RangeRecordWriter : PacketBase {
    internal RangeRecordWriter() {
        Tag(2169);
    }

    internal void WriteRecord(RecordTable A_0, int A_1, int A_2) {
        int count = A_0.RangeCount;
        this.Size((short)(26 + count * 8));
        this.data = new byte[this.Size()];
        // Bytes 0–1 repeat the tag 2169 (0x0879) in low-byte-first order, and byte 2 is set to 1.
        this.data[0] = 121;
        this.data[1] = 8;
        this.data[2] = 1;
        int offset = 12;
        Array.Copy(BitConverter.GetBytes((short)A_1), 0, this.data, offset, 2);
        offset += 2;
        // Bit 0 is OptionFlag and A_2 sits above it. For example, true with A_2 = 3 gives 1 | 6 =
        // 7.
        int flags = (A_0.OptionFlag ? 1 : 0) | A_2 << 1;
        Array.Copy(BitConverter.GetBytes((short)flags), 0, this.data, offset, 2);
        // Jumps past bytes 16–23, which are filled at the end with a copy of the box, to reach the
        // count at offset 24.
        offset += 10;
        Array.Copy(BitConverter.GetBytes((ushort)count), 0, this.data, offset, 2);
        offset += 2;
        // The seeds let the first range set every bound. With no ranges, the header gets 65535, 0,
        // 255 and 0.
        int minX = 65535;
        int minY = 255;
        int maxX = 0;
        int maxY = 0;
        byte[] array = this.data;
        for (int i = 0; i < count; i++) {
            RangeBounds bounds = (RangeBounds)A_0.Ranges[i];
            if (bounds.FirstX < minX) {
                minX = bounds.FirstX;
            }
            if (bounds.FirstY < minY) {
                minY = bounds.FirstY;
            }
            if (bounds.LastX > maxX) {
                maxX = bounds.LastX;
            }
            if (bounds.LastY > maxY) {
                maxY = bounds.LastY;
            }
            offset += WriteRangeBytes(array, offset, bounds);
        }
        // For example, ranges X 2..5, Y 1..3 and X 0..4, Y 2..7 give minX 0, maxX 5, minY 1, maxY
        // 7.
        Array.Copy(BitConverter.GetBytes((ushort)minX), 0, this.data, 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)maxX), 0, this.data, 6, 2);
        Array.Copy(BitConverter.GetBytes((ushort)minY), 0, this.data, 8, 2);
        Array.Copy(BitConverter.GetBytes((ushort)maxY), 0, this.data, 10, 2);
        Array.Copy(this.data, 4, this.data, 16, 8);
    }

    /// <summary>
    /// Writes one range as four 16-bit values in FirstX, LastX, FirstY, LastY order. It returns the
    /// 8 bytes used so the caller can advance its offset.
    /// </summary>
    internal static int WriteRangeBytes(byte[] A_0, int A_1, RangeBounds A_2) {
        Array.Copy(BitConverter.GetBytes((ushort)A_2.FirstX), 0, A_0, A_1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)A_2.LastX), 0, A_0, A_1 + 2, 2);
        Array.Copy(BitConverter.GetBytes((ushort)A_2.FirstY), 0, A_0, A_1 + 4, 2);
        Array.Copy(BitConverter.GetBytes((ushort)A_2.LastY), 0, A_0, A_1 + 6, 2);
        return 8;
    }
}
