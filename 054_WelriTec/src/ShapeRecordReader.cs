internal class ShapeRecordReader {
    internal static EscherRecordBase ReadRecord(System.IO.BinaryReader reader, RenderOptions options) {
        RecordHeader2 header = new RecordHeader2(reader);
        System.IO.Stream stream = reader.BaseStream;
        if (header.Length < 0 || stream.Position + header.Length > stream.Length) {
            header.Length = (int)(stream.Length - stream.Position);
        }
        EscherRecordBase record = CreateRecord(header, options);
        record.gzu(header, reader, options);
        return record;
    }

    private static EscherRecordBase CreateRecord(RecordHeader2 header, RenderOptions options) {
        ControlCode2 recordType = header.RecordType;
        if (recordType == ControlCode2.Bse) {
            return new BlipStoreEntry();
        }
        switch (recordType) {
        case ControlCode2.BlipEmf:
        case ControlCode2.BlipPict:
        case ControlCode2.BlipWmf:
            return new MetafileBlip();
        case ControlCode2.BlipJpeg:
        case ControlCode2.BlipPng:
        case ControlCode2.BlipDib:
            return new BitmapBlip();
        }
        if (recordType == ControlCode2.BlipJpegCmyk) {
            return new BitmapBlip();
        }
        return null;
    }

    public ShapeRecordReader() {
    }
}
