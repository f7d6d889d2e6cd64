/*
 * Run types kept in the top byte of a uint, with Text at 0x01000000, and token identifiers with
 * None as zero.
 */
namespace RenvoNex.Implementation.IO.Plain
{
    internal enum PlainRunType : uint
    {
        Invalid = 0,
        QuotingLevel = 167772160,
        Text = 16777216
    }
    internal enum PlainTokenId
    {
        EncodingChange = 3,
        EndOfFile = 1,
        None = 0,
        Text = 2
    }
}
