/*
 * Turns binary drawing records into object models: picture entries and their image bodies, cluster
 * nodes, opaque blobs, per-shape properties and index tables. Every reader here works on the
 * shared payload buffer, whose valid end is recordLength. ParseRecords must call ReadPayload
 * first, and it calls ReadRecordHeader whenever a read runs past the end of the current block,
 * after which reading resumes at blockStart. Each child record starts with an 8-byte header: a
 * ushort holding version in the low 4 bits and instance in the upper 12, then a ushort type, then
 * an int length. CheckedLength guards every length taken from the data.
 */
using System;
using System.Text;

internal partial class SheetRecordParser
{
    /// <summary>
    /// Walks the children of one container record. It works out how many container bytes are left
    /// from the first header's length, and reads and subtracts one child header plus body per pass
    /// until that count reaches zero. Three child types get special parsing and every other type is
    /// kept as a raw blob. All position bookkeeping goes through pos, which ReadBytesAcrossBlocks
    /// moves forward and resets to blockStart when it crosses into a new block.
    /// </summary>
    private void ParseRecords(BinaryStreamReader reader, ObjectRecord record)
    {
        int pos = 0;
        short instance = 0;
        byte version = 0;
        RecordSerializer serializer = null;
        int clusterCount = 0, index = 0;
        Node node = null;
        int storeRemaining = 0, entriesLeft = 0;
        bool readHeader = false;
        MetafilePicture picture = null;
        int offset = 0;
        byte[] buffer = null;
        ObjectStyle info = null;
        bool emptyId = false;
        int k = 0;
        uint blipSize = 0;
        byte nameLength = 0;
        ushort nextType = 0;
        ImageRecord image = null;
        int remaining = 0;
        bool hasSecondId = false;
        int boundsWidth = 0, available = 0;
        ushort recordType = 0;
        byte format = 0, blipFormat = 0;
        int length = 0, containerRemaining = 0;
        ushort type = 0;
        byte[] bytes = null;
        int blockStart = 0;
        bool hasBlockHeader = false;
        int splitLength = 0;
        Document2 document = null;
        int splitSize = 0, splitOffset = 0;
        byte[] skipped = null, identifier = null;
        int[] size = null;

        // Loads the first block; all offsets below index into payload.
        ReadPayload(reader);
        // Extended groups carry a 14-byte prefix in every block, so both the first header and
        // every continuation block start at offset 14 instead of 0.
        hasBlockHeader = record.Group() == DrawingGroup.Extended;
        if (hasBlockHeader)
            blockStart = 14;

        pos = blockStart;
        // The container header's length field tells how many child bytes follow; the container
        // header itself is skipped rather than stored.
        containerRemaining = System.BitConverter.ToInt32(payload, pos + 4);
        pos += 8;
        instance = 0;
        version = 0;
        while (containerRemaining > 0)
        {
            // The child header straddles the block end. Its first splitLength bytes are copied
            // from this block and the rest from the start of the next. For example, with
            // recordLength 100 and pos 97, 3 bytes come from here and 5 from blockStart, so pos
            // ends at blockStart + 5.
            if (pos < recordLength && pos + 8 > recordLength)
            {
                bytes = new byte[8];
                splitLength = recordLength - pos;
                System.Array.Copy(payload, pos, bytes, 0, splitLength);
                ReadRecordHeader(reader, hasBlockHeader);
                System.Array.Copy(payload, blockStart, bytes, splitLength, 8 - splitLength);
                instance = (short)(System.BitConverter.ToUInt16(bytes, 0) >> 4);
                version = (byte)(bytes[0] & 0x0f);
                type = System.BitConverter.ToUInt16(bytes, 2);
                length = System.BitConverter.ToInt32(bytes, 4);
                pos = blockStart + 8 - splitLength;
            }
            else
            {
                // A header that starts exactly at the block end is read whole from the next block.
                if (pos == recordLength)
                {
                    ReadRecordHeader(reader, hasBlockHeader);
                    pos = blockStart;
                }

                instance = (short)(System.BitConverter.ToUInt16(payload, pos) >> 4);
                version = (byte)(payload[pos] & 0x0f);
                type = System.BitConverter.ToUInt16(payload, pos + 2);
                length = System.BitConverter.ToInt32(payload, pos + 4);
                pos += 8;
            }

            // A child may not claim more than the container has left after its own 8-byte header;
            // this rejects negative or oversized lengths before any buffer is allocated.
            CheckedLength(length, containerRemaining - 8);
            containerRemaining -= length + 8;
            recordType = type;
            // The store container holds picture entries; instance gives how many entries it
            // announces.
            if (recordType == 61441)
            {
                storeRemaining = length;
                entriesLeft = instance;
                readHeader = true;
                // Reads inner records until the store's declared length is used up. readHeader is
                // cleared when an 8-byte header has already been read ahead, so the next pass
                // reuses it instead of reading again.
                while (storeRemaining != 0)
                {
                    if (readHeader)
                    {
                        if (pos < recordLength && pos + 8 > recordLength)
                        {
                            bytes = new byte[8];
                            splitOffset = recordLength - pos;
                            System.Array.Copy(payload, pos, bytes, 0, splitOffset);
                            ReadRecordHeader(reader, hasBlockHeader);
                            pos = blockStart;
                            System.Array.Copy(payload, pos, bytes, splitOffset, 8 - splitOffset);
                            instance = (short)(System.BitConverter.ToUInt16(bytes, 0) >> 4);
                            type = System.BitConverter.ToUInt16(bytes, 2);
                            length = System.BitConverter.ToInt32(bytes, 4);
                            pos += 8 - splitOffset;
                        }
                        else
                        {
                            if (pos == recordLength)
                            {
                                ReadRecordHeader(reader, hasBlockHeader);
                                pos = blockStart;
                            }

                            instance = (short)(System.BitConverter.ToUInt16(payload, pos) >> 4);
                            type = System.BitConverter.ToUInt16(payload, pos + 2);
                            length = System.BitConverter.ToInt32(payload, pos + 4);
                            pos += 8;
                        }
                    }

                    CheckedLength(length, storeRemaining - 8);
                    // A record of another type is skipped whole. It is only accepted once all
                    // announced entries have been seen, so an unknown record before the last entry
                    // raises IOException.
                    if (type != 61447)
                    {
                        if (entriesLeft > 0)
                            throw new System.IO.IOException("");

                        storeRemaining -= 8 + length;
                        if (length != 0)
                        {
                            skipped = new byte[length];
                            pos = ReadBytesAcrossBlocks(reader, blockStart, pos, skipped, 0, length);
                        }

                        continue;
                    }

                    entriesLeft--;
                    offset = 0;
                    // Entries of 38 bytes or fewer are read as just their 36-byte fixed part, and
                    // the image record is then read separately below.
                    if (length <= 38)
                        length = 36;

                    storeRemaining -= length + 8;
                    picture = new MetafilePicture();
                    record.GetOrCreateStore().alre(picture);
                    // The entry header's instance becomes the picture's format flag, and the
                    // switch and size branches below test it.
                    picture.Flags((byte)instance);
                    buffer = new byte[length];
                    pos = ReadBytesAcrossBlocks(reader, blockStart, pos, buffer, 0, length);
                    info = picture.Info();
                    info.aasl = buffer[offset];
                    info.aasm = buffer[offset + 1];
                    emptyId = true;
                    // Bytes 2 to 17 form a 16-byte identifier; emptyId stays true only if all 16
                    // are zero.
                    for (k = 0; k < 16; k++)
                    {
                        if (buffer[offset + 2 + k] != 0)
                        {
                            emptyId = false;
                            break;
                        }
                    }

                    // Fixed-part layout after the identifier: int16 at 18, uint size at 20, int at
                    // 24, four unread bytes at 28 to 31, then four single bytes at 32 to 35, the
                    // second being a name length that is skipped past.
                    offset += 18;
                    info.aaso = System.BitConverter.ToInt16(buffer, offset);
                    blipSize = System.BitConverter.ToUInt32(buffer, offset + 2);
                    offset += 6;
                    info.aasp = System.BitConverter.ToInt32(buffer, offset);
                    offset += 8;
                    info.aasq = buffer[offset];
                    nameLength = buffer[offset + 1];
                    info.aasr = buffer[offset + 2];
                    info.aass = buffer[offset + 3];
                    offset += 4;
                    if (nameLength != 0)
                        offset += nameLength;

                    if (length == 36)
                    {
                        // With no inline image, an all-zero identifier or a size of 8 or less
                        // means there is no image record to read, so the picture gets a zeroed
                        // 16-byte identifier.
                        if (emptyId || blipSize <= 8u)
                        {
                            picture.Info().aasn = new byte[16];
                            continue;
                        }

                        // Reads the next 8 bytes ahead. If they are another entry header, the loop
                        // reuses them through readHeader = false; otherwise they head the image
                        // record belonging to this entry, and its length is charged to the store
                        // here.
                        buffer = new byte[8];
                        pos = ReadBytesAcrossBlocks(reader, blockStart, pos, buffer, 0, 8);
                        nextType = System.BitConverter.ToUInt16(buffer, 2);
                        if (nextType == 61447)
                        {
                            instance = (short)(System.BitConverter.ToUInt16(buffer, 0) >> 4);
                            type = nextType;
                            length = System.BitConverter.ToInt32(buffer, 4);
                            readHeader = false;
                            picture.Info().aasn = new byte[16];
                            continue;
                        }

                        offset = 0;
                        length = System.BitConverter.ToInt32(buffer, offset + 4);
                        CheckedLength(length, storeRemaining - 8);
                        storeRemaining -= length + 8;
                    }

                    // At this point buffer holds either the whole entry, with the image header at
                    // offset, or only the 8-byte image header that was read separately at offset
                    // 0.
                    readHeader = true;
                    image = picture.Body();
                    image.FixedSize = (short)(System.BitConverter.ToUInt16(buffer, offset) >> 4);
                    image.FormatCode = System.BitConverter.ToUInt16(buffer, offset + 2);
                    length = System.BitConverter.ToInt32(buffer, offset + 4);
                    offset += 8;
                    // Only the separately read header leaves an 8-byte buffer, since inline
                    // entries are at least 36 bytes; the image body is then read into a fresh
                    // buffer.
                    if (buffer.Length == 8)
                    {
                        buffer = new byte[length];
                        pos = ReadBytesAcrossBlocks(reader, blockStart, pos, buffer, 0, length);
                        offset = 0;
                    }

                    // remaining counts image bytes declared beyond what the buffer holds. For an
                    // inline entry of 144 bytes with the image header at 36, the body starts at 44
                    // and a length of 100 gives remaining = 100 - (144 - 44) = 0. Any excess is
                    // read from the stream and charged to the store.
                    remaining = length - (buffer.Length - offset);
                    if (length < 0 || remaining > storeRemaining)
                        throw new System.IO.IOException("");

                    storeRemaining -= remaining;
                    hasSecondId = false;
                    format = picture.Flags();
                    // The optional second 16-byte identifier is present only for formats 4, 6 and
                    // 7 with FixedSize equal to 1347, 1761 and 1961 respectively, since each
                    // constant is even and XOR with it yields 1 only for constant + 1.
                    switch (format)
                    {
                        case 4:
                            hasSecondId = (image.FixedSize ^ 1346) == 1;
                            break;
                        case 6:
                            hasSecondId = (image.FixedSize ^ 1760) == 1;
                            break;
                        case 7:
                            hasSecondId = (image.FixedSize ^ 1960) == 1;
                            break;
                    }

                    // Compressed layout: a 16-byte identifier, an optional second one, an int
                    // size, a 16-byte rectangle, two ints of extent, 4 further bytes, then two
                    // flag bytes.
                    if (image.IsCompressed)
                    {
                        offset += 16;
                        if (hasSecondId)
                        {
                            image.Payload = new byte[16];
                            System.Array.Copy(buffer, offset, image.Payload, 0, 16);
                            offset += 16;
                        }

                        image.declaredSize = System.BitConverter.ToInt32(buffer, offset);
                        offset += 4;
                        // Right minus left of the rectangle, kept for the DPI derivation below.
                        boundsWidth = System.BitConverter.ToInt32(buffer, offset + 8) - System.BitConverter.ToInt32(buffer, offset);
                        offset += 16;
                        // Extents are converted by multiplying by the factor from aeny.rfs or
                        // aeny.rdr and dividing by 914400, rounding to nearest. For example,
                        // 1828800 with a factor of 72 gives 144.
                        picture.Width((int)(System.BitConverter.ToInt32(buffer, offset) * aeny.rfs() / 914400.0 + 0.5));
                        picture.Height((int)(System.BitConverter.ToInt32(buffer, offset + 4) * aeny.rdr() / 914400.0 + 0.5));
                        // Format 3 gets a DPI of rectangle width times 96 over pixel width; the
                        // zero check avoids dividing by zero.
                        if (picture.Flags() == 3 && picture.Width() != 0)
                            picture.Dpi(boundsWidth * 96 / picture.Width());

                        // Skips the two extent ints just read and the 4 bytes after them.
                        offset += 8;
                        offset += 4;
                        image.status = buffer[offset];
                        image.aasy = buffer[offset + 1];
                        offset += 2;
                    }
                    else
                    {
                        if (hasSecondId)
                        {
                            image.Payload = new byte[16];
                            System.Array.Copy(buffer, offset, image.Payload, 0, 16);
                            offset += 16;
                        }

                        // Uncompressed layout: a 16-byte identifier, an optional second one, then
                        // one marker byte.
                        image.fillMark = buffer[offset + 16];
                        offset += 17;
                    }

                    // The body is what is left of the buffer plus any remaining bytes still in the
                    // stream, joined into one array.
                    available = buffer.Length - offset;
                    image.Body = new byte[available + remaining];
                    System.Array.Copy(buffer, offset, image.Body, 0, available);
                    if (remaining != 0)
                        pos = ReadBytesAcrossBlocks(reader, blockStart, pos, image.Body, available, remaining);

                    // The picture's 16-byte identifier slot is replaced by a value computed from
                    // the body.
                    identifier = DataPacker.Transform(image.Body);
                    picture.Info().aasn = identifier;
                    if (!picture.Body().IsCompressed)
                    {
                        blipFormat = picture.Flags();
                        // Format 7 keeps width and height as ints at body offsets 4 and 8; other
                        // uncompressed formats are measured by ImageUtil, and if that throws, the
                        // dimensions are left as they were.
                        if (blipFormat == 7)
                        {
                            picture.Width(System.BitConverter.ToInt32(image.Body, 4));
                            picture.Height(System.BitConverter.ToInt32(image.Body, 8));
                        }
                        else
                        {
                            try
                            {
                                size = ImageUtil.GetImageDimensions(picture.Flags() == 254, image.Body, aeny.rfs());
                                picture.Width(size[0]);
                                picture.Height(size[1]);
                            }
                            catch { }
                        }
                    }
                }
            }
            else if (recordType == 61446)
            {
                // Reads a 16-byte fixed part directly from payload, with no block-split handling,
                // followed by 8-byte nodes.
                serializer = record.Serializer();
                document = serializer.aqdu();
                document.aczr = System.BitConverter.ToInt32(payload, pos);
                // The stored count is one more than the number of nodes. The check keeps the nodes
                // within the record: a length of 32 allows at most (32 - 16) / 8 = 2 nodes, so a
                // count field of 3 is the largest accepted.
                clusterCount = System.BitConverter.ToInt32(payload, pos + 4) - 1;
                if (clusterCount > (length - 16) / 8)
                    throw new System.IO.IOException("");

                document.aczs = System.BitConverter.ToInt32(payload, pos + 8);
                document.aczt = System.BitConverter.ToInt32(payload, pos + 12);
                pos += 16;
                for (index = 0; index < clusterCount; index++)
                {
                    node = new Node();
                    serializer.aqdv().Add(node);
                    // Each 8-byte node may straddle a block end and is rebuilt in the same way as
                    // a split record header.
                    if (pos < recordLength && pos + 8 > recordLength)
                    {
                        bytes = new byte[8];
                        splitSize = recordLength - pos;
                        System.Array.Copy(payload, pos, bytes, 0, splitSize);
                        ReadRecordHeader(reader, hasBlockHeader);
                        pos = blockStart;
                        System.Array.Copy(payload, pos, bytes, splitSize, 8 - splitSize);
                        node.jys = System.BitConverter.ToInt32(bytes, 0);
                        node.jyt = System.BitConverter.ToInt32(bytes, 4);
                        pos += 8 - splitSize;
                    }
                    else
                    {
                        if (pos == recordLength)
                        {
                            ReadRecordHeader(reader, hasBlockHeader);
                            pos = blockStart;
                        }

                        node.jys = System.BitConverter.ToInt32(payload, pos);
                        node.jyt = System.BitConverter.ToInt32(payload, pos + 4);
                        pos += 8;
                    }

                    // Keeps the serializer's value at least as large as every node's first field,
                    // cast to ushort.
                    if (node.jys > serializer.aqdw())
                        serializer.aqdt((ushort)node.jys);
                }
            }
            else
            {
                // An unrecognized child is stored with a rebuilt 8-byte header followed by its
                // body, so each blob is a complete record on its own.
                bytes = new byte[8 + length];
                System.Array.Copy(System.BitConverter.GetBytes((short)(instance << 4 | version)), 0, bytes, 0, 2);
                System.Array.Copy(System.BitConverter.GetBytes(type), 0, bytes, 2, 2);
                System.Array.Copy(System.BitConverter.GetBytes(length), 0, bytes, 4, 4);
                pos = ReadBytesAcrossBlocks(reader, blockStart, pos, bytes, 8, length);
                record.Blobs().Add(bytes);
            }
        }
    }

