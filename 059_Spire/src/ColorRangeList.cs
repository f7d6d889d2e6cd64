/*
 * Keeps color ranges whose start and end are converted with ToTwipsInt and cast to uint, and
 * serializes them as a count followed by each range's bytes.
 */
using System;
using System.Collections;
using System.Drawing;

class ColorRangeList
{
    public ArrayList Ranges;

    public uint Count
    {
        get
        {
            return (uint) this.Ranges.Count;
        }
    }

    public ColorRangeList()
    {
        this.Ranges = new ArrayList();
    }

    public void AddRange(double start, double end, Color startColor, Color endColor)
    {
        ColorRange range = new ColorRange((uint) BitWriter.ToTwipsInt(start), (uint) BitWriter.ToTwipsInt(end), startColor, endColor);
        this.Ranges.Add(range);
    }

    public Array ToArray()
    {
        BitWriter writer = new BitWriter();
        // Counts up to 254 take one byte; 255 or more write the escape byte 0xff and then the
        // count through WriteUInt16, so 300 ranges give 0xff followed by 300.
        if (this.Ranges.Count < 0xff)
        {
            writer.WriteByte((uint) this.Ranges.Count);
        }
        else
        {
            writer.WriteByte(0xff);
            writer.WriteUInt16((uint) this.Ranges.Count);
        }
        foreach (object current in this.Ranges)
        {
            ColorRange range = (ColorRange) current;
            writer.WriteBytes(range.Serialize());
        }
        return writer.Buffer.ToArray();
    }
}
