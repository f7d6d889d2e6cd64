/*
 * Base for font glyph records holding a contour count and bounding box, where Read picks the
 * simple or composite subclass from the stream.
 */
using System;

abstract class Glyph
{
    public Int16 NumberOfContours;

    public Int16 XMax;

    public Int16 XMin;

    public Int16 YMax;

    public Int16 YMin;

    public bool IsEmpty
    { 
        get 
        {
            return NumberOfContours == 0;
        } 
    }

    /// <summary>
    /// Writes the header as count, XMin, YMin, XMax, YMax.
    /// </summary>
    public virtual void Write(FontWriter output)
    {
        output.WriteInt16(NumberOfContours);
        output.WriteInt16(XMin);
        output.WriteInt16(YMin);
        output.WriteInt16(XMax);
        output.WriteInt16(YMax);
    }

    public static Glyph Read(FontReader reader)
    {
        // Peeks the count and rewinds two bytes so the subclass reads the header from its start;
        // only a negative count selects a composite glyph.
        Int16 kod = reader.ReadInt16();
        reader.GetBaseStream().Position -= 2;

        if (kod < 0)
        {
            return CompositeGlyph.Read(reader);
        }
        else
        {
            return SimpleGlyph.Read(reader);
        }
    }
}