    /// <summary>
    /// Reads the shape records in one block. An optional leading group header creates a new sheet
    /// context, and after it the records are dispatched by type until the block ends. There is no
    /// block-split handling, so every offset must fall inside the current payload.
    /// </summary>
    internal void ParseSheetRecords(BinaryStreamReader reader, PageMargins2 margins)
    {
        Picture2 picture = null;
        ushort shapeIndex = 0;
        int count = 0, dataOffset = 0;
        ushort propertyId = 0;
        int value = 0, k = 0;
        ushort recordType = 0;
        int pos;
        SheetContext2 context;
        int drawingId, skip;
        byte[] data;

        ReadPayload(reader);
        // Records in this block start after a 14-byte prefix.
        pos = 14;
        context = null;
        // Bytes 0x02 then 0xf0 are type 61442 in little-endian order, which marks a leading group
        // record that opens a new context.
        if (payload[pos + 0x02] == 0x02 && payload[pos + 0x03] == 0xf0)
        {
            // The id is the instance field of the child header that starts 8 bytes in, after the
            // group header.
            drawingId = System.BitConverter.ToInt16(payload, pos + 8) >> 4;
            context = new SheetContext2(aeny, Target, aeny.rgd(), margins, drawingId);
            margins.tww(context);
            // Skips both headers, reads two ints from the child body, then skips that 16-byte
            // body; the record after it is skipped whole using its own length.
            pos += 16;
            context.toy().mfn().tsl(System.BitConverter.ToInt32(payload, pos));
            context.toy().mfn().tsn(System.BitConverter.ToInt32(payload, pos + 4));
            pos += 16;
            skip = System.BitConverter.ToInt32(payload, pos + 4);
            pos += 8 + skip;
        }

        // Without the leading group record, the existing context returned by margins.tyy is
        // reused.
        if (context == null)
            context = margins.tyy();

        picture = null;
        // Shapes are numbered from 1 in the order their 61444 headers appear.
        shapeIndex = 1;
        while (pos < recordLength)
        {
            recordType = System.BitConverter.ToUInt16(payload, pos + 2);
            switch (recordType)
            {
                // Only the header is consumed, so the records nested inside this shape are read by
                // later passes and apply to this picture.
                case 61444:
                    picture = new Picture2(context);
                    picture.SetAnnotation((ChunkBuffer)null);
                    picture.SetStyle(shapeIndex++);
                    context.tpc(picture);
                    pos += 0x08;
                    break;
                case 61450:
                    // Records 61450, 61451 and 61456 always act on the most recent 61444 picture.
                    picture.GetView().atzd().alqt((int)(short)(System.BitConverter.ToUInt16(payload, pos) >> 4));
                    pos += 0x08;
                    picture.GetView().atzd().alqv(System.BitConverter.ToInt32(payload, pos));
                    picture.GetView().atzd().alqw(System.BitConverter.ToInt32(payload, pos + 4));
                    pos += 0x08;
                    break;
                case 61451:
                    picture.GetView().atyx().axny();
                    // The property count is the header's instance; each table entry is 6 bytes, a
                    // ushort id then an int value.
                    count = System.BitConverter.ToInt16(payload, pos) >> 4;
                    pos += 0x08;
                    // The table must fit in the rest of the block. Variable-length data follows
                    // the table in entry order, so dataOffset starts right after it.
                    CheckedLength(count, (recordLength - pos) / 6);
                    dataOffset = pos + count * 6;
                    propertyId = 0;
                    value = 0;
                    for (k = 0; k < count; k++)
                    {
                        propertyId = System.BitConverter.ToUInt16(payload, pos);
                        value = System.BitConverter.ToInt32(payload, pos + 0x02);
                        // With bit 0x8000 clear the value is stored as an integer. With it set,
                        // the value is a byte count of data taken from dataOffset, and a count of
                        // zero adds no property.
                        if ((propertyId & 0x8000) == 0)
                        {
                            picture.GetView().atyx().axoa(propertyId, DefaultKey.Integer, (object)value);
                        }
                        else if (value != 0)
                        {
                            CheckedLength(value, recordLength - dataOffset);
                            data = new byte[value];
                            System.Array.Copy(payload, dataOffset, data, 0, value);
                            picture.GetView().atyx().axoa(propertyId, DefaultKey.Binary, (object)data);
                            dataOffset += value;
                        }

                        pos += 0x06;
                    }

                    // Continues after the last variable-length data. For example, 2 entries with
                    // one 10-byte blob move pos 12 + 10 bytes past the header.
                    pos = dataOffset;
                    break;
                case 61456:
                    pos += 0x08;
                    picture.GetView().atzc().eez(Alignment5.None);
                    picture.GetView().atzc().efi(0);
                    picture.GetView().atzc().efb(0);
                    picture.GetView().atzc().efh(System.BitConverter.ToInt32(payload, pos));
                    picture.GetView().atzc().efk(System.BitConverter.ToInt32(payload, pos + 4));
                    pos += 8;
                    break;
                default:
                    // Skips header and body; the limit keeps pos + 8 + length from overflowing
                    // int.
                    pos += 8 + CheckedLength(System.BitConverter.ToInt32(payload, pos + 4), int.MaxValue - pos - 8);
                    break;
            }
        }
    }

