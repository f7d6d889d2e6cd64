using System;
using System.Security;


internal class HeaderReader
{

    private BinaryInput input;
    private int bitsPerValue;
    
    private int valueCount;

    public HeaderReader(BinaryInput source, int bits, int count)
    {
        input = source;
        bitsPerValue = bits;
        valueCount = count;
    }

    internal byte ReadByte()
    {
        // 255 is returned when bitsPerValue is not 8, so callers cannot
        // tell a real 255 byte from a missing one; a failed read throws.
        byte result = 255;
        try
        {
            if (bitsPerValue == 8)
            {
                result = (byte)input.abru();
            }
        }
        catch (Exception)
        {
            throw;
        }
        return result;
    }

    internal DecodeBuffer ReadHeader()
    {
        DecodeBuffer result = new DecodeBuffer();
        // The four values are read in this fixed order from the input, so reordering these lines
        // changes which field gets which value.
        result.xxk = input.abro();
        result.xya = input.abro();
        result.xxl = input.abro();
        result.xyb = input.abro();
        return result;
    }
}
