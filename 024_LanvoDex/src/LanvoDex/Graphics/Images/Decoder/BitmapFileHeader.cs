/*
 * Holds a bitmap file header; only FileSize and OffSet are public fields.
 */
namespace LanvoDex.Graphics.Images.Decoder
{
    public struct BitmapFileHeader
    {
        private string type;
        private bool valid;
        public long FileSize;
        private int[] reserved;

        public long OffSet;
    }
}
