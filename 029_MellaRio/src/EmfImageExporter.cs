using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Saves a rendered bitmap to a stream in the requested image format.
/// </summary>
internal partial class EmfImageExporter : GraphicsWrapper
{
    #region Fields

    /// <summary>
    /// The rendered bitmap.
    /// </summary>
    private Bitmap m_bitmap;

    /// <summary>
    /// The output image format.
    /// </summary>
    private ImageFormat m_format;

    /// <summary>
    /// The converter settings.
    /// </summary>
    private ConverterSetting m_setting;

    /// <summary>
    /// The output stream.
    /// </summary>
    private Stream m_stream;

    /// <summary>
    /// The stream that receives the metafile.
    /// </summary>
    private Stream m_metafileStream;

    /// <summary>
    /// The object that paints the content.
    /// </summary>
    private IObjectReference m_objectReference;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EmfImageExporter"/> class.
    /// </summary>
    internal EmfImageExporter(Graphics graphics, Bitmap bitmap, ImageFormat format, ConverterSetting setting, Stream stream, IObjectReference objectReference)
        : base(graphics)
    {
        m_bitmap = bitmap;
        m_format = format;

        if (setting != null)
            m_setting = setting;
        else
            m_setting = new ConverterSetting();

        m_stream = stream;
        m_metafileStream = null;
        m_objectReference = objectReference;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Writes the bitmap to the output stream.
    /// </summary>
    public override void Prepare()
    {
        if (m_bitmap == null || m_stream == null)
            return;

        try
        {
            if (m_setting.UseMetafile)
            {
                m_metafileStream = new MemoryStream();
                Canvas canvas = EmfExportFactory.CreateExport(EmfExportFactory.ExportModeFlag, m_bitmap.Width, m_bitmap.Height, ImageFormat.Emf, null, m_metafileStream, m_objectReference);
                ((EmfExporter)canvas).m_directOutput = true;
                canvas.Prepare();
                SaveBitmap(m_bitmap, m_stream);
            }
            else
            {
                m_objectReference.Render();
                SaveBitmap(m_bitmap, m_stream);
            }
        }
        finally
        {
            Paint();
        }
    }

    /// <summary>
    /// Renders the content and returns the resulting bitmap.
    /// </summary>
    /// <returns>The rendered bitmap, or null when there is none.</returns>
    public override Bitmap CreateBitmap()
    {
        if (m_bitmap == null)
            return null;

        try
        {
            if (m_setting.UseMetafile)
            {
                m_metafileStream = new MemoryStream();
                Canvas canvas = EmfExportFactory.CreateExport(EmfExportFactory.ExportModeFlag, m_bitmap.Width, m_bitmap.Height, ImageFormat.Emf, null, m_metafileStream, m_objectReference);
                ((EmfExporter)canvas).m_directOutput = true;
                canvas.Prepare();
                return ScaleToDpi(m_bitmap);
            }

            m_objectReference.Render();
            return m_bitmap;
        }
        finally
        {
            Paint();
        }
    }

    /// <summary>
    /// Disposes the graphics object.
    /// </summary>
    public override void Paint()
    {
        if (Graphics != null)
        {
            Graphics.Dispose();
            Graphics = null;
        }
    }

    /// <summary>
    /// Disposes the bitmap.
    /// </summary>
    public override void Finish()
    {
        if (m_bitmap != null)
        {
            m_bitmap.Dispose();
            m_bitmap = null;
        }

        Paint();
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Saves the bitmap in the output format.
    /// </summary>
    private void SaveBitmap(Bitmap bitmap, Stream stream)
    {
        if (m_format == ImageFormat.Jpeg)
        {
            SaveJpeg(bitmap, stream);
            return;
        }

        if (m_format == ImageFormat.Tiff)
        {
            SaveTiff(bitmap, stream);
            return;
        }

        Bitmap scaled = ScaleToDpi(bitmap);
        scaled.Save(stream, m_format);
        scaled.Dispose();
    }

    /// <summary>
    /// Saves the bitmap as JPEG with the configured quality.
    /// </summary>
    private void SaveJpeg(Bitmap bitmap, Stream stream)
    {
        ConverterSetting setting = m_setting;

        if (setting.JPEGQuality < 0 || setting.JPEGQuality > 100)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 18));

        EncoderParameter quality = new EncoderParameter(Encoder.Quality, setting.JPEGQuality);
        ImageCodecInfo codec = GetEncoder(RecordTableEnumerator.b("", 18));
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = quality;

        Bitmap scaled = ScaleToDpi(bitmap);
        scaled.Save(stream, codec, parameters);
        scaled.Dispose();
    }

    /// <summary>
    /// Saves the bitmap as LZW compressed TIFF.
    /// </summary>
    private void SaveTiff(Bitmap bitmap, Stream stream)
    {
        Bitmap scaled = ScaleToDpi(bitmap);

        ImageCodecInfo codec = GetEncoder(RecordTableEnumerator.b("", 14));
        EncoderParameters parameters = new EncoderParameters(1);
        parameters.Param[0] = new EncoderParameter(Encoder.Compression, (long)EncoderValue.CompressionLZW);

        scaled.Save(stream, codec, parameters);
        scaled.Dispose();
    }

    /// <summary>
    /// Redraws the metafile at the configured resolution.
    /// </summary>
    /// <param name="bitmap">The source bitmap.</param>
    /// <returns>The scaled bitmap, or the source when no metafile is used.</returns>
    internal Bitmap ScaleToDpi(Bitmap bitmap)
    {
        ConverterSetting setting = m_setting;
        Stream metafile = m_metafileStream;

        if (!setting.UseMetafile || metafile == null)
            return bitmap;

        metafile.Seek(0L, SeekOrigin.Begin);
        Image image = Image.FromStream(metafile);

        int width = (int)(image.Width * setting.XDpi / Graphics.DpiX + 0.5f);
        int height = (int)(image.Height * setting.YDpi / Graphics.DpiY + 0.5f);

        Bitmap result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        result.SetResolution((float)setting.XDpi, (float)setting.YDpi);

        using (Graphics graphics = Graphics.FromImage(result))
        {
            graphics.DrawImage(image, 0, 0, result.Width, result.Height);
        }

        metafile.Close();

        if (bitmap != null)
            bitmap.Dispose();

        return result;
    }

    /// <summary>
    /// Finds the image encoder for the specified mime type.
    /// </summary>
    private ImageCodecInfo GetEncoder(string mimeType)
    {
        ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

        for (int i = 0; i < encoders.Length; i++)
        {
            if (encoders[i].MimeType == mimeType)
                return encoders[i];
        }

        return null;
    }

    #endregion
}
