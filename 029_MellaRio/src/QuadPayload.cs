/*
 * Record 161 with a 16-byte body that BinaryCodec.WriteRegion fills from offset 0.
 */
using System.Windows;

internal class QuadPayload : BiffRecord {
    internal QuadPayload(RangeBounds bounds) {
        recordId = 161;
        data = new byte[16];
        BinaryCodec.WriteRegion(bounds, data, 0);
    }
}
