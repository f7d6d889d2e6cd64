using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

#if WELRITEC_WELRITEC7_SHAPEEXPORTER_ODT // ShapeExporter: the ODT writer's picture-property writer (draw:image attributes through the writer's XML writer, images stored through its context); named by no built file; out with the ODT writer group
internal class ShapeExporter {
    private readonly BookmarkWriter writer;
    private readonly WelriTec.Fields.Shape.ShapeBase shape;
    private readonly ExportContext context;
    private byte[] imageData;
    private string label;
    private string title;
    private string name;
    private string cropTop;
    private string cropBottom;
    private string cropLeft;
    private string cropRight;
    private string transparentColor;
    private string contrast;
    private string brightness;
    private string gamma;
    private string modifiedColor;
    private string pictureActive;
    private string biLevel;
    private string grayscale;
    private string blackLevel;
    private string pictureFlags;
    private string recolor;

    internal ShapeExporter(WelriTec.Fields.Shape.ShapeBase shape, BookmarkWriter writer, ExportContext context) {
        this.writer = writer;
        this.shape = shape;
        this.context = context;
    }

    internal void ApplyProperty(int propertyId, object value) {
        switch (propertyId) {
        case 4102:
            imageData = (byte[])value;
            break;
        case 4103:
            title = (string)value;
            break;
        case 4104:
            name = (string)value;
            break;
        case 256:
            cropTop = PropertyFormatter.FormatNullableInt(value);
            break;
        case 257:
            cropBottom = PropertyFormatter.FormatNullableInt(value);
            break;
        case 258:
            cropLeft = PropertyFormatter.FormatNullableInt(value);
            break;
        case 259:
            cropRight = PropertyFormatter.FormatNullableInt(value);
            break;
        case 266:
            gamma = PropertyFormatter.FormatNullableInt(value);
            break;
        case 263:
            transparentColor = ColorFormatter.ToHexString((System.Drawing.Color)value);
            break;
        case 264:
            contrast = PropertyFormatter.FormatNullableInt(value);
            break;
        case 265:
            brightness = PropertyFormatter.FormatNullableInt(value);
            break;
        case 268: {
            var c = System.Drawing.Color.FromArgb((int)value);
            modifiedColor = ColorFormatter.ToHexString(System.Drawing.Color.FromArgb(239, c.B, c.G, c.R));
            break;
        }
        case 282: {
            var b = System.Drawing.Color.FromArgb((int)value);
            recolor = ColorFormatter.ToHexString(System.Drawing.Color.FromArgb(b.A, b.B, b.G, b.R));
            break;
        }
        case 313:
            pictureActive = PropertyFormatter.FormatNullableBool(value);
            break;
        case 316:
            biLevel = PropertyFormatter.FormatNullableBool(value);
            break;
        case 317:
            grayscale = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 318:
            blackLevel = PropertyFormatter.FormatChangedBool(value, false);
            break;
        case 319:
            pictureFlags = PropertyFormatter.FormatNullableBool(value);
            break;
        }
    }

    internal void WriteToBookmark() {
        if (imageData == null && name == null && modifiedColor == null) {
            return;
        }
        string elementName = "";
        writer.WriteStartElement(elementName);
        if ((context as ContextProvider).GetImageStorage() != null &&
            ((shape as global::ShapeObject).ShapeType == WelriTec.Fields.Shape.ShapeType.Image ||
             (shape as global::ShapeObject).HasImage)) {
            writer.WriteAttribute(context.GetSourceAttributeName(), (context as ContextProvider).StoreImage(ImageData, shape as global::ShapeObject));
        }
        else {
            if (imageData != null && name != label) {
                writer.WriteAttribute(context.GetNameAttributeName(), name);
            }
            if (imageData == null && name == label) {
                writer.WriteAttribute(context.GetSourceAttributeName(), "");
            }
            else {
                writer.WriteAttribute(context.GetSourceAttributeName(), label);
            }
        }
        writer.WriteTextAttribute(elementName, title);
        writer.WriteAttribute(elementName, cropTop);
        writer.WriteAttribute(elementName, cropBottom);
        writer.WriteAttribute(elementName, cropLeft);
        writer.WriteAttribute(elementName, cropRight);
        writer.WriteAttribute(elementName, transparentColor);
        writer.WriteAttribute(elementName, contrast);
        writer.WriteAttribute(elementName, brightness);
        writer.WriteAttribute(elementName, gamma);
        writer.WriteAttribute(elementName, grayscale);
        writer.WriteAttribute(elementName, blackLevel);
        writer.WriteAttribute(elementName, modifiedColor);
        writer.WriteAttribute(elementName, recolor);
        writer.WriteEndElement();
    }

