// Page images for DocDocumentViewer.SaveImage, which hands WPF bitmaps to its callers where the library's page-image export
// (Document.SaveToImages) gives System.Drawing images: each image is written to PNG and read back as a frozen WPF bitmap
// (as 066's PdfPage.ToBitmapSource).
using System.IO;
using System.Windows.Media.Imaging;

namespace Spire.DorveLioer.Wpf
{
    internal static class PageImages
    {
        internal static BitmapSource ToBitmapSource(System.Drawing.Image picture)
        {
            if (picture == null)
            {
                return null;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                picture.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage result = new BitmapImage();
                result.BeginInit();
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = stream;
                result.EndInit();
                result.Freeze();
                return result;
            }
        }

        internal static BitmapSource[] ToBitmapSources(System.Drawing.Image[] pictures)
        {
            if (pictures == null)
            {
                return null;
            }
            BitmapSource[] result = new BitmapSource[pictures.Length];
            for (int i = 0; i < pictures.Length; i++)
            {
                result[i] = ToBitmapSource(pictures[i]);
            }
            return result;
        }
    }
}
