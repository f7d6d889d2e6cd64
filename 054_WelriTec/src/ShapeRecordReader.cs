/// <summary>
/// Reads one Escher record from a binary stream. It reads the header first and caps the declared
/// length to the bytes left. It then creates an object that matches the record type and lets that
/// object read its own body. Only blip store entries and blip records have types here.
/// </summary>
internal class ShapeRecordReader {
    internal static EscherRecordBase ReadRecord(System.IO.BinaryReader reader, RenderOptions options) {
        EscherRecordHeader header = new EscherRecordHeader(reader);
        System.IO.Stream stream = reader.BaseStream;
        // A negative length, or one running past the end, is cut to what remains. For example,
        // with 10 bytes left and a length of 50, the length becomes 10.
        if (header.RecordLength() < 0 || stream.Position + header.RecordLength() > stream.Length) {
            header.RecordLength((int)(stream.Length - stream.Position));
        }
        EscherRecordBase record = CreateRecord(header, options);
        record.ReadRecord(header, reader);
        return record;
    }

    private static EscherRecordBase CreateRecord(EscherRecordHeader header, RenderOptions options) {
        // BSE records get a store entry. Metafile blips and bitmap blips, including CMYK JPEG, get
        // their own types, and any other type yields null.
        ControlCode2 recordType = header.RecordType();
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
