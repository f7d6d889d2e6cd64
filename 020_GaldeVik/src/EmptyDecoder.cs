/*
 * A decoder whose Decode ignores its inputs and always returns -1.
 */
using System.Text;

internal class EmptyDecoder : DecoderBase
{
    public int Decode(BitStreamReader dataBits, ref int dataLength, ref StringBuilder strBuilder, int totalDataLength)
    {
        return -1;
    }
}
