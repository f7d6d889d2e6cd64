/*
 * Passes the bytes, and optionally an encoding, straight to PayloadBase.
 */
using System.Text;

internal class EncodedPayload : PayloadBase
{
    public EncodedPayload(byte[] data) : base(data)
    {
    }

    public EncodedPayload(byte[] data, Encoding encoding) : base(data, encoding)
    {
    }
}
