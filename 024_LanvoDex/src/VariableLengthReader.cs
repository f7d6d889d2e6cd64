/*
 * Decodes a signed count from bits. Each true result of bitReader.ajsi() adds one, and the first
 * false ends the count. A nonzero count is then followed by one sign bit.
 */
using System.IO;

internal class VariableLengthReader
{
    private readonly BitReader bitReader;

    public VariableLengthReader(MemoryStream stream)
    {
        bitReader = new BitReader(stream, false);
    }

    public short ReadShort()
    {
        short result = 0;
        while (bitReader.ajsi())
        {
            result++;
        }

        // Zero has no sign bit, so the bits true, true, true, false, true read as -3, while a
        // single false reads as 0.
        if (result > 0 && bitReader.ajsi())
        {
            result *= -1;
        }

        return result;
    }
}
