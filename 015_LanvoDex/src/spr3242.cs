/*
 * Parses a big-endian table of subtables into a Hashtable that maps a pair of 16-bit numbers, held
 * as a PageKey, to a signed 16-bit value. Read seeks to the cursor's start offset and reads a
 * subtable count. It walks each subtable by its own length and passes only the qualifying ones to
 * ReadPairs, which fills one shared table. PageKey supplies the value equality and hash that the
 * Hashtable lookups depend on. PointHolder separately wraps a float point.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Printing;
using System.Security;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;

internal class PageIndex
{
    private const int CoverageHorizontal = 1;
    private const int CoverageMinimum = 2;
    private const int CoverageCrossStream = 4;
    /// <summary>
    /// Keys are PageKey pairs and values are boxed shorts. The constructor stores the given table
    /// by reference, so Entries returns that same instance.
    /// </summary>
    private readonly Hashtable entries;
    public PageIndex(Hashtable entries)
    {
        this.entries = entries;
    }

    public PageIndex()
        : this(new Hashtable())
    {
    }

    public Hashtable Entries()
    {
        return entries;
    }

    public static PageIndex Read(BigEndianReader2 reader, ReadCursor2 cursor)
    {
        reader.Seek(cursor.StartOffset);
        reader.ReadUInt16();
        var count = reader.ReadUInt16();
        var table = new Hashtable();
        for (var index = 0; index < count; index++)
        {
            // The start position is saved so the loop can jump to start + length afterwards,
            // skipping both unread subtables and any bytes ReadPairs leaves. For example, a
            // subtable at 4 with length 20 moves the stream to 24.
            var start = reader.Stream.Position;
            reader.ReadUInt16();
            var length = reader.ReadUInt16();
            var coverage = reader.ReadUInt16();
            var horizontal = HasFlag(coverage, CoverageHorizontal);
            var minimum = HasFlag(coverage, CoverageMinimum);
            var crossStream = HasFlag(coverage, CoverageCrossStream);
            // The high byte of coverage is the format, so coverage 0x0001 gives format 0 with only
            // the horizontal flag set, the one case that is read.
            var format = (coverage & 0xff00) >> 8;
            if (format == 0 && horizontal && !minimum && !crossStream)
            {
                ReadPairs(reader, table);
            }

            reader.Stream.Position = start + length;
        }

        return new PageIndex(table);
    }

    public static bool HasFlag(int value, int flag)
    {
        return (value & flag) != 0;
    }

    private static void ReadPairs(BigEndianReader2 reader, Hashtable table)
    {
        var count = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt16();
        for (var index = 0; index < count; index++)
        {
            var left = reader.ReadUInt16();
            var right = reader.ReadUInt16();
            var value = reader.ReadInt16();
            // A later duplicate pair, within or across subtables, overwrites the earlier value.
            table[new PageKey(left, right)] = value;
        }
    }
}

internal class PageKey
{
    private readonly int first;
    private readonly int second;
    public PageKey(int first, int second)
    {
        this.second = second;
        this.first = first;
    }

    public int First()
    {
        return first;
    }

    public int Second()
    {
        return second;
    }

    public bool Equals(PageKey other)
    {
        if (ReferenceEquals(null, other))
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        if (other.second != second)
        {
            return false;
        }

        return other.first == first;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        if (obj.GetType() != typeof(PageKey))
        {
            return false;
        }

        return Equals((PageKey)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Equal keys always give equal hashes, and unchecked lets the multiply wrap instead of
            // throwing in a checked context.
            return (second * 397) ^ first;
        }
    }
}

internal class PointHolder : IRunnableLayer
{
    private PointF point;
    public PointHolder(int x, int y)
    {
        point = new PointF(x, y);
    }

    public PointHolder(float x, float y)
    {
        point = new PointF(x, y);
    }

    /// <summary>
    /// The PointF is returned boxed as object, while Opacity and Rotation return its X and Y.
    /// </summary>
    public object Point()
    {
        return point;
    }

    public float Opacity()
    {
        return point.X;
    }

    public float Rotation()
    {
        return point.Y;
    }
}
