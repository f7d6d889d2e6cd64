/*
 * Holds one column's level, title, offset and width, copies itself through Clone, and computes a
 * character count for the column in ComputeLength. The parameterless constructor sets level 1,
 * width 720, offset 0 and a title taken from FormatsExport.b. The four-argument constructor
 * applies the same defaults first and then overwrites all four fields with its arguments.
 */
using System;

internal class ExportColumn : ICloneable
{
    private int level;
    private string title;
    private int offset;
    private int width;

    public ExportColumn()
    {
        int key = 17;
        this.level = 1;
        this.title = Spire.DataExport.Common.FormatsExport.b("1607|;Ì_h XlA#E\u0001\u0003M9E3|2ß\u0010», ŖRm Z!$w", key);
        this.width = 720;
    }

    public ExportColumn(int level, string title, int offset, int width)
    {
        int key = 12;
        this.level = 1;
        this.title = Spire.DataExport.Common.FormatsExport.b("1607|;Ì", key);
        this.width = 720;
        this.level = level;
        this.title = title;
        this.offset = offset;
        this.width = width;
    }

    public object Clone()
    {
        // Builds a new column from the four current values; the copy holds the same title string
        // reference, which is immutable.
        return new ExportColumn(this.get_Level(), this.get_Title(), this.get_Offset(), this.get_Width());
    }

    public int get_Level()
    {
        return this.level;
    }

    public void set_Level(int value)
    {
        this.level = value;
    }

    public string get_Title()
    {
        return this.title;
    }

    public void set_Title(string value)
    {
        this.title = value;
    }

    public int get_Offset()
    {
        return this.offset;
    }

    public void set_Offset(int value)
    {
        this.offset = value;
    }

    public int get_Width()
    {
        return this.width;
    }

    public void set_Width(int value)
    {
        this.width = value;
    }

    /// <summary>
    /// For each of level, title, offset and width in turn, adds the length of a string from
    /// FormatsExport.b less 3 plus the character count of that value's text, then adds 2. With the
    /// defaults, level 1 and offset 0 add one character each and width 720 adds three. A negative
    /// number adds its minus sign, and a null title throws NullReferenceException.
    /// </summary>
    public int ComputeLength()
    {
        int key = 14;
        return Spire.DataExport.Common.FormatsExport.b("1607|;Ì_h XlA#E\u0001\u0003M9E3|2ß\u0010», ŖRm Z!$w", key).Length - 3 + this.level.ToString().Length + Spire.DataExport.Common.FormatsExport.b("1607|;Ì_h XlA#E\u0001\u0003M9E3|2^l" + '\0' + "\u001e", key).Length - 3 + this.title.Length + Spire.DataExport.Common.FormatsExport.b("1607|;Ì_h XlA#E\u0001\u0003M9E3|2ß\u0010» ,\u001c|ëK", key).Length - 3 + this.offset.ToString().Length + Spire.DataExport.Common.FormatsExport.b("1607|;Ì_h XlA#E\u0001\u0003M9E3|2Ë 20O0Ì_~/p", key).Length - 3 + this.width.ToString().Length + 2;
    }
}