    internal byte[] ImageData {
        get {
            return imageData;
        }
    }

    internal string Label {
        get {
            return label;
        }
        set {
            label = value;
        }
    }

    internal string Name {
        get {
            return name;
        }
        set {
            name = value;
        }
    }
}
#endif

#if WELRITEC_WELRITEC7_COMPRESSEDSTREAM_COPY // CompressedStream: repeat of the built CompressionStream (CompressionStream.2.cs: the same (level, output) constructor and WriteBlock = WriteChunk(buffer, count, flush) over a deflater); named by no built file; its deflater DeflateStreamWriter is declared nowhere (the built copy writes through System.IO.Compression.DeflateStream)
internal class CompressedStream : System.IO.Stream {
    private readonly DeflateStreamWriter deflater;

    public CompressedStream(Spire.Compression.CompressionLevel level, System.IO.Stream output) {
        deflater = new DeflateStreamWriter(output, true, level, false);
    }

    public void WriteBlock(byte[] buffer, int count, bool flush) {
        deflater.WriteData(buffer, 0, count, flush);
    }

    public override bool CanRead => false;

    public override bool CanSeek => false;

    public override bool CanWrite => true;

    public override void Flush() {
    }

    public override long Length => throw new System.NotSupportedException();

    public override long Position {
        get => throw new System.NotSupportedException();
        set => throw new System.NotSupportedException();
    }

    public override int Read(byte[] buffer, int offset, int count) {
        throw new System.NotSupportedException();
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin) {
        throw new System.NotSupportedException();
    }

    public override void SetLength(long value) {
        throw new System.NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count) {
        deflater.WriteData(buffer, offset, count, false);
    }

    public override void Close() {
        deflater.Finish();
        base.Close();
    }
}
#endif

#if WELRITEC_WELRITEC7_DIFATTABLE_COPY // DifatTable: a rendering of BlockChain (the DIFAT: 109 header slots, then the DIFAT sector chain; ExpandTo = PrepareBlocks) with the header and the compound file under swapped names; named only by SectorTable.cs (out), the rendering of CompoundSectorTable
internal class DifatTable {
    public const int DifatHeaderCount = 109;

    private System.Collections.Generic.List<int> sectors;

    private System.Collections.Generic.List<int> difatSectors = new System.Collections.Generic.List<int>();

    public DifatTable() {
        sectors = new System.Collections.Generic.List<int>();
    }

    public DifatTable(System.IO.Stream stream, CompoundFileReader reader) {
        var lastSectorNumber = reader.GetDifatSectorCount();
        var sectorSize = reader.GetSectorSize();
        var numBATBlocks = reader.GetSectorShift();
        long capacity = 109 + (long)lastSectorNumber * (sectorSize - 4) / 4;
        long maxCapacity = 109 + stream.Length / 4;
        sectors = new System.Collections.Generic.List<int>((int)Math.Min(Math.Max(capacity, 109), maxCapacity));
        sectors.AddRange(reader.GetHeaderDifat());

        if (lastSectorNumber > 0) {
            int[] arr = new int[sectorSize / 4 - 1];
            byte[] barr = new byte[sectorSize];

            var sectorNumber = reader.GetFirstDifatSector();
            reader.GetSectorShift();
            var visitedSectors = new HashSet<int>();

            while (sectorNumber >= 0) {
                if (!visitedSectors.Add(sectorNumber)) {
                    throw new System.IO.InvalidDataException("The DIFAT sector chain contains a loop.");
                }

                var sectorPosition = CompoundFileHeader.GetSectorPosition(sectorNumber, numBATBlocks);

                difatSectors.Add(sectorNumber);

                stream.Position = sectorPosition;
                stream.Read(barr, 0, sectorSize);

                Buffer.BlockCopy(barr, 0, arr, 0, sectorSize - 4);
                sectors.AddRange(arr);

                sectorNumber = BitConverter.ToInt32(barr, sectorSize - 4);
            }
        }
    }

    public System.Collections.Generic.List<int> Sectors {
        get {
            return sectors;
        }
    }

