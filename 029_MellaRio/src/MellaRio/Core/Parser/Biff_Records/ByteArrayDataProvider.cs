// Class held by no folder: the data provider over a caller's byte array (reads and writes go to that array,
// as the BIFF readers fill the buffer and parse it in place), written from its callers.
namespace MellaRio.Core.Parser.Biff_Records
{
    internal class ByteArrayDataProvider : DataProvider
    {
        public ByteArrayDataProvider(byte[] data)
            : base(data)
        {
        }
    }
}