    /// <summary>
    /// Throws IOException when length is negative or above limit, and otherwise returns it
    /// unchanged so it can be used inline.
    /// </summary>
    private static int CheckedLength(int length, int limit)
    {
        if (length < 0 || length > limit)
            throw new System.IO.IOException("");

        return length;
    }

    /// <summary>
    /// Copies count bytes starting at position into buffer at offset and returns the new position.
    /// When the data runs past recordLength, it copies what the block holds, loads the next block
    /// and resumes at blockStart until all bytes are copied.
    /// </summary>
    private int ReadBytesAcrossBlocks(BinaryStreamReader reader, int blockStart, int position, byte[] buffer, int offset,
                             int count)
    {
        if (position + count <= recordLength)
        {
            System.Array.Copy(payload, position, buffer, offset, count);
            position += count;
            return position;
        }

        int end = count + offset;
        int part = 0;
        while (true)
        {
            // Copies the rest if it fits. For example, with recordLength 100, position 90, count
            // 30 and blockStart 14, the first pass copies 10 bytes, and the next pass copies 20
            // and returns 34.
            if (end - offset <= recordLength - position)
            {
                part = end - offset;
                System.Array.Copy(payload, position, buffer, offset, part);
                position += part;
                return position;
            }

            part = recordLength - position;
            System.Array.Copy(payload, position, buffer, offset, part);
            offset += part;
            // A nonzero blockStart implies the block carries a header prefix, matching how
            // ParseRecords sets blockStart.
            ReadRecordHeader(reader, !(blockStart == 0));
            position = blockStart;
        }
    }

