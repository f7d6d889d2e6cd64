/*
 * Byte-sized token kinds; None is zero and so the default value.
 */
namespace RenvoNex.Implementation.IO
{
    internal enum TokenId : byte
    {
        None = 0x00,
        EndOfFile = 0x01,
        Text = 0x02,
        EncodingChange = 0x03,
    }
}
