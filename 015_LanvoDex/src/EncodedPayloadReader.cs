/*
 * Adds nothing to EncodedPayload; its two constructors pass their arguments straight through.
 */
using System.Text;

internal class EncodedPayloadReader : EncodedPayload
{
    public EncodedPayloadReader(byte[] data)
        : base(data)
    {
    }

    public EncodedPayloadReader(byte[] data, Encoding encoding)
        : base(data, encoding)
    {
    }
}