    /// <summary>
    /// Decodes an 8-byte color entry: a kind byte at offset, an int16 level at offset + 2 and a
    /// value at offset + 4.
    /// </summary>
    private ColorSpec ReadPropertyValue(byte[] data, int offset)
    {
        ColorSpec color = new ColorSpec(false);
        // The level is scaled by 32767, so 16384 gives about 0.5 and a negative value gives a
        // negative level.
        double level = System.BitConverter.ToInt16(data, offset + 0x02) * 1d / 32767d;
        color.Level(level);
        byte kind = data[offset];
        switch (kind)
        {
            case 0x00:
                color.IsRelative(true);
                break;
            case 0x01:
                int value = System.BitConverter.ToInt32(data, offset + 0x04);
                // For kind 1, values below 0x40 are palette indexes and all others are system
                // colors.
                if (value < 0x40)
                    color.SetMode(ColorMode.Indexed, value);
                else
                    color.SetMode(ColorMode.System, value);
                break;
            case 0x02:
                // Three bytes in order red, green, blue are packed as 0xRRGGBB, so 0x12, 0x34,
                // 0x56 gives 0x123456. An unknown kind leaves only the level set.
                int rgb = (data[offset + 0x04] << 16) + (data[offset + 0x05] << 8) + data[offset + 0x06];
                color.SetMode(ColorMode.Rgb, rgb);
                break;
            case 0x03:
                color.SetMode(ColorMode.Theme, System.BitConverter.ToInt32(data, offset + 0x04));
                break;
        }

        return color;
    }

    /// <summary>
    /// Loads one block and, when the ushort at 0x0c is zero, stores the entries that
    /// ReadDrawingObject parses from 0x14 onward under the ushort key at 0x0e.
    /// </summary>
    private void LoadIndexTable(BinaryStreamReader reader)
    {
        ReadPayload(reader);
        int flag = System.BitConverter.ToUInt16(payload, 0x0c);
        // A nonzero value at 0x0c adds nothing to objectTable.
        if (flag != 0x00)
        {
            return;
        }

        int key = System.BitConverter.ToUInt16(payload, 0x0e);
        int count = System.BitConverter.ToUInt16(payload, 0x12);
        int offset = 0x14;
        // The ushort at 0x12 gives how many entries ReadDrawingObject reads, and offset is passed
        // by reference so the call can advance it.
        RecordCollection3 entries = this.ReadDrawingObject(payload, ref offset, count);
        objectTable.Add(key, entries);
    }
}
