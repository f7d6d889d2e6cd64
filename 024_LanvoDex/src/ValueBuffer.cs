/*
 * Holds accepted values for four header fields and uses them to test a header read from a binary
 * stream or to build one. Add calls widen a field's accepted set, and Set calls replace it with a
 * single value. CreateSegment needs at most one value per field.
 */
using System;
using System.Collections;
using System.IO;

internal class ValueBuffer
{
    /// <summary>
    /// Each list holds boxed values for one header field, and an empty list places no constraint on
    /// that field.
    /// </summary>
    private ArrayList firstShortValues = new ArrayList();
    private ArrayList longValues = new ArrayList();
    private ArrayList intValues = new ArrayList();
    private ArrayList secondShortValues = new ArrayList();

    public ValueBuffer()
    {
    }

    internal void AddFirstShort(short value)
    {
        firstShortValues.Add(value);
    }

    internal void AddLong(long value)
    {
        longValues.Add(value);
    }

    internal void AddInt(int value)
    {
        intValues.Add(value);
    }

    internal void AddSecondShort(short value)
    {
        secondShortValues.Add(value);
    }

    /// <summary>
    /// Clears earlier values, so the field afterwards accepts exactly this one.
    /// </summary>
    internal void SetFirstShort(short value)
    {
        firstShortValues.Clear();
        firstShortValues.Add(value);
    }

    internal void SetLong(long value)
    {
        longValues.Clear();
        longValues.Add(value);
    }

    internal void SetInt(int value)
    {
        intValues.Clear();
        intValues.Add(value);
    }

    internal void SetSecondShort(short value)
    {
        secondShortValues.Clear();
        secondShortValues.Add(value);
    }

    internal static bool Matches(ValueBuffer buffer, BinaryReader reader)
    {
        // At end of stream there is no header to read, so nothing matches.
        if (reader.BaseStream.Position == reader.BaseStream.Length)
        {
            return false;
        }
        HeaderSegment segment = new HeaderSegment();
        segment.__n5feceb66ffc86f38d952786c(reader);
        // Steps back 8 bytes after the header read, so checking does not leave the reader advanced
        // by that amount.
        reader.BaseStream.Position -= 8L;
        return buffer.Matches(segment);
    }

    internal bool Matches(HeaderSegment segment)
    {
        // Values within a field are ORed, starting true when the list is empty, and a failing
        // field returns false at once. For example, with first shorts {1, 2} and xsp() returning
        // 2, this field passes.
        bool matched = firstShortValues.Count == 0;
        foreach (short value in firstShortValues)
        {
            matched |= value == segment.xsp();
        }
        if (!matched)
        {
            return false;
        }

        matched = longValues.Count == 0;
        foreach (long value in longValues)
        {
            matched |= value == segment.xsr();
        }
        if (!matched)
        {
            return false;
        }

        matched = intValues.Count == 0;
        foreach (int value in intValues)
        {
            matched |= value == segment.xsq();
        }
        if (!matched)
        {
            return false;
        }

        matched = secondShortValues.Count == 0;
        foreach (short value in secondShortValues)
        {
            matched |= value == segment.xss();
        }
        return matched;
    }

    internal HeaderSegment CreateSegment()
    {
        // Any list with two or more values cannot become a single segment, so it is rejected.
        if (firstShortValues.Count > 1 || longValues.Count > 1 || intValues.Count > 1 || secondShortValues.Count > 1)
        {
            throw new ArgumentException("");
        }
        HeaderSegment segment = new HeaderSegment();
        if (firstShortValues.Count != 0)
        {
            segment.xsq((short)firstShortValues[0]);
        }
        if (longValues.Count != 0)
        {
            segment.xsq((long)longValues[0]);
        }
        if (intValues.Count != 0)
        {
            segment.xsq((int)intValues[0]);
        }
        if (secondShortValues.Count != 0)
        {
            segment.xsr((short)secondShortValues[0]);
        }
        return segment;
    }

    internal static ValueBuffer CreateDefault()
    {
        // Pins every field to -1, so the result matches only headers whose four fields all equal
        // -1.
        ValueBuffer buffer = new ValueBuffer();
        buffer.SetFirstShort(-1);
        buffer.SetLong(-1L);
        buffer.SetInt(-1);
        buffer.SetSecondShort(-1);
        return buffer;
    }
}
