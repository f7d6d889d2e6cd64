/*
 * Reads entries located through an offset table in the reader's stream and either copies a chosen
 * subset into new streams or decodes the entries into points. WriteRecord runs ReadOffsets,
 * CopyRecords and WriteOffsets in that order. It leaves the copied entries in ShapeStream, one
 * formatTable ValuePair per copied entry in ExtraStream and the rebuilt offset table in
 * BodyStream; all three are null until then. ReadEntries loads the offsets and decodes each mapped
 * entry into a ScaleHolder. Entries may refer to other entries by index: decoding follows these
 * references recursively, and copying renumbers them through the caller's map.
 */
using System;
using System.Collections;
using System.IO;

internal class RecordStreamWriter2
{
    /// <summary>
    /// Extended widens component arguments from bytes to shorts. ShortValue, WideValue and
    /// LongValue add one, two or four shorts and are tested in that order. Byte32 means another
    /// component follows, and Indexed means a length-prefixed block ends the entry. The other bits
    /// are not tested.
    /// </summary>
    [Flags]
    private enum AttributeFlags
    {
        Extended = 1,
        Secondary = 2,
        Tertiary = 4,
        ShortValue = 8,
        Reserved16 = 16,
        Byte32 = 32,
        WideValue = 64,
        LongValue = 128,
        Indexed = 256,
        Marked = 512
    }

    private EndianReader reader;

    /// <summary>
    /// True means offsets are stored as 16-bit halves of the byte offset, and false means 32-bit
    /// byte offsets; the output keeps the input width.
    /// </summary>
    private bool shortOffsets;

    private CellFormatTable formatTable;

    internal ByteTableReader Lookup;

    /// <summary>
    /// Entry i spans offsets[i] to offsets[i + 1], measured from the data header's Revision
    /// position.
    /// </summary>
    private int[] offsets;

    /// <summary>
    /// Holds the start of each copied entry in shapeStream plus the padded end, so it has one more
    /// value than the number of entries copied.
    /// </summary>
    private ArrayList newOffsets;

    private MemoryStream bodyStream;

    private MemoryStream shapeStream;

    private MemoryStream extraStream;

    /// <summary>
    /// Holds the indices on the current decoding path. ReadEntry skips any index already present,
    /// so cyclic component references cannot recurse forever.
    /// </summary>
    private ArrayList entryChain = new ArrayList();

    internal MemoryStream BodyStream()
    {
        return this.bodyStream;
    }

    internal MemoryStream ShapeStream()
    {
        return this.shapeStream;
    }

    internal MemoryStream ExtraStream()
    {
        return this.extraStream;
    }

    internal RecordStreamWriter2(EndianReader reader, bool shortOffsets, CellFormatTable formatTable)
    {
        this.reader = reader;
        this.shortOffsets = shortOffsets;
        this.formatTable = formatTable;
    }

    /// <summary>
    /// Returns the number of entries copied. The map is updated in place with numbers for
    /// referenced components it lacked.
    /// </summary>
    internal int WriteRecord(PackageHeader offsetHeader, PackageHeader dataHeader, ByteTableReader map)
    {
        this.ReadOffsets(offsetHeader);
        this.CopyRecords(dataHeader, map);
        this.WriteOffsets();
        return this.newOffsets.Count - 1;
    }

    internal Hashtable ReadEntries(PackageHeader offsetHeader, PackageHeader dataHeader, ByteTableReader map, int scale)
    {
        this.ReadOffsets(offsetHeader);
        Hashtable hashtable = new Hashtable();
        ByteTableReader list = CopyTable(map);
        // Results are keyed by position i, not by entry index. An out-of-range index leaves its
        // holder untouched.
        for (int i = 0; i < list.abek(); i++)
        {
            ScaleHolder holder = new ScaleHolder(scale);
            int index = (int)list.abek(i);
            this.ReadEntry(index, dataHeader, holder);
            hashtable[i] = holder;
        }
        return hashtable;
    }

