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
        WelriTec.Fields.Shape.EsRecordType recordType = header.RecordType;
        if (recordType == WelriTec.Fields.Shape.EsRecordType.Bse) {
            return new BlipStoreEntry();
        }
        switch (recordType) {
        case WelriTec.Fields.Shape.EsRecordType.BlipEmf:
        case WelriTec.Fields.Shape.EsRecordType.BlipPict:
        case WelriTec.Fields.Shape.EsRecordType.BlipWmf:
            return new MetafileBlip();
        case WelriTec.Fields.Shape.EsRecordType.BlipJpeg:
        case WelriTec.Fields.Shape.EsRecordType.BlipPng:
        case WelriTec.Fields.Shape.EsRecordType.BlipDib:
            return new BitmapBlip();
        }
        if (recordType == WelriTec.Fields.Shape.EsRecordType.BlipJpeg2) {
            return new BitmapBlip();
        }
        return null;
    }

    public ShapeRecordReader() {
    }
}
