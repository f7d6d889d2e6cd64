/// <summary>
/// Lays out outgoing binary packets as byte arrays stored in the inherited data buffer.
/// ObjectPacket writes a 16-byte header holding the id, then either the payload alone or a flags
/// field and payload length before it. Each ClientSession Send method creates one record object,
/// fills it from its arguments and passes it to AddRecord. AddRecord wraps the record's tag, size
/// and payload behind an 8-byte header. Every wrap allocates a new buffer, so a session keeps only
/// the most recent record. SendHeartbeat and SendFlush skip the record step and assign a fixed
/// 12-byte buffer directly.
/// </summary>
internal class ObjectPacket : PacketBase {
    internal ObjectPacket() {
        Tag(2212);
    }
    /// <summary>
    /// Total size is 24 plus the payload length, so a 10-byte payload gives a 34-byte buffer with
    /// the payload at offsets 24 to 33. The id is cast to short, keeping only its low 16 bits.
    /// Bytes 2 to 11 stay zero.
    /// </summary>
    internal void BuildDataPacket(int id, uint flags, byte[] payload) {
        Size((short)(24 + payload.Length));
        data = new byte[Size()];
        data[0] = 164;
        data[1] = 8;
        System.Array.Copy(System.BitConverter.GetBytes((short)id), 0, data, 12, 2);
        data[14] = 129;
        data[15] = 1;
        System.Array.Copy(System.BitConverter.GetBytes(flags), 0, data, 16, 4);
        System.Array.Copy(System.BitConverter.GetBytes(payload.Length), 0, data, 20, 4);
        System.Array.Copy(payload, 0, data, 24, payload.Length);
    }
    /// <summary>
    /// Uses the same 16-byte header as BuildDataPacket but has no flags or length fields, so the
    /// payload starts at offset 16 and the size is 16 plus its length.
    /// </summary>
    internal void BuildShortPacket(int id, byte[] payload) {
        Size((short)(16 + payload.Length));
        data = new byte[Size()];
        data[0] = 164;
        data[1] = 8;
        System.Array.Copy(System.BitConverter.GetBytes((short)id), 0, data, 12, 2);
        data[14] = 129;
        data[15] = 1;
        System.Array.Copy(payload, 0, data, 16, payload.Length);
    }
}
internal class ClientSession : PacketBase {
    internal ClientSession() {
        Tag(2129);
    }
    internal void SendRoutedMessage(FontInfo2 font, Session session) {
        StringRecordSerializer record = new StringRecordSerializer();
        record.BuildRecord(font, session);
        AddRecord(record);
    }
    internal void SendSessionRequest(LayoutCursor cursor) {
        DimensionsRecord2 record = new DimensionsRecord2();
        record.WriteBounds(cursor);
        AddRecord(record);
    }
    internal void SendChannelCommand(ChartElementFormat format, ChartLabel label, Session session) {
        ChannelPacket packet = new ChannelPacket(session);
        packet.SetNaming(format, label);
        AddRecord(packet);
    }
    /// <summary>
    /// Bytes 6 and 7, where AddRecord puts the record size, are zero here, so this buffer carries
    /// no record body.
    /// </summary>
    internal void SendHeartbeat() {
        Size(12);
        data = new byte[]{81, 8, 0, 0, 51, 16, 0, 0, 0, 0, 0, 0};
    }
    internal void SendCommand(ChartLabel label) {
        ShapeAnchorRecord record = new ShapeAnchorRecord(false);
        record.WriteExtent(label);
        AddRecord(record);
    }
    /// <summary>
    /// A non-null font replaces the index argument with its own index. An index of -1 from either
    /// source means nothing to send: the method returns false and leaves data unchanged. For
    /// example, a null font with index 5 wraps a UInt16Packet for 5 and returns true.
    /// </summary>
    internal bool TrySendRoute(FontInfo2 font, int index) {
        if (font != null) {
            index = font.Index();
        }
        if (index == -1) {
            return false;
        }
        UInt16Packet packet = new UInt16Packet(index);
        AddRecord(packet);
        return true;
    }
    internal void SendRaw(byte[] bytes) {
        CellValueRecord2 record = new CellValueRecord2();
        record.WriteBytes(bytes);
        AddRecord(record);
    }
    internal void SendText(Session session, string text) {
        UnicodeStringRecord record = new UnicodeStringRecord(session, text);
        AddRecord(record);
    }
    /// <summary>
    /// The enabled flag only chooses the option value, 3 or 2, given to the packet before
    /// ApplyOption runs.
    /// </summary>
    internal void SendStatus(bool enabled, ViewNode node) {
        OptionPacket packet;
        if (enabled) {
            packet = new OptionPacket(3);
        } else {
            packet = new OptionPacket(2);
        }
        packet.ApplyOption(node);
        AddRecord(packet);
    }
    internal void SendQuery(ElementRecord element, Session session, ColorPalette2 palette) {
        PixelColorPacket packet = new PixelColorPacket(session, palette);
        packet.WritePixels(element, false);
        AddRecord(packet);
    }
    internal void SendSubscribe(ShapeColorFormat format, Session session, ColorPalette2 palette) {
        ColorFormatRecord record = new ColorFormatRecord(session, palette);
        record.Source = format;
        AddRecord(record);
    }
    /// <summary>
    /// Returns without building anything when the format is null, unresolved, or its color mode is
    /// 0. Unlike the other Send methods, it also writes the wrapped record to the writer straight
    /// away.
    /// </summary>
    internal void SendNotify(ShapeColorFormat format, ColorPalette2 palette, BinaryStreamWriter writer) {
        if (format == null) {
            return;
        }
        if (!format.IsResolved()) {
            return;
        }
        if (format.ColorInfo().GetMode() == 0) {
            return;
        }
        NotifyPacket packet = new NotifyPacket();
        packet.SetInfo(format.ColorInfo());
        AddRecord(packet);
        WriteTo(writer);
    }
    internal void SendKeepAlive() {
        StatusPacket3 packet = new StatusPacket3();
        packet.SetFlags(12, 0, 0);
        AddRecord(packet);
    }
    /// <summary>
    /// Same 12-byte layout as SendHeartbeat; the two differ only in the byte at offset 4.
    /// </summary>
    internal void SendFlush() {
        Size(12);
        data = new byte[]{81, 8, 0, 0, 52, 16, 0, 0, 0, 0, 0, 0};
    }

    /// <summary>
    /// The buffer is 8 bytes longer than the record, so a 20-byte record gives 28 bytes with the
    /// payload at offset 8. A record shorter than 4 bytes still gets a 12-byte buffer, and any
    /// bytes after its payload stay zero. The tag goes at offset 4 and the size at offset 6, each
    /// taken as the first two bytes of its BitConverter encoding.
    /// </summary>
    private void AddRecord(PacketBase record) {
        if (record.Size() < 4) {
            Size(12);
        } else {
            Size((short)(8 + record.Size()));
        }
        data = new byte[Size()];
        data[0] = 81;
        data[1] = 8;
        System.Array.Copy(System.BitConverter.GetBytes(record.Tag()), 0, data, 4, 2);
        System.Array.Copy(System.BitConverter.GetBytes(record.Size()), 0, data, 6, 2);
        System.Array.Copy(record.Payload(), 0, data, 8, record.Size());
    }
}