    private void ReadEntry(int index, PackageHeader header, ScaleHolder holder)
    {
        if (index < 0 || index >= this.offsets.Length || this.entryChain.Contains(index))
        {
            return;
        }
        this.entryChain.Add(index);
        try
        {
            this.reader.BaseStream().Position = (header.Revision + this.offsets[index]);
            short contours = this.reader.ReadShort();
            // The count is peeked and the stream rewound, so both readers parse the header
            // themselves. A negative count marks an entry built from components.
            this.reader.BaseStream().Position -= 2L;
            if (contours < 0)
            {
                this.ReadComposite(holder, header);
                return;
            }
            this.ReadSimple(holder);
        }
        finally
        {
            this.entryChain.RemoveAt(this.entryChain.Count - 1);
        }
    }

    private void ReadComposite(ScaleHolder holder, PackageHeader header)
    {
        this.reader.ReadShort();
        this.reader.ReadShort();
        this.reader.ReadShort();
        this.reader.ReadShort();
        this.reader.ReadShort();
        AttributeFlags flags;
        do
        {
            flags = (AttributeFlags)this.reader.ReadUShort();
            int component = this.reader.ReadUShort();
            // The arguments and scale values are read only to advance the stream.
            if ((flags & AttributeFlags.Extended) != 0)
            {
                this.reader.ReadUShort();
                this.reader.ReadUShort();
            }
            else
            {
                this.reader.ReadByte();
                this.reader.ReadByte();
            }
            if ((flags & AttributeFlags.ShortValue) != 0)
            {
                this.ReadFixed();
            }
            else if ((flags & AttributeFlags.WideValue) != 0)
            {
                this.ReadFixed();
                this.ReadFixed();
            }
            else if ((flags & AttributeFlags.LongValue) != 0)
            {
                this.ReadFixed();
                this.ReadFixed();
                this.ReadFixed();
                this.ReadFixed();
            }
            // Recursion moves the shared stream, so the position after this component is restored
            // before the next one is read. All components add their points to the same holder.
            long position = this.reader.BaseStream().Position;
            this.ReadEntry(component, header, holder);
            this.reader.BaseStream().Position = position;
        }
        while ((flags & AttributeFlags.Byte32) != 0);
        if ((flags & AttributeFlags.Indexed) != 0)
        {
            int length = this.reader.ReadUShort();
            this.reader.ReadBytes(length);
        }
    }

    private float ReadFixed()
    {
        short value = this.reader.ReadShort();
        int integerPart = value >> 14;
        float fraction = (value & 16383) / 16383;
        return integerPart + fraction;
    }

