/*
 * Reads drawing records whose contents can run across several physical records and rebuilds them
 * into pictures, raw chunks, grid positions, header/footer shapes, colours and object trees. Every
 * method works on the parser's shared recordData, recordLength and recordType fields. After
 * ReadContinueRecord runs, those fields describe the next record's payload, so callers must reset
 * their read position to start. There are two ways a read crosses that boundary. CopyRecordBytes
 * handles byte runs, and the split-header branches handle 8-byte headers that begin in one record
 * and end in the next.
 */
using System;
using System.IO;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class RecordParser4
{
    /// <summary>
    /// Loads the next physical record and rejects it unless its type fits the mode. In
    /// header/footer mode only 2150 is accepted, and otherwise only 60 or 235. The previous payload
    /// is replaced, so positions taken from it are stale afterwards.
    /// </summary>
    private void ReadContinueRecord(BinaryRecordReader reader, bool isHeaderFooter)
    {
        recordType = reader.ReadUInt16(headerBuffer);
        if (isHeaderFooter)
        {
            if (recordType != 2150)
            {
                throw new IOException(RecordTableEnumerator.b("", 5));
            }
        }
        else if (recordType != 60 && recordType != 235)
        {
            throw new IOException(RecordTableEnumerator.b("", 5));
        }
        ReadRecordPayload(reader);
    }

    /// <summary>
    /// Throws unless 0 &lt;= length &lt;= limit. A negative limit always throws, which is how a
    /// child that claims more bytes than its parent has left gets rejected. For example, length 50
    /// with limit 42 throws.
    /// </summary>
    private static void CheckLength(int length, int limit)
    {
        if (length < 0 || length > limit)
        {
            throw new IOException("Invalid record length.");
        }
    }

    /// <summary>
    /// Walks the child records of one container. Its total size is read at start+4, and remaining
    /// counts down by each child's length plus its 8-byte header. Children of type 61441 become
    /// Picture2 entries in the store. Type 61446 fills the resolver's range and cluster list. Any
    /// other type is kept as a raw byte array with its header rebuilt.
    /// </summary>
    private void ReadDrawingGroup(BinaryRecordReader reader, ChunkSet chunks)
    {
        int length = 0;
        int remaining = 0;
        ushort type = 0;
        byte[] header = null;
        ReadRecordPayload(reader);
        int start = 0;
        // In header/footer mode every payload, including each continuation, carries 14 leading
        // bytes before the drawing data. That is why start is used both here and as the reset
        // position after each continuation.
        bool isHeaderFooter = chunks.Context() == NumberKind.HeaderFooter;
        if (isHeaderFooter)
        {
            start = 14;
        }
        int pos = start;
        remaining = BitConverter.ToInt32(recordData, pos + 4);
        pos += 8;
        short instance = 0;
        byte version = 0;
        while (remaining > 0)
        {
            // The header is read in place when it fits entirely or when pos sits exactly at the
            // end. At the end, a continuation is loaded first. Otherwise the header straddles two
            // records and the else branch joins its two parts.
            if (pos >= recordLength || pos + 8 <= recordLength)
            {
                if (pos == recordLength)
                {
                    ReadContinueRecord(reader, isHeaderFooter);
                    pos = start;
                }
                // A header packs the version in the low 4 bits of its first UInt16 and the
                // instance in the upper 12 bits. For example, 0x0F23 gives version 3 and instance
                // 0xF2.
                instance = (short)(BitConverter.ToUInt16(recordData, pos) >> 4);
                version = (byte)(recordData[pos] & 15);
                type = BitConverter.ToUInt16(recordData, pos + 2);
                length = BitConverter.ToInt32(recordData, pos + 4);
                pos += 8;
            }
            else
            {
                header = new byte[8];
                int available = recordLength - pos;
                Array.Copy(recordData, pos, header, 0, available);
                ReadContinueRecord(reader, isHeaderFooter);
                // Takes the 8 - available missing header bytes from the new payload at start. If 3
                // bytes were left, 5 come from the next record and pos ends at start+5.
                Array.Copy(recordData, start, header, available, 8 - available);
                instance = (short)(BitConverter.ToUInt16(header, 0) >> 4);
                version = (byte)(header[0] & 15);
                type = BitConverter.ToUInt16(header, 2);
                length = BitConverter.ToInt32(header, 4);
                pos = start + 8 - available;
            }
            // The child's body must fit in what remains of the container after its own header.
            CheckLength(length, remaining - 8);
            remaining -= length + 8;

            if (type == 61441)
            {
                int storeRemaining = length;
                // For this container the header instance is the number of 61447 entries expected.
                // Any other child type seen while entries are still expected is rejected as
                // malformed.
                int entryCount = instance;
                bool readHeader = true;
                Picture2 picture = null;
                byte[] data = null;
                int offset = 0;
                // storeRemaining counts down the store's bytes. Each entry subtracts its header
                // plus body, and any embedded record bytes beyond the entry are subtracted
                // separately.
                while (storeRemaining != 0)
                {
                    if (readHeader)
                    {
                        if (pos >= recordLength || pos + 8 <= recordLength)
                        {
                            if (pos == recordLength)
                            {
                                ReadContinueRecord(reader, isHeaderFooter);
                                pos = start;
                            }
                            instance = (short)(BitConverter.ToUInt16(recordData, pos) >> 4);
                            type = BitConverter.ToUInt16(recordData, pos + 2);
                            length = BitConverter.ToInt32(recordData, pos + 4);
                            pos += 8;
                        }
                        else
                        {
                            header = new byte[8];
                            int available = recordLength - pos;
                            Array.Copy(recordData, pos, header, 0, available);
                            ReadContinueRecord(reader, isHeaderFooter);
                            pos = start;
                            Array.Copy(recordData, pos, header, available, 8 - available);
                            instance = (short)(BitConverter.ToUInt16(header, 0) >> 4);
                            type = BitConverter.ToUInt16(header, 2);
                            length = BitConverter.ToInt32(header, 4);
                            pos += 8 - available;
                        }
                    }

                    CheckLength(length, storeRemaining - 8);
                    if (type != 61447)
                    {
                        if (entryCount > 0)
                        {
                            throw new IOException(RecordTableEnumerator.b("", 6));
                        }
                        storeRemaining -= 8 + length;
                        if (length != 0)
                        {
                            byte[] skipped = new byte[length];
                            // Non-entry children that appear once the expected count is used up
                            // are read and discarded so that pos stays aligned across
                            // continuations.
                            pos = CopyRecordBytes(reader, start, pos, skipped, 0, length);
                        }
                        continue;
                    }

                    entryCount--;
                    picture = null;
                    offset = 0;
                    // The fixed entry part is 36 bytes. Any declared length up to 38 is treated as
                    // exactly 36, which routes the entry into the branch that reads its embedded
                    // record's header from the stream.
                    if (length <= 38)
                    {
                        length = 36;
                    }
                    storeRemaining -= length + 8;
                    picture = new Picture2();
                    chunks.EnsureStore().AddRecord(picture);
                    picture.SetKind((byte)instance);
                    data = new byte[length];
                    pos = CopyRecordBytes(reader, start, pos, data, 0, length);
                    PictureOptions options = picture.GetHeader();
                    options.Major = data[offset];
                    options.Minor = data[offset + 1];
                    // emptyId stays true only when all 16 bytes after Major and Minor are zero. An
                    // empty identifier, or a size of 8 or less, makes the entry get a zeroed
                    // 16-byte payload with no image.
                    bool emptyId = true;
                    for (int k = 0; k < 16; k++)
                    {
                        if (data[offset + 2 + k] != 0)
                        {
                            emptyId = false;
                            break;
                        }
                    }
                    // Fixed layout from here: Flags at 18, size at 20, RefCount at 24, then four
                    // single bytes at 32 to 35 with the name length at 33. The name is skipped, so
                    // offset lands on the embedded record if the entry contains one.
                    offset += 18;
                    options.Flags = BitConverter.ToInt16(data, offset);
                    uint size = BitConverter.ToUInt32(data, offset + 2);
                    offset += 6;
                    options.RefCount = BitConverter.ToInt32(data, offset);
                    offset += 8;
                    options.Reserved1 = data[offset];
                    byte nameLength = data[offset + 1];
                    options.Reserved2 = data[offset + 2];
                    options.Reserved3 = data[offset + 3];
                    offset += 4;
                    if (nameLength != 0)
                    {
                        offset += nameLength;
                    }

                    if (length == 36)
                    {
                        if (emptyId || size <= 8)
                        {
                            picture.GetHeader().Payload = new byte[16];
                            continue;
                        }
                        data = new byte[8];
                        // A 36-byte entry has no embedded record inside it, so the next 8 bytes
                        // are fetched to see what follows.
                        pos = CopyRecordBytes(reader, start, pos, data, 0, 8);
                        ushort nextType = BitConverter.ToUInt16(data, 2);
                        // If another entry header follows, this entry is left with an empty
                        // payload. readHeader is set false so the next loop pass uses the header
                        // already read instead of reading a new one.
                        if (nextType == 61447)
                        {
                            instance = (short)(BitConverter.ToUInt16(data, 0) >> 4);
                            type = nextType;
                            length = BitConverter.ToInt32(data, 4);
                            readHeader = false;
                            picture.GetHeader().Payload = new byte[16];
                            continue;
                        }
                        offset = 0;
                        length = BitConverter.ToInt32(data, offset + 4);
                        CheckLength(length, storeRemaining - 8);
                        storeRemaining -= length + 8;
                    }

                    readHeader = true;
                    PictureRecord record = picture.GetRecord();
                    record.RecordVersion((short)(BitConverter.ToUInt16(data, offset) >> 4));
                    record.RecordType(BitConverter.ToUInt16(data, offset + 2));
                    length = BitConverter.ToInt32(data, offset + 4);
                    offset += 8;
                    if (data.Length == 8)
                    {
                        data = new byte[length];
                        pos = CopyRecordBytes(reader, start, pos, data, 0, length);
                        offset = 0;
                    }
                    // missing is the part of the embedded record's body that lies beyond the bytes
                    // already held in data and must still come from the stream. When data holds
                    // exactly the body, missing is 0.
                    int missing = length - (data.Length - offset);
                    CheckLength(missing, storeRemaining);
                    storeRemaining -= missing;
                    bool hasSecondId = false;
                    switch (picture.GetKind())
                    {
                        case 4:
                            // XOR followed by a comparison with 1 is true only for versions 1347,
                            // 1761 and 1961 for kinds 4, 6 and 7. Those versions carry a second
                            // 16-byte identifier. Every other kind never does.
                            hasSecondId = (record.RecordVersion() ^ 1346) == 1;
                            break;
                        case 6:
                            hasSecondId = (record.RecordVersion() ^ 1760) == 1;
                            break;
                        case 7:
                            hasSecondId = (record.RecordVersion() ^ 1960) == 1;
                            break;
                    }

                    if (record.HasExtraData())
                    {
                        offset += 16;
                        if (hasSecondId)
                        {
                            record.ExtraData(new byte[16]);
                            Array.Copy(data, offset, record.ExtraData(), 0, 16);
                            offset += 16;
                        }
                        record.Position = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        // The difference between the ints at offset+8 and offset is kept as
                        // boundsWidth. It is used below only for kind 3.
                        int boundsWidth = BitConverter.ToInt32(data, offset + 8) - BitConverter.ToInt32(data, offset);
                        offset += 16;
                        // Each size is scaled by the context factor and divided by 914400, and
                        // adding 0.5 rounds to nearest. For example, 914400 with a factor of 96
                        // gives 96.
                        picture.SetWidth((int)(BitConverter.ToInt32(data, offset) * context.rii() / 914400.0 + 0.5));
                        picture.SetHeight((int)(BitConverter.ToInt32(data, offset + 4) * context.rgm() / 914400.0 + 0.5));
                        if (picture.GetKind() == 3 && picture.GetWidth() != 0)
                        {
                            // Resolution is boundsWidth*96/width, done in integer arithmetic. The
                            // width check avoids dividing by zero.
                            picture.SetResolution(boundsWidth * 96 / picture.GetWidth());
                        }
                        offset += 8;
                        offset += 4;
                        record.Priority = data[offset];
                        record.Status = data[offset + 1];
                        offset += 2;
                    }
                    else
                    {
                        if (hasSecondId)
                        {
                            record.ExtraData(new byte[16]);
                            Array.Copy(data, offset, record.ExtraData(), 0, 16);
                            offset += 16;
                        }
                        // Without extra data, the record skips 16 bytes, then has one marker byte,
                        // and the image starts after it.
                        record.Marker = data[offset + 16];
                        offset += 17;
                    }

                    // The image buffer holds the rest of data plus the missing bytes. The missing
                    // bytes are appended straight from the stream, following continuations.
                    int copied = data.Length - offset;
                    record.ImageBytes(new byte[copied + missing]);
                    Array.Copy(data, offset, record.ImageBytes(), 0, copied);
                    if (missing != 0)
                    {
                        pos = CopyRecordBytes(reader, start, pos, record.ImageBytes(), copied, missing);
                    }
                    picture.GetHeader().Payload = ByteConverter.ConvertBytes(record.ImageBytes());
                    // For records with extra data the size was already set from the header fields,
                    // so the image itself is not inspected.
                    if (picture.GetRecord().HasExtraData())
                    {
                        continue;
                    }
                    if (picture.GetKind() == 7)
                    {
                        // Kind 7 stores width and height as ints at bytes 4 and 8 of the image.
                        picture.SetWidth(BitConverter.ToInt32(record.ImageBytes(), 4));
                        picture.SetHeight(BitConverter.ToInt32(record.ImageBytes(), 8));
                    }
                    else
                    {
                        try
                        {
                            // If measuring the image throws, the error is swallowed and width and
                            // height keep whatever they held before.
                            int[] pixelSize = GraphicsUtilities.GetImagePixelSize(picture.GetKind() == 254, record.ImageBytes(), context.rii());
                            picture.SetWidth(pixelSize[0]);
                            picture.SetHeight(pixelSize[1]);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            else if (type != 61446)
            {
                // The 8-byte header is rebuilt in front of the body, with instance and version
                // packed again as instance<<4|version, so the stored chunk keeps its original
                // framing.
                header = new byte[8 + length];
                Array.Copy(BitConverter.GetBytes((short)(instance << 4 | version)), 0, header, 0, 2);
                Array.Copy(BitConverter.GetBytes(type), 0, header, 2, 2);
                Array.Copy(BitConverter.GetBytes(length), 0, header, 4, 4);
                pos = CopyRecordBytes(reader, start, pos, header, 8, length);
                chunks.Chunks().Add(header);
            }
            else
            {
                BlockTable table = chunks.Resolver();
                SheetRange range = table.State2;
                // These 16 bytes are read from recordData without continuation handling, unlike
                // the cluster entries below.
                range.SheetIndex = BitConverter.ToInt32(recordData, pos);
                // The stored count is one more than the number of 8-byte cluster entries that
                // follow. For example, 5 means 4 entries.
                int clusterCount = BitConverter.ToInt32(recordData, pos + 4) - 1;
                range.FirstRow = BitConverter.ToInt32(recordData, pos + 8);
                range.LastRow = BitConverter.ToInt32(recordData, pos + 12);
                pos += 16;
                for (int w = 0; w < clusterCount; w++)
                {
                    GridPosition cluster = new GridPosition();
                    table.Blocks2.Add(cluster);
                    if (pos >= recordLength || pos + 8 <= recordLength)
                    {
                        if (pos == recordLength)
                        {
                            ReadContinueRecord(reader, isHeaderFooter);
                            pos = start;
                        }
                        cluster.Row = BitConverter.ToInt32(recordData, pos);
                        cluster.Column = BitConverter.ToInt32(recordData, pos + 4);
                        pos += 8;
                    }
                    else
                    {
                        header = new byte[8];
                        int available = recordLength - pos;
                        Array.Copy(recordData, pos, header, 0, available);
                        ReadContinueRecord(reader, isHeaderFooter);
                        pos = start;
                        Array.Copy(recordData, pos, header, available, 8 - available);
                        cluster.Row = BitConverter.ToInt32(header, 0);
                        cluster.Column = BitConverter.ToInt32(header, 4);
                        pos += 8 - available;
                    }
                    // LastId2 tracks the largest Row seen, cast to ushort.
                    if (cluster.Row > table.LastId2)
                    {
                        table.LastId2 = (ushort)cluster.Row;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses header/footer drawing shapes from one payload whose data starts at byte 14. If the
    /// payload opens with a new drawing container, a ShapeCollection is created and attached to
    /// pageSetup. Otherwise shapes are appended to the collection that pageSetup already holds.
    /// </summary>
    internal void ReadHeaderFooterShapes(BinaryRecordReader reader, PageSetup2 pageSetup)
    {
        ReadRecordPayload(reader);
        int pos = 14;
        ShapeCollection shapes = null;
        // Bytes 2 and 240 form the little-endian UInt16 61442, which is the record type that
        // starts a new container.
        if (recordData[pos + 2] == 2 && recordData[pos + 3] == 240)
        {
            // The drawing id is the instance of the second header, which starts at pos+8. That is
            // why pos then skips 16 bytes.
            int drawingId = BitConverter.ToInt16(recordData, pos + 8) >> 4;
            shapes = new ShapeCollection(context, CurrentSheet, context.ris(), pageSetup, drawingId);
            pageSetup.SetHeaderFooterShapes(shapes);
            pos += 16;
            shapes.Writer.FormatInfo().Start = BitConverter.ToInt32(recordData, pos);
            shapes.Writer.FormatInfo().End = BitConverter.ToInt32(recordData, pos + 4);
            pos += 16;
            int groupLength = BitConverter.ToInt32(recordData, pos + 4);
            // Skips the next child record: its 8-byte header plus the length stored at its offset
            // 4.
            pos += 8 + groupLength;
        }
        if (shapes == null)
        {
            shapes = pageSetup.HeaderFooterShapes;
        }

        PictureShape shape = null;
        ushort shapeIndex = 1;
        // Container headers such as 61444 advance only past their 8 bytes so their children are
        // visited in turn. Unrecognised records are skipped whole using their stored length.
        while (pos < recordLength)
        {
            ushort type = BitConverter.ToUInt16(recordData, pos + 2);
            if (type == 61444)
            {
                shape = new PictureShape(shapes);
                shape.Link = null;
                // Shapes are numbered in the order they appear, starting at 1.
                shape.ZOrder = shapeIndex++;
                shapes.trq(shape);
                pos += 8;
            }
            else if (type == 61450)
            {
                shape.Context.aubl().SetInstance((short)(BitConverter.ToUInt16(recordData, pos) >> 4));
                pos += 8;
                shape.Context.aubl().Width = BitConverter.ToInt32(recordData, pos);
                shape.Context.aubl().OptionFlags = BitConverter.ToInt32(recordData, pos + 4);
                pos += 8;
            }
            else if (type == 61451)
            {
                shape.Context.aubf().axqg();
                // The property count is the header instance. The count*6 bytes of fixed entries
                // are followed by the variable-length data, which complexPos walks separately.
                int count = BitConverter.ToInt16(recordData, pos) >> 4;
                pos += 8;
                int complexPos = pos + count * 6;
                for (int s = 0; s < count; s++)
                {
                    ushort id = BitConverter.ToUInt16(recordData, pos);
                    int value = BitConverter.ToInt32(recordData, pos + 2);
                    // When bit 32768 of the id is clear, value is the property itself. When it is
                    // set, value is the byte length of the property's data in the variable area. A
                    // length of 0 stores nothing.
                    if ((id & 32768) == 0)
                    {
                        shape.Context.aubf().axqi(id, PropertyKind.Simple, value);
                    }
                    else if (value != 0)
                    {
                        // The byte length must fit in what remains of the payload after
                        // complexPos.
                        CheckLength(value, recordLength - complexPos);
                        byte[] bytes = new byte[value];
                        Array.Copy(recordData, complexPos, bytes, 0, value);
                        shape.Context.aubf().axqi(id, PropertyKind.ByteArray, bytes);
                        complexPos += value;
                    }
                    pos += 6;
                }
                // Continues after the variable data, which ends the property table.
                pos = complexPos;
            }
            else if (type == 61456)
            {
                pos += 8;
                shape.Context.aubk().Kind(ScaleMode.None);
                shape.Context.aubk().Index(0);
                shape.Context.aubk().Level(0);
                shape.Context.aubk().Span(BitConverter.ToInt32(recordData, pos));
                shape.Context.aubk().Count(BitConverter.ToInt32(recordData, pos + 4));
                pos += 8;
            }
            else
            {
                pos += 8 + BitConverter.ToInt32(recordData, pos + 4);
            }
        }
    }

    /// <summary>
    /// Copies count bytes into target starting at position, loading continuation records whenever
    /// the current payload runs out, and returns the position in whichever payload holds the last
    /// byte. For example, with recordLength 100, position 90 and count 30, it copies 10 bytes,
    /// loads the next record, copies 20 bytes from start, and returns start+20.
    /// </summary>
    private int CopyRecordBytes(BinaryRecordReader reader, int start, int position, byte[] target, int targetOffset, int count)
    {
        if (position + count <= recordLength)
        {
            Array.Copy(recordData, position, target, targetOffset, count);
            position += count;
            return position;
        }
        int end = count + targetOffset;
        while (end - targetOffset > recordLength - position)
        {
            int part = recordLength - position;
            Array.Copy(recordData, position, target, targetOffset, part);
            targetOffset += part;
            // A start of 14 is only used in header/footer mode, so start != 0 selects the
            // continuation type that ReadContinueRecord must accept.
            ReadContinueRecord(reader, start != 0);
            position = start;
        }
        int rest = end - targetOffset;
        Array.Copy(recordData, position, target, targetOffset, rest);
        position += rest;
        return position;
    }

    /// <summary>
    /// Decodes a colour entry: a kind byte at offset, a signed tint at offset+2, and the value at
    /// offset+4. Kinds other than 0 to 3 return a colour with only the tint set.
    /// </summary>
    private ColorValue2 ReadColor(byte[] data, int offset)
    {
        ColorValue2 color = new ColorValue2(false);
        // Tint is scaled to about -1..1. For example, 32767 gives 1.0 and -16384 gives about -0.5.
        double tint = BitConverter.ToInt16(data, offset + 2) * 1d / 32767d;
        color.Tint(tint);
        switch (data[offset])
        {
            case 0:
                color.IsSystem(true);
                break;
            case 1:
                int index = BitConverter.ToInt32(data, offset + 4);
                if (index < 64)
                {
                    color.SetColor(FormulaErrorKind.Indexed, index);
                }
                else
                {
                    color.SetColor(FormulaErrorKind.System, index);
                }
                break;
            case 2:
                // The three bytes are combined high byte first. For example, bytes 1, 2 and 3 give
                // 65536 + 512 + 3 = 66051.
                int rgb = (data[offset + 4] << 16) + (data[offset + 5] << 8) + data[offset + 6];
                color.SetColor(FormulaErrorKind.Rgb, rgb);
                break;
            case 3:
                color.SetColor(FormulaErrorKind.Theme, BitConverter.ToInt32(data, offset + 4));
                break;
        }
        return color;
    }

    /// <summary>
    /// Reads one object record. Only records with a 0 at byte 12 are parsed. The id at byte 14 keys
    /// the tree that ParseRecordTree builds from the count at byte 18, starting at offset 20.
    /// </summary>
    private void ReadObjectEntry(BinaryRecordReader reader)
    {
        ReadRecordPayload(reader);
        int kind = BitConverter.ToUInt16(recordData, 12);
        if (kind != 0)
        {
            return;
        }
        int id = BitConverter.ToUInt16(recordData, 14);
        int count = BitConverter.ToUInt16(recordData, 18);
        int offset = 20;
        EntryCollection5 entries = ParseRecordTree(recordData, ref offset, count);
        ObjectMap.Add(id, entries);
    }
}
