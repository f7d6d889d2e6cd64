/*
 * Converts WPF bitmaps to PNG bytes and back, so branding images can be stored as byte arrays.
 */
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;

namespace BRASATEC.Analysis.Simulation.Conjoint
{
    internal static class BitmapImageExtensions
    {
        /// <summary>
        /// Encodes the bitmap as a single-frame PNG and returns the whole stream's contents.
        /// </summary>
        public static byte[] ToByteArray(this BitmapImage bmp)
        {
            using (var ms = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(
                    BitmapFrame.Create(bmp));
                encoder.Save(ms);
                return ms.ToArray();
            }
        }

        public static BitmapImage ToBitmapImage(this byte[] bytes)
        {
            try
            {
                // Null or empty input gives null, and so does any decode failure caught below.
                if (bytes == null || bytes.Length == 0)
                    return null;

                var bmp = new BitmapImage();
                using (var ms = new MemoryStream(bytes))
                {
                    ms.Position = 0;
                    bmp.BeginInit();
                    bmp.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                    // OnLoad reads all the pixels during EndInit, so the stream can be closed when
                    // the using block ends without losing the image.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.UriSource = null;
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                }
                // Freezing makes the image read-only, which lets other threads use it.
                bmp.Freeze();
                return bmp;
            }
            catch
            {
                return null;
            }
        }
    }
}
