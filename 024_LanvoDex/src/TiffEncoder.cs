using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Images;

/// <summary>
/// Represents the TIFF encoder class which gets required information to save an image as TIFF format. <seealso cref="TiffCompressionCore"/>
/// </summary>
internal class TiffEncoder : IDisposable
{
    #region Fields

    private static readonly Hashtable compressions;

    private TiffCompressionCore compression;

    private EncoderParameters encoderParameters;

    private Image stream = null;

    private bool disposeStream;
    #endregion

    #region Constructor/Deconstructor

    /// <summary>
    /// Initializes the <see cref="TiffEncoder"/> class.
    /// </summary>
    static TiffEncoder()
    {
        compressions = new Hashtable();

        // Keys are our "public" compression types (from TiffCompression). 
        // Values are the internal image compression codes (from EncoderValue).
        compressions.Add(TiffCompressionCore.None, EncoderValue.CompressionNone);
        compressions.Add(TiffCompressionCore.Rle, EncoderValue.CompressionRle);
        compressions.Add(TiffCompressionCore.Lzw, EncoderValue.CompressionLZW);
        compressions.Add(TiffCompressionCore.Ccitt3, EncoderValue.CompressionCCITT3);
        compressions.Add(TiffCompressionCore.Ccitt4, EncoderValue.CompressionCCITT4);
    }

    #endregion

    #region IDisposable Members
    /// <summary>
    /// If this encoder created its own image, make sure it is disposed.
    /// </summary>
    public void Dispose()
    {
        // If this encoder has an own image, then dispose it...
        if (this.stream != null && this.disposeStream)
        {
            this.stream.Dispose();
            this.stream = null;
        }

        GC.SuppressFinalize(this);
    }
    #endregion

    #region Methods

    /// <summary>
    /// Saves the first frame of the image to the stream
    /// </summary>
    /// <param name="image">image</param>
    /// <param name="stream">stream stream</param>
    /// <param name="tiffCompression">TiffCompression </param>
    /// <param name="multiFrame">whether further frames follow</param>
    public void Save(Bitmap image, Stream stream, TiffCompressionCore tiffCompression, bool multiFrame)
    {
        this.compression = tiffCompression;

        // Make the first frame.
        this.stream = EncodeFirstFrame(image, compression);
        this.disposeStream = !(this.stream == image);

        // Save the new file
        ImageCodecInfo encoder = ImageCodecRegistry.GetCodecInfo(ImageFormat.Tiff);
        encoderParameters = GetEncoderParameter(tiffCompression, multiFrame);
        this.stream.Save(stream, encoder, encoderParameters);
    }

    /// <summary>
    /// Adds a new frame to an existing image file
    /// </summary>
    /// <param name="image">image</param>
    public void AppendFrame(BitmapImage image)
    {
        Bitmap source = image.GetBitmap();
        Image image2 = EncodeFirstFrame(source, compression);

        // Add the new frame
        encoderParameters.Param[0] = new EncoderParameter(encoderParameters.Param[0].Encoder,
                                                          (long)EncoderValue.FrameDimensionPage);
        this.stream.SaveAdd(image2, encoderParameters);
        if (image2 != source)
        {
            image2.Dispose();
        }
    }

    /// <summary>
    /// Flushes the frames written so far
    /// </summary>
    public void Finish()
    {
        encoderParameters.Param[0] = new EncoderParameter(encoderParameters.Param[0].Encoder,
                                                          (long)EncoderValue.Flush);
        this.stream.SaveAdd(encoderParameters);
    }

    private static Bitmap EncodeFirstFrame(Bitmap image, TiffCompressionCore tiffCompression)
    {
        // CCITT compression needs a 1bpp image.
        if (tiffCompression == TiffCompressionCore.Ccitt3 || tiffCompression == TiffCompressionCore.Ccitt4)
        {
            if (!PlatformInfo.IsMono() && image.PixelFormat != PixelFormat.Format1bppIndexed)
            {
                image = new MonochromeConverter().ToMonochrome(image);
            }
        }
        return image;
    }

    private static EncoderParameters GetEncoderParameter(TiffCompressionCore tiffCompression, bool advanced)
    {
        EncoderParameter param0 = new EncoderParameter(Encoder.Compression,
                                                              (int)GetCompression(tiffCompression));
        EncoderParameters encoderParameters;
        if (advanced)
        {
            encoderParameters = new EncoderParameters(2);
            encoderParameters.Param[0] = new EncoderParameter(Encoder.SaveFlag, (int)EncoderValue.MultiFrame);
            //The first frame contains the information about the whole image.
            encoderParameters.Param[1] = param0;
            return encoderParameters;
        }
        encoderParameters = new EncoderParameters();
        encoderParameters.Param[0] = param0;
        return encoderParameters;
    }

    private static EncoderValue GetCompression(TiffCompressionCore tiffCompression)
    {
        return (EncoderValue)compressions[tiffCompression];
    }

    #endregion
}