    private void ReadSimple(ScaleHolder holder)
    {
        int contourCount = this.reader.ReadShort();
        this.reader.ReadShort();
        this.reader.ReadShort();
        this.reader.ReadShort();
        this.reader.ReadShort();
        int[] endPoints = new int[contourCount];
        for (int i = 0; i < contourCount; i++)
        {
            endPoints[i] = this.reader.ReadUShort();
        }
        int pointCount = 0;
        for (int i = 0; i < endPoints.Length; i++)
        {
            // Gives one past the largest end point: end points 3 and 7 give 4, then 8.
            pointCount = 1 + (pointCount < endPoints[i] ? endPoints[i] : pointCount);
        }
        int instructionLength = this.reader.ReadUShort();
        this.reader.ReadBytes(instructionLength);

        // The stream holds the flags, then all x values, then all y values, so the passes must run
        // in this order.
        byte[] pointFlags = new byte[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            byte flag = this.reader.ReadByte();
            pointFlags[i] = flag;
            bool[] bits = ByteUtil.ByteToBits(pointFlags[i]);
            // With bits[3] set, the next byte repeats this flag onto that many following points,
            // capped at the last point: one flag with repeat 4 fills five points.
            if (bits[3])
            {
                int repeat = this.reader.ReadByte();
                for (int r = 0; r < repeat && i < pointCount - 1; r++)
                {
                    i++;
                    pointFlags[i] = flag;
                }
            }
        }

        int[] xs = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] bits = ByteUtil.ByteToBits(pointFlags[i]);
            // bits[1] selects a one-byte x that is positive when bits[4] is set. Without bits[1],
            // a set bits[4] leaves zero without reading, and a clear bits[4] reads a signed short.
            // The y pass uses bits[2] and bits[5] in the same way.
            if (bits[1])
            {
                xs[i] = this.reader.ReadByte() * (bits[4] ? 1 : -1);
            }
            else
            {
                xs[i] = bits[4] ? xs[i] : this.reader.ReadShort();
            }
        }

        int[] ys = new int[pointCount];
        for (int i = 0; i < pointCount; i++)
        {
            bool[] bits = ByteUtil.ByteToBits(pointFlags[i]);
            if (bits[2])
            {
                ys[i] = this.reader.ReadByte() * (bits[5] ? 1 : -1);
            }
            else
            {
                ys[i] = bits[5] ? ys[i] : this.reader.ReadShort();
            }
        }

        int contour = 0;
        for (int i = 0; i < pointCount; i++)
        {
            bool[] bits = ByteUtil.ByteToBits(pointFlags[i]);
            // A point ends a contour when its index equals that contour's end point; after that,
            // the next end point is compared.
            bool isEnd = contour < endPoints.Length && endPoints[contour] == i;
            if (isEnd)
            {
                contour++;
            }
            holder.Scaler().AddPoint(xs[i], ys[i], bits[0], isEnd);
        }
    }

    private static ByteTableReader CopyTable(ByteTableReader source)
    {
        ByteTableReader copy = new ByteTableReader();
        for (int i = 0; i < source.abek(); i++)
        {
            int value = source.aben(i);
            int key = (int)source.abek(i);
            copy.abeh(key, value);
        }
        return copy;
    }

    private void ReadOffsets(PackageHeader header)
    {
        this.reader.BaseStream().Position = header.Revision;
        if (this.shortOffsets)
        {
            // A trailing odd byte is dropped, and a stored 16 becomes byte offset 32.
            int count = header.Length / 2;
            this.offsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                this.offsets[i] = this.reader.ReadUShort() * 2;
            }
        }
        else
        {
            int count = header.Length / 4;
            this.offsets = new int[count];
            for (int i = 0; i < count; i++)
            {
                this.offsets[i] = this.reader.ReadInt();
            }
        }
    }

    private void WriteOffsets()
    {
        this.bodyStream = new MemoryStream();
        EndianWriter writer = new EndianWriter(this.bodyStream);
        if (this.shortOffsets)
        {
            // Halving mirrors ReadOffsets, so positions above 131070 do not fit the 16-bit cast.
            for (int i = 0; i < this.newOffsets.Count; i++)
            {
                writer.WriteUShort((ushort)((int)this.newOffsets[i] / 2));
            }
        }
        else
        {
            for (int i = 0; i < this.newOffsets.Count; i++)
            {
                writer.WriteInt((int)this.newOffsets[i]);
            }
        }
        writer.Flush();
    }

    private void CopyRecords(PackageHeader header, ByteTableReader map)
    {
        // Lookup takes a pair from map only while abem(key) is false.
        this.Lookup = new ByteTableReader();
        for (int i = 0; i < map.abek(); i++)
        {
            int value = map.aben(i);
            int key = (int)map.abek(i);
            if (!this.Lookup.abem(key))
            {
                this.Lookup.abeh(key, value);
            }
        }

        this.newOffsets = new ArrayList();
        this.shapeStream = new MemoryStream();
        EndianWriter shapeWriter = new EndianWriter(this.shapeStream);
        this.extraStream = new MemoryStream();
        EndianWriter extraWriter = new EndianWriter(this.extraStream);

        // The bound is re-read on every pass, so pairs appended inside the loop can be reached.
        for (int i = 0; i < this.Lookup.abek(); i++)
        {
            int index = (int)this.Lookup.abek(i);
            // The last offset has no successor to give a length, so indices that reach it are not
            // copied.
            if (index >= this.offsets.Length - 1)
            {
                continue;
            }
            // The start is recorded before writing, so a zero-length entry yields two equal
            // offsets.
            this.newOffsets.Add((int)shapeWriter.BaseStream.Position);
            this.reader.BaseStream().Position = (header.Revision + this.offsets[index]);
            int length = this.offsets[index + 1] - this.offsets[index];
            int remaining = length;
            short contours = this.reader.ReadShort();
            if (length > 0)
            {
                // A positive count is copied verbatim; otherwise the components are rewritten one
                // by one so their indices can be renumbered.
                if (contours > 0)
                {
                    this.reader.BaseStream().Position -= 2L;
                    byte[] data = this.reader.ReadBytes(length);
                    shapeWriter.WriteBytes(data, 0, data.Length);
                }
                else
                {
                    shapeWriter.WriteShort(contours);
                    byte[] bounds = this.reader.ReadBytes(8);
                    shapeWriter.WriteBytes(bounds, 0, bounds.Length);
                    remaining -= bounds.Length;
                    AttributeFlags flags;
                    do
                    {
                        flags = (AttributeFlags)this.reader.ReadUShort();
                        shapeWriter.WriteUShort((ushort)flags);
                        remaining -= 2;
                        int component = this.reader.ReadUShort();
                        object mapped = map.abeo(component);
                        int newComponent;
                        if (mapped == null)
                        {
                            // An unmapped component gets one more than the value of Lookup's last
                            // pair and is registered in both tables. Later references then reuse
                            // that number, and the copy loop can reach the component.
                            newComponent = this.Lookup.aben(this.Lookup.abek() - 1) + 1;
                            map.abeh(component, newComponent);
                            this.Lookup.abeh(newComponent, component);
                        }
                        else
                        {
                            newComponent = (int)mapped;
                        }
                        byte[] arguments = this.reader.ReadBytes(GetComponentDataLength(flags));
                        shapeWriter.WriteUShort((ushort)newComponent);
                        remaining -= 2;
                        shapeWriter.WriteBytes(arguments, 0, arguments.Length);
                        remaining -= arguments.Length;
                    }
                    while ((flags & AttributeFlags.Byte32) != 0);
                    if ((flags & AttributeFlags.Indexed) != 0)
                    {
                        int instructionLength = this.reader.ReadUShort();
                        byte[] instructions = this.reader.ReadBytes(instructionLength);
                        shapeWriter.WriteUShort((ushort)instructionLength);
                        remaining -= 2;
                        shapeWriter.WriteBytes(instructions, 0, instructions.Length);
                        remaining -= instructions.Length;
                    }
                    // Bytes left over by this count are read from the source and written as zeros.
                    if (remaining > 0)
                    {
                        this.reader.ReadBytes(remaining);
                        shapeWriter.WriteBytes(new byte[remaining], 0, remaining);
                    }
                }
            }
            // Every copied index, empty or not, adds one formatTable entry, so extraStream has one
            // entry per recorded start.
            ValuePair metrics = this.formatTable.GetEntry(index);
            metrics.WriteTo(extraWriter);
        }

        shapeWriter.Flush();
        // Addition binds tighter than &, which rounds the end up to a multiple of four: 1234 gives
        // 1236 and two zero bytes, while 1236 stays the same and adds none.
        this.newOffsets.Add((int)shapeWriter.BaseStream.Position + 3 & -4);
        shapeWriter.WriteBytes(new byte[4], 0, ((int)shapeWriter.BaseStream.Position + 3 & -4) - (int)shapeWriter.BaseStream.Position);
        extraWriter.Flush();
    }

    private static int GetComponentDataLength(AttributeFlags flags)
    {
        // The length is two argument bytes, or four with Extended, plus 2, 4 or 8 scale bytes
        // chosen in ReadComposite's order: Extended with WideValue gives 8.
        int length = (flags & AttributeFlags.Extended) == 0 ? 2 : 4;
        if ((flags & AttributeFlags.ShortValue) != 0)
        {
            length += 2;
        }
        else if ((flags & AttributeFlags.WideValue) != 0)
        {
            length += 4;
        }
        else if ((flags & AttributeFlags.LongValue) != 0)
        {
            length += 8;
        }
        return length;
    }
}
