/*
 * Reads a header-flag block and then an extended-flag block, in that order, from one reader.
 */
using System.IO;


internal class CombinedFlags : BinaryRecord
{
    private HeaderFlags headerFlags = new HeaderFlags();
    private ExtendedFlags extendedFlags = new ExtendedFlags();

    protected override void ReadContent(BinaryReader reader)
    {
        headerFlags.Load(reader);
        extendedFlags.Load(reader);
    }
}
