using System;

internal class RecordReader
{
    // Fields
    private FontDataReader2 reader;
    private int format;
    private int length;

    // Constructors
    public RecordReader(FontDataReader2 reader, int format, int length)
    {
        this.reader = reader;
        this.format = format;
        this.length = length;
    }

    // Methods
    internal byte ReadByte()
    {
        // 255 is returned when format is not 8, so callers cannot tell a stored 255 from an
        // absent byte; a failed read throws.
        byte result = (byte)255;
        try
        {
            if (format == 8)
            {
                result = (byte)reader.ᜄ();
            }
        }
        catch (Exception)
        {
            throw;
        }
        return result;
    }

    internal DataBlock ReadBlock()
    {
        DataBlock block = new DataBlock();
        // The four reads fill Value1, Value17, Value2, Value18 in that order, and reordering them
        // changes which field receives each number.
        block.Value1 = reader.ᜀ();
        block.Value17 = reader.ᜀ();
        block.Value2 = reader.ᜀ();
        block.Value18 = reader.ᜀ();
        return block;
    }
}
