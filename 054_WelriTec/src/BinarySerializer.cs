/*
 * Reads and writes keyed records in a binary layout made of a header table followed by record
 * bodies. ReadRecords parses one 6-byte header per record (a 16-bit code/flags word, then a 32-bit
 * value) and picks a record class from the code. It stores each record through WriteRecord, which
 * passes it to qca keyed by its Code(). It then reads a body for each stored record whose
 * IsEnabled() is true. WriteRecordBody emits the same two sections and returns the number of bytes
 * it wrote.
 */
using System.IO;

internal class BinarySerializer : AttributeMap
{
    internal void WriteRecord(Record2 record)
    {
        this.qca(record.Code(), record);
    }

    internal void WriteIntPair(int code, int value)
    {
        this.WriteRecord(new IntPairRecord(code, value));
    }

    internal void WriteNamedValue(int code, string value)
    {
        this.WriteRecord(new BinaryRecord(code, value));
    }

    internal void ReadRecords(BinaryReader reader, int count)
    {
        for (int i = 0; i < count; i++)
        {
            int header = reader.ReadUInt16();
            // Bits 0–13 hold the code and bit 15 marks an entry with a body, while bit 14 is
            // masked away. For example, header 49606 gives code 454 with the complex flag set.
            int code = header & 16383;
            bool isComplex = (header & 32768) != 0;
            // This 32-bit field follows every header word; for non-complex entries it becomes the
            // IntPairRecord value.
            int value = reader.ReadInt32();

            Record2 record;
            if (!isComplex)
            {
                record = new IntPairRecord(code, value);
            }
            else
            {
                // Masking with -64 clears the low six bits, which gives the start of the code's
                // 64-code group; for example, 1350 & -64 = 1344.
                switch (code & -64)
                {
                    case 448:
                    case 1344:
                    case 1408:
                    case 1472:
                    case 1536:
                    case 1600:
                        record = CreateGroupedRecord(code, value);
                        break;
                    default:
                        record = CreateRecord(code, value);
                        break;
                }
            }

            if (record != null)
            {
                this.WriteRecord(record);
            }
        }

        // Bodies come only after the whole header table, and each enabled record reads its own
        // body, as a SizedRecord, in qce index order.
        for (int i = 0; i < this.qbx(); i++)
        {
            Record2 record = (Record2)this.qce(i);
            if (record.IsEnabled())
            {
                ((SizedRecord)record).Read(reader);
            }
        }
    }

    private static Record2 CreateGroupedRecord(int code, int value)
    {
        int group = code & -64;
        // Each group is mapped onto the 448 group's codes, e.g. code 1350 in group 1344 gives 454.
        int key = code - (group - 448);
        // Group 448 maps onto itself, so code 463 there gives key 463 and a ComplexPropertyRecord.
        // Keys other than 454 and 463 become RawRecord.
        if (key == 454)
        {
            return new BinaryRecord(code, value);
        }
        if (key == 463)
        {
            return new ComplexPropertyRecord(code, value);
        }
        return new RawRecord(code, value);
    }

    private static Record2 CreateRecord(int code, int value)
    {
        // Only complex codes outside the grouped ranges reach this switch, and any unlisted code
        // becomes a RawRecord.
        switch (code)
        {
            case 192:
            case 197:
            case 261:
            case 272:
            case 391:
            case 896:
            case 897:
            case 909:
            case 910:
            case 919:
            case 922:
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
                return new BinaryRecord(code, value);
            case 325:
            case 326:
            case 337:
            case 338:
            case 341:
            case 342:
            case 343:
            case 407:
            case 899:
            case 1284:
            case 1288:
                return new ComplexPropertyRecord(code, value);
            case 780:
                return new MarkerRecord(code, value);
            case 898:
                return new HyperlinkRecord(code, value);
            case 1792:
                return new ExtendedRecord(code, value);
            default:
                return new RawRecord(code, value);
        }
    }

    internal int WriteRecordBody(BinaryWriter writer)
    {
        // The position is captured here so that the result counts the headers plus the bodies
        // written by this call.
        int start = (int)writer.BaseStream.Position;

        for (int i = 0; i < this.qbx(); i++)
        {
            Record2 record = (Record2)this.qce(i);
            int header = record.Code();
            // Bit 14 is set only for the six codes that HasExtendedFlag lists, and bit 15 mirrors
            // IsEnabled so that the reader knows a body follows.
            if (HasExtendedFlag(record.Code()))
            {
                header |= 16384;
            }
            if (record.IsEnabled())
            {
                header |= 32768;
            }
            // The cast keeps the low 16 bits, so 49606 is written as short -15930 and ReadUInt16
            // reads it back as 49606.
            writer.Write((short)header);

            int size;
            // Enabled records store their body Size() in the 32-bit field, and all other records
            // store Priority() instead.
            if (record.IsEnabled())
            {
                size = ((SizedRecord)record).Size();
            }
            else
            {
                size = record.Priority();
            }
            writer.Write(size);
        }

        // Bodies are written after the full header table, in the same index order as the headers.
        for (int i = 0; i < this.qbx(); i++)
        {
            Record2 record = (Record2)this.qce(i);
            if (record.IsEnabled())
            {
                ((SizedRecord)record).Write(writer);
            }
        }

        return (int)writer.BaseStream.Position - start;
    }

    private static bool HasExtendedFlag(int code)
    {
        switch (code)
        {
            case 260:
            case 261:
            case 390:
            case 391:
            case 453:
            case 454:
                return true;
            default:
                return false;
        }
    }
}
