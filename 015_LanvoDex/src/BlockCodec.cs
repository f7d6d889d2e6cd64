/*
 * Rebuilds a table of variable-length records from three parallel byte streams (a main record
 * stream, a stream of packed push values, and a stream of raw code bytes), then stores the rebuilt
 * data and an offset table in the store. WriteSegments loops until the main stream is used up, and
 * ReadRecord peeks at each record's leading signed 16-bit value to pick the composite reader or
 * the point reader. Both readers end in ReadInstructions, which pulls from the push and code
 * streams, so all three readers advance together in record order. ReadUInt255 and ReadInt255
 * decode the compact one-to-three-byte numbers used throughout.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class BlockCodec
{
    public BlockCodec()
    {
    }

    public static void WriteSegments(ResourceStore store, byte[] glyphData, byte[] pushData, byte[] codeData, HeadTable2 head)
    {
        using (MemoryStream memoryStream = new MemoryStream(glyphData))
        {
            using (MemoryStream memoryStream2 = new MemoryStream(pushData))
            {
                using (MemoryStream memoryStream3 = new MemoryStream(codeData))
                {
                    BigEndianReader3 glyphReader = new BigEndianReader3(memoryStream);
                    BigEndianReader3 pushReader = new BigEndianReader3(memoryStream2);
                    BigEndianReader3 codeReader = new BigEndianReader3(memoryStream3);
                    using (MemoryStream memoryStream4 = new MemoryStream())
                    {
                        BigEndianWriter2 writer = new BigEndianWriter2(memoryStream4);
                        ValueTable offsets = new ValueTable();
                        while (memoryStream.Position < memoryStream.Length)
                        {
                            // The offset is taken before each record is read, and once more after
                            // the loop, so N records give N+1 offsets. A record with a zero tag
                            // still consumes input and gets an offset, but it writes nothing, so
                            // its start and end offsets are equal.
                            offsets.GetValues().Add((int)memoryStream4.Position);
                            Record record = ReadRecord(codeReader, pushReader, glyphReader);
                            if (!record.IsTagZero())
                            {
                                record.Write(writer);
                            }
                            DataUtilities.ExtendStreamTo(memoryStream4, 4);
                        }
                        offsets.GetValues().Add((int)memoryStream4.Position);
                        // The short-offset choice is read after Normalize and passed to head
                        // before the offsets are serialized, so the flag and the bytes come from
                        // the same normalized values.
                        offsets.Normalize();
                        head.SetUsesShortOffsets(offsets.GetCompact());
                        store.AddEntry(PdfNamedAction.b("", 13), memoryStream4.ToArray());
                        store.AddEntry(PdfNamedAction.b("", 13), offsets.ToByteArray());
                    }
                }
            }
        }
    }

    private static Record ReadRecord(BigEndianReader3 codeReader, BigEndianReader3 pushReader, BigEndianReader3 glyphReader)
    {
        short num = glyphReader.ReadBigEndianInt16();
        // Rewinds the two peeked bytes so that the chosen reader reads this value again as its own
        // first field.
        glyphReader.BaseStream().Position -= 2L;
        if (num < 0)
        {
            return ReadCompositeRecord(glyphReader, pushReader, codeReader);
        }
        return ReadGlyphRecord(glyphReader, pushReader, codeReader);
    }

    private static Record ReadCompositeRecord(BigEndianReader3 glyphReader, BigEndianReader3 pushReader, BigEndianReader3 codeReader)
    {
        short tag = glyphReader.ReadBigEndianInt16();
        FlaggedRecord record = new FlaggedRecord();
        record.tag = tag;
        record.headA = glyphReader.ReadBigEndianInt16();
        record.headB = glyphReader.ReadBigEndianInt16();
        record.tailB = glyphReader.ReadBigEndianInt16();
        record.tailA = glyphReader.ReadBigEndianInt16();
        record.ReadData(glyphReader);
        // Instructions are present only when the flags read by ReadData mark them. Otherwise Body
        // stays unset and nothing is taken from the push or code streams.
        if (record.IsCompressed)
        {
            record.Body = ReadInstructions(glyphReader, pushReader, codeReader);
        }
        return record;
    }

    private static Record ReadGlyphRecord(BigEndianReader3 glyphReader, BigEndianReader3 pushReader, BigEndianReader3 codeReader)
    {
        short maxGlyphId = glyphReader.ReadBigEndianInt16();
        GlyphData glyph = new GlyphData();
        // The value 32767 is a marker: the real tag and the four bound fields follow explicitly.
        // Any other value is itself the tag, and the bounds are computed from the points
        // afterwards.
        bool hasBounds = maxGlyphId == 32767;
        if (hasBounds)
        {
            glyph.tag = glyphReader.ReadBigEndianInt16();
            glyph.headA = glyphReader.ReadBigEndianInt16();
            glyph.headB = glyphReader.ReadBigEndianInt16();
            glyph.tailB = glyphReader.ReadBigEndianInt16();
            glyph.tailA = glyphReader.ReadBigEndianInt16();
        }
        else
        {
            glyph.tag = maxGlyphId;
        }
        // A zero or negative tag yields a record with no points and no instructions.
        if (glyph.tag <= 0)
        {
            return glyph;
        }
        IntList endPoints = new IntList((int)glyph.tag);
        int num4 = 0;
        for (int j = 0; j < (int)glyph.tag; j++)
        {
            num4 += ReadUInt255(glyphReader);
            endPoints.Add(num4);
        }
        int num = num4 + 1;
        // One flag byte per point is read as a block. Each point's remaining data then follows in
        // the same stream and is decoded by TableRecord.Read using that flag.
        byte[] array = glyphReader.ReadBytes(num);
        glyph.Components = new WindowState[num];
        int num2 = 0;
        int num3 = 0;
        for (int i = 0; i < num; i++)
        {
            TableRecord entry = TableRecord.Read(glyphReader, array[i]);
            // abth and abti are accumulated as running sums. Each WindowState gets the raw and
            // summed values plus whether its index is an endpoint.
            num2 += entry.abth;
            num3 += entry.abti;
            glyph.Components[i] = new WindowState(entry.abth, entry.abti, num2, num3, entry.Flag, endPoints.Contains(i));
        }
        if (!hasBounds)
        {
            glyph.ComputeBounds();
        }
        glyph.afme = ReadInstructions(glyphReader, pushReader, codeReader);
        return glyph;
    }

    private static byte[] ReadInstructions(BigEndianReader3 glyphReader, BigEndianReader3 pushReader, BigEndianReader3 codeReader)
    {
        // The first count is the number of push values, and the second is the number of raw code
        // bytes taken after them.
        ushort a = ReadUInt255(glyphReader);
        ushort num = ReadUInt255(glyphReader);
        byte[] result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            BigEndianWriter2 writer = new BigEndianWriter2(memoryStream);
            short[] value = ReadPushValues(pushReader, a);
            MessageCodec.WriteEvents(writer, value);
            byte[] buffer = codeReader.ReadBytes((int)num);
            writer.WriteBytes(buffer, 0, buffer.Length);
            result = memoryStream.ToArray();
        }
        return result;
    }

    private static short[] ReadPushValues(BigEndianReader3 reader, ushort count)
    {
        short[] array = new short[(int)count];
        int num = 0;
        while (num < (int)count)
        {
            short num2 = reader.ReadUInt8();
            // 251 repeats the value two back around one newly read value, producing A x A. It
            // needs two earlier values and room for three.
            if (num2 == 251)
            {
                if (num < 2 || num + 3 > (int)count)
                {
                    throw new InvalidDataException();
                }
                short num5 = array[num - 2];
                array[num++] = num5;
                array[num++] = ReadInt255(reader);
                array[num++] = num5;
                continue;
            }
            // 252 produces A x A y A, five values in all, with A taken two back.
            if (num2 == 252)
            {
                if (num < 2 || num + 5 > (int)count)
                {
                    throw new InvalidDataException();
                }
                short num6 = array[num - 2];
                array[num++] = num6;
                array[num++] = ReadInt255(reader);
                array[num++] = num6;
                array[num++] = ReadInt255(reader);
                array[num++] = num6;
                continue;
            }
            // Any other byte is an ordinary number, so it is un-read and decoded by ReadInt255.
            reader.BaseStream().Position -= 1L;
            array[num++] = ReadInt255(reader);
        }
        return array;
    }

    private static ushort ReadUInt255(BigEndianReader3 reader)
    {
        short num = reader.ReadUInt8();
        switch (num)
        {
            // 253 means a full big-endian 16-bit value follows. 254 adds 506 to the next byte, and
            // 255 adds 253 to it, so 255,10 gives 263. Bytes 0 to 252 stand for themselves.
            case 253:
                return reader.ReadBigEndianUInt16();
            case 254:
                return (ushort)((int)reader.ReadUInt8() + 506);
            case 255:
                return (ushort)((int)reader.ReadUInt8() + 253);
            default:
                return (ushort)num;
        }
    }

    private static short ReadInt255(BigEndianReader3 reader)
    {
        short num = reader.ReadUInt8();
        if (num == 253)
        {
            return reader.ReadBigEndianInt16();
        }
        short sign = 1;
        // A 250 prefix negates the number that follows. For example, 250,255,5 gives -(5+250) =
        // -255.
        if (num == 250)
        {
            sign = -1;
            num = reader.ReadUInt8();
        }
        short value;
        if (num == 255)
        {
            value = (short)((int)reader.ReadUInt8() + 250);
        }
        else if (num == 254)
        {
            value = (short)((int)reader.ReadUInt8() + 500);
        }
        else
        {
            value = num;
        }
        return (short)(value * sign);
    }
}
