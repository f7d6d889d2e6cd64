/*
 * Keeps property records sorted by numeric id and moves them between that list and a stream of
 * 6-byte headers followed by variable-length complex data. ReadPages decodes headers until the
 * header region ends, then lets each complex property read its trailing data in id order.
 * ReadEntries writes all headers and then all complex data in that same order. Non-complex ids
 * that arrive lower than the previous id are shifted up by 10000 on read and shifted back on
 * write, so they sort after all unshifted ids.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class PageIndex : SortedList<Int32, Property>
{
    public const Int32 DefaultCapacity = 128;
    public const UInt32 MaxPageSize = 12700;
    public const Single LoadFactor = 0.75f;
    public const UInt32 AlphaMask = 4278190080;
    public const UInt32 FlagBit19 = 524288;
    public const UInt32 FlagMask20 = 1048592;
    public const UInt32 FlagBit20 = 1048576;
    public const UInt32 FlagMask21 = 2097184;
    public const UInt32 FlagBit21 = 2097152;
    public const UInt32 FlagBit17 = 131072;
    public const UInt32 FlagBit18 = 262144;
    public const UInt32 LowWordOne = 65537;
    public const UInt32 HighMaskBits = 4294934528;
    public const UInt32 ShortCodeA = 655;
    public const UInt32 ShortCodeB = 64226;
    public const UInt32 ShortCodeC = 1310;
    public const UInt32 PackedFlags = 393220;
    public const UInt32 PackedFlagsAlt = 393222;
    public const UInt32 WordBit16 = 65536;
    private Int32 lastId;

    public PageIndex()
    {
    }

    /// <summary>
    /// Keyed by the property's id, so adding a second property with an id already present throws,
    /// as SortedList does.
    /// </summary>
    internal void AddEntry(Property property)
    {
        Add(property.GetId(), property);
    }

    internal Int32 ReadEntries(Stream stream)
    {
        Int32 start = (Int32)stream.Position;
        foreach (Property property in this.Values)
        {
            if (property.GetId() <= 10000)
            {
                property.Write(stream);
            }
            else
            {
                // A clone is written so the stored key and the stored property keep their shifted
                // id.
                Property copy = property.Clone();
                copy.SetId(copy.GetId() - 10000);
                copy.Write(stream);
            }
        }
        foreach (Property property in this.Values)
        {
            ComplexProperty complex = property as ComplexProperty;
            if (complex != null)
            {
                complex.WriteComplexData(stream);
            }
        }
        // Returns the number of bytes written, headers and complex data together.
        return (Int32)(stream.Position - start);
    }

    internal void ReadPages(Stream stream, Int32 offset, Int32 length)
    {
        Int64 end = stream.Position + length;
        while (stream.Position < end)
        {
            Byte[] buffer = new Byte[4];
            stream.Read(buffer, 0, 2);
            Int32 header = BitConverter.ToInt16(buffer, 0);
            // The low 14 bits are the id, bit 14 marks a blip and bit 15 marks complex data;
            // ToInt16 sign-extends, but the masks still pick out the intended bits.
            Int32 id = header & 16383;
            Boolean isBlip = (header & 16384) != 0;
            Boolean isComplex = (header & 32768) != 0;
            stream.Read(buffer, 0, 4);
            UInt32 value = BitConverter.ToUInt32(buffer, 0);
            if (isComplex)
            {
                if (value > Int32.MaxValue || value > end - stream.Position)
                {
                    throw new InvalidDataException();
                }
                Add(id, new ComplexProperty(id, isBlip, (Int32)value));
                // Complex data follows all headers, so the header region shrinks by its length; a
                // length larger than what remains has already been rejected above.
                end -= value;
                lastId = id;
            }
            else
            {
                if (id >= lastId)
                {
                    lastId = id;
                }
                else
                {
                    lastId = id;
                    // For example, ids read as 5, 7, 3 are stored as 5, 7, 10003, so the 3 sorts
                    // after 7 and ReadEntries writes them back as 5, 7, 3.
                    id += 10000;
                }
                Add(id, new PropertyTable(id, isBlip, value));
            }
        }
        foreach (Property property in this.Values)
        {
            ComplexProperty complex = property as ComplexProperty;
            if (complex != null)
            {
                complex.ReadComplexData(stream);
            }
        }
    }

    internal List<Property> ListEntries()
    {
        List<Property> entries = new List<Property>();
        foreach (Property property in this.Values)
        {
            // Skips id 4 and every id of 118 or more, which includes every shifted id above 10000.
            if (property.GetId() >= 118)
            {
                continue;
            }
            if (property.GetId() == 4)
            {
                continue;
            }
            entries.Add(property);
        }
        return entries;
    }
}
