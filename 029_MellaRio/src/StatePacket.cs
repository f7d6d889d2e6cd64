/// <summary>
/// Builds a 20-byte record with four 4-byte integers at offsets 0, 4, 8 and 12 and flag bytes at 16
/// to 18. The constructor fills in default values, and WriteState overwrites them from a
/// BinaryPart. SetStatusReady and SetMode then adjust byte 16. SetMode can also clear bit 16 of
/// byte 18, so calling it after WriteState can undo the locked flag.
/// </summary>
internal class StatePacket : PacketBase {
    internal StatePacket(Session session) {
        Tag(4117);
        kind = session;
        Size(20);
        data = new byte[20];
        data[16] = 3;
        data[17] = 1;
        data[18] = 31;
        data[0] = 103;
        data[1] = 13;
        data[4] = 251;
        data[5] = 5;
        data[8] = 24;
        data[9] = 2;
        data[12] = 94;
        data[13] = 2;
    }
    internal void SetStatusReady() {
        data[16] = 7;
    }
    /// <summary>
    /// Bottom and right use the raw value when it is nonzero, else 532 or 323 for a fixed part,
    /// else 0. A part that is not auto-sized resets byte 18 to 2 before adding bits 4 and 8. An
    /// auto-sized part keeps the earlier byte, which is 31 from the constructor.
    /// </summary>
    internal void WriteState(BinaryPart part) {
        System.Array.Copy(System.BitConverter.GetBytes(part.GetLeft()), 0, data, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes(part.GetTop()), 0, data, 4, 4);
        int value = 0;
        if (part.GetBottomRaw() != 0) {
            value = part.GetBottomRaw();
        } else if (part.GetIsFixedCore()) {
            value = 532;
        }
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, data, 8, 4);
        value = 0;
        if (part.GetRightRaw() != 0) {
            value = part.GetRightRaw();
        } else if (part.GetIsFixedCore()) {
            value = 323;
        }
        System.Array.Copy(System.BitConverter.GetBytes(value), 0, data, 12, 4);
        if (!part.GetIsAutoSized()) {
            data[18] = 2;
            data[16] = 7;
            if (part.GetIsHorizontalAuto()) {
                data[18] |= 4;
            }
            if (part.GetIsVerticalAuto()) {
                data[18] |= 8;
            }
        }
        if (part.IsLocked) {
            data[18] |= 16;
        }
    }
    /// <summary>
    /// Mask 239 clears bit 16 of byte 18 for modes 0 and 2, removing the lock bit WriteState may
    /// have set.
    /// </summary>
    internal void SetMode(byte mode) {
        data[16] = mode;
        if (mode == 0 || mode == 2) {
            data[18] &= 239;
        }
    }
}
internal class EmptyPacket2 : PacketBase {
    internal EmptyPacket2() {
        Tag(10);
        Size(0);
    }
}