    internal void Save(System.IO.Stream outStream, CompoundFileReader reader) {
        if (outStream == null) {
            throw new System.ArgumentNullException("outStream");
        }

        int curListLen = sectors.Count;
        int[] arr = reader.GetHeaderDifat();
        int i = 0;

        while (i < curListLen && i < 109) {
            arr[i] = sectors[i];
            i++;
        }

        while (i < 109) {
            arr[i] = -1;
            i++;
        }

        if (difatSectors.Count > 0) {
            reader.SetFirstDifatSector(difatSectors[0]);
            reader.SetDifatSectorCount(difatSectors.Count);
        }

        byte[] barr = new byte[reader.GetSectorSize()];
        int sizeOfSector = reader.GetSectorSize();
        int count = sizeOfSector / 4 - 1;
        int j = 0;
        int lstLen = difatSectors.Count;

        while (j < lstLen) {
            int sectorNum = difatSectors[j];
            long pos = reader.GetSectorOffset(sectorNum);

            int innerCnt = 0;
            int ind = 0;

            while (innerCnt < count) {
                int variable = -1;

                if (i < curListLen) {
                    variable = sectors[i];
                }

                byte[] barrTmp = BitConverter.GetBytes(variable);
                Buffer.BlockCopy(barrTmp, 0, barr, ind, 4);

                innerCnt++;
                i++;
                ind += 4;
            }

            int val;

            if (j == lstLen - 1) {
                val = -2;
            } else {
                val = difatSectors[j + 1];
            }

            byte[] barrTmp2 = BitConverter.GetBytes(val);
            Buffer.BlockCopy(barrTmp2, 0, barr, sizeOfSector - 4, 4);

            outStream.Position = pos;
            outStream.Write(barr, 0, sizeOfSector);

            j++;
        }
    }

    internal void ExpandTo(int sectorCount, SectorTable table) {
        int lenBATBlocks = sectorCount - 109;

        if (lenBATBlocks > 0) {
            int temp = (int)Math.Ceiling((double)(lenBATBlocks * 4) / (double)(table.SectorSize - 4));

            ResizeDifat(temp, table);
        }
    }

    private void ResizeDifat(int newCount, SectorTable table) {
        int lstBATBlocksLen = difatSectors.Count;

        if (lstBATBlocksLen == newCount) {
            return;
        }

        if (lstBATBlocksLen > newCount) {
            ReleaseDifatSectors(lstBATBlocksLen - newCount, table);
        } else {
            AllocateDifatSectors(newCount - lstBATBlocksLen, table);
        }
    }

    private void ReleaseDifatSectors(int count, SectorTable table) {
        if (count < 0) {
            throw new System.ArgumentOutOfRangeException("count");
        }

        if (count == 0) {
            return;
        }

        if (table == null) {
            throw new System.ArgumentNullException("reader");
        }

        int i = 0;
        int j = difatSectors.Count - 1;

        while (i < count) {
            int temp = difatSectors[j];
            table.RemoveSector(temp);
            i++;
            j--;
        }

        difatSectors.RemoveRange(difatSectors.Count - count, count);

        throw new System.NotSupportedException();
    }

    private void AllocateDifatSectors(int count, SectorTable table) {
        if (count < 0) {
            throw new System.ArgumentOutOfRangeException("count");
        }

        if (table == null) {
            throw new System.ArgumentNullException("reader");
        }

        int i = 0;

        while (i < count) {
            int temp = table.AllocateSector(-4);

            difatSectors.Add(temp);
            i++;
        }
    }
}
#endif

#if WELRITEC_WELRITEC7_SIZEDRECORD_COPY // SizedRecord: another rendering of SizedRecord.cs (the Record2 complex-property record with Read/Write/Size that MarkerRecord, RawRecord, HyperlinkRecord override); its base RecordBase is the .doc index table, not this record
internal abstract class SizedRecord : RecordBase {
    private int due;

    protected SizedRecord(int recordType, int due) : base(recordType) {
        this.due = due;
    }

    internal abstract void ReadBody(System.IO.BinaryReader reader);

    internal abstract void WriteBody(System.IO.BinaryWriter writer);

    internal override bool IsFixedSize {
        get {
            return true;
        }
    }

    internal override int GetExtraSize() {
        return 0;
    }

    internal int Due {
        get {
            return due;
        }
        set {
            due = value;
        }
    }
}
#endif
