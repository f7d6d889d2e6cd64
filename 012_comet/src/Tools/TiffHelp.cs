// Written from its callers: TiffHelp, joins image files into one multi-page TIFF.
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;

namespace comet
{
    /// <summary>
    /// Joins image files into one multi-page TIFF.
    /// </summary>
    public static class TiffHelp
    {
        public static void JoinTiffImages(ArrayList imageFiles, string outFile, EncoderValue compressEncoder)
        {
            ImageCodecInfo codec = ImageCodecInfo.GetImageEncoders().First(c => c.MimeType == "image/tiff");
            var parameters = new EncoderParameters(2);
            parameters.Param[1] = new EncoderParameter(Encoder.Compression, (long)compressEncoder);
            Image first = null;
            try
            {
                foreach (string file in imageFiles)
                {
                    if (first == null)
                    {
                        first = Image.FromFile(file);
                        parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);
                        first.Save(outFile, codec, parameters);
                    }
                    else
                    {
                        using (Image page = Image.FromFile(file))
                        {
                            parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.FrameDimensionPage);
                            first.SaveAdd(page, parameters);
                        }
                    }
                }
                if (first != null)
                {
                    parameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.Flush);
                    first.SaveAdd(parameters);
                }
            }
            finally
            {
                if (first != null) first.Dispose();
            }
        }
    }
}
