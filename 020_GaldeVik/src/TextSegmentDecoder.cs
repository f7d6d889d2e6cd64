/*
 * Reads one text segment from a bit stream. The bit width of its length field comes from
 * StreamCodec.SelectCode(4, version), and that many 8-bit characters follow.
 */
using System.Collections;
using System.Text;

internal class TextSegmentDecoder : BaseHandler
{
    internal override int Process(BitStreamReader reader, ref int position, ref StringBuilder output, int mode, int version, ref bool done, ref ArrayList segments)
    {
        int num = reader.ReadBits(StreamCodec.SelectCode(4, version));
        char[] array = new char[num];
        for (int i = 0; i < num; i++)
        {
            array[i] = (char)reader.ReadBits(8);
        }
        // The same characters go both into the output text and, as a char array, into segments.
        output.Append(new string(array));
        segments.Add(array);
        // Always returns 0; position and done are left unchanged.
        return 0;
    }
}
