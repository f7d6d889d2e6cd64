/*
 * Renders a workbook object into an enhanced metafile written to the stream given at construction,
 * or into a PNG when ImageRecordFactory.HasTransparentFill reports a transparent fill. Prepare
 * creates the drawing target, hands its Graphics to the base wrapper and calls Render on the
 * converted object. It then flushes the target and rescales the EMF header to the configured DPI
 * through M_AutoAdjustMetafile. When resampling is on and direct output is off, the first pass
 * goes to a memory stream, and a second pass redraws it at the scaled size into the output. Paint
 * and Finish dispose the Graphics.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;

/// <summary>
/// Represents the class which tools convert a Excel file into Emf
/// </summary>
internal partial class EmfExporter : GraphicsWrapper
{
    #region Fields
    /// <summary>
    /// Static, so the value chosen by the most recent Prepare call is shared by every instance.
    /// </summary>
    private static EmfType emfType = EmfType.EmfOnly;
    private int m_width;
    private int m_height;
    private ConverterSetting Converter;
    private Stream m_files;
    private IObjectReference m_converstionBook;
    internal bool m_directOutput;
    #endregion

    #region construction
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="iWidth">the width of the new metafile</param>
    /// <param name="iHeight">the height of the new metafile</param>
    /// <param name="converter">The setting of converter</param>
    /// <param name="imageStream">new metafile</param>
    /// <param name="conver">The converted object</param>
    internal EmfExporter(int iWidth, int iHeight, ConverterSetting converter, Stream imageStream, IObjectReference conver)
    {
        m_files = imageStream;
        m_width = iWidth;
        m_height = iHeight;
        // A null setting is replaced with defaults, so later reads of SaveFormat, ResampleAtDpi
        // and the DPI values need no null checks.
        if (converter == null)
            converter = new ConverterSetting();

        Converter = converter;
        m_converstionBook = conver;
    }
    #endregion

    #region methods

    public override void Prepare()
    {
        //some member variables
        MemoryStream stream;
        Bitmap tool;
        Graphics toolSrc;
        IntPtr hd;

        Metafile mfTarget;
        Graphics Grp = null;
        bool isA_SameName;
        if (m_files == null)
            return;

        stream = null;
        tool = null;
        toolSrc = null;
        hd = IntPtr.Zero;
        mfTarget = null;
        isA_SameName = false;
        try
        {
            // A 1 by 1 bitmap supplies the device context that the Metafile constructors use as
            // their reference device; the context is released in the finally block.
            tool = new Bitmap(1, 1);
            toolSrc = Graphics.FromImage(tool);

            hd = toolSrc.GetHdc();
            ShapeStyle5 excelToImg = m_converstionBook as ShapeStyle5;

            // EMF+ records are used only when EMF+ output was requested and the object is a page
            // preview or chart view; anything else gets plain EMF.
            if (Converter.SaveFormat == BuiltinFormat.EmfPlus &&
                (m_converstionBook is PagePreview || m_converstionBook is ChartView))
                emfType = EmfType.EmfPlusOnly;
            else
                emfType = EmfType.EmfOnly;

            if (excelToImg != null && excelToImg.Rotation() != 0)
            {
                int columnWidth = excelToImg.Rotation();
                if (excelToImg.Style != CellErrorValue.Texture &&
                    excelToImg.Style != CellErrorValue.Picture)
                {
                    // GetRotatedSize overwrites m_width and m_height with the size of the rotated
                    // shape; textured and picture fills keep the unrotated size.
                    ImageRecordFactory.GetRotatedSize(
                        columnWidth,
                        m_width,
                        m_height,
                        out m_width,
                        out m_height
                        );
                }
            }

            RectangleF bounds = new RectangleF(0, 0, m_width, m_height);
            if (!m_directOutput && Converter.ResampleAtDpi)
            {
                stream = new MemoryStream();
                mfTarget = new Metafile(stream, hd, bounds, MetafileFrameUnit.Pixel, emfType);
            }
            else if (excelToImg == null)
            {
                mfTarget = new Metafile(m_files, hd, bounds, MetafileFrameUnit.Pixel, emfType);
            }
            else
            {
                bool isTranslucent = false;
                if (excelToImg.Style == CellErrorValue.Solid ||
                    excelToImg.Style == CellErrorValue.Gradient)
                {
                    Color fillColor = excelToImg.GetFill().GetColor();
                    // Only a partly transparent fill counts as translucent. Alpha 128 does; 255 is
                    // opaque, and 0 falls through to the HasTransparentFill check.
                    if (fillColor.A != 255)
                    {
                        Color backColor = excelToImg.GetFill().GetColor();
                        isTranslucent = backColor.A != 0;
                    }
                }

                if (isTranslucent)
                    mfTarget = new Metafile(m_files, hd, bounds, MetafileFrameUnit.Pixel, EmfType.EmfPlusOnly);
                else if (ImageRecordFactory.HasTransparentFill(excelToImg))
                    tool = new Bitmap(m_width, m_height);
                else
                    mfTarget = new Metafile(m_files, hd, bounds, MetafileFrameUnit.Pixel, emfType);
            }

            if (mfTarget != null)
            {
                this.Graphics = Graphics.FromImage(mfTarget);
            }
            else
            {
                this.Graphics = Graphics.FromImage(tool);
                this.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                this.Graphics.FillRectangle(new SolidBrush(Color.Transparent), new Rectangle(0, 0, m_width, m_height));
            }

            SetHost(new GraphicsMeasurer(this.Graphics));
            this.Graphics.FillRectangle(new SolidBrush(Color.Empty), 0, 0, m_width, m_height);
            m_converstionBook.Render();
        }
        finally
        {
            // Disposing the metafile flushes its content into its stream. When no metafile was
            // made, the bitmap is written as PNG instead, and the flag keeps the EMF header step
            // from running on PNG bytes.
            if (mfTarget != null)
            {
                mfTarget.Dispose();
            }
            else
            {
                isA_SameName = true;
                tool.Save(m_files, ImageFormat.Png);
            }
            if (hd != IntPtr.Zero) toolSrc.ReleaseHdc(hd);
            if (toolSrc != null)
            {
                toolSrc.Dispose();
            }
            if (tool != null)
            {
                tool.Dispose();
            }
            // When resampling, the memory stream is rewound for the second pass; otherwise the
            // output header is rescaled and the output stream rewound.
            if (!m_directOutput && Converter.ResampleAtDpi)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }
            else
            {
                if (!isA_SameName)
                {
                    M_AutoAdjustMetafile(m_files);
                }
                this.m_files.Seek(0, SeekOrigin.Begin);
            }
            Paint();
        }

        // The second pass runs only when resampling, and only if the first pass filled a memory
        // stream.
        if (m_directOutput || !Converter.ResampleAtDpi || stream == null)
            return;

        try
        {
            tool = new Bitmap(1, 1);
            toolSrc = Graphics.FromImage(tool);
            hd = toolSrc.GetHdc();

            Image Img_Src = Image.FromStream(stream);

            // Scales the first-pass size by the target DPI over the reference resolution, then
            // rounds. A width of 200 with XDpi 192 and a 96 dpi reference gives 400.5, stored as
            // 400.
            int w = (int)(Img_Src.Width * Converter.XDpi / tool.HorizontalResolution + 0.5f);
            int h = (int)(Img_Src.Height * Converter.YDpi / tool.VerticalResolution + 0.5f);

            mfTarget = new Metafile(m_files, hd, new RectangleF(0, 0, w, h), MetafileFrameUnit.Pixel, emfType);
            Grp = Graphics.FromImage(mfTarget);
            Grp.DrawImage(Img_Src, 0, 0, w, h);
        }
        finally
        {
            if (mfTarget != null)
            {
                mfTarget.Dispose();
            }
            if (hd != IntPtr.Zero) toolSrc.ReleaseHdc(hd);
            if (toolSrc != null)
            {
                toolSrc.Dispose();
            }
            if (tool != null)
            {
                tool.Dispose();
            }

            // The rescaled metafile is written to m_files, so its header is adjusted there and the
            // stream rewound for the caller.
            M_AutoAdjustMetafile(m_files);
            this.m_files.Seek(0, SeekOrigin.Begin);

            if (Grp != null)
            {
                Grp.Dispose();
                Grp = null;
            }
            if (stream != null)
            {
                stream.Close();
                stream = null;
            }
        }
    }

    /// <summary>
    /// Adjust the size of the metafile,make it fit the size setting
    /// </summary>
    /// <param name="metaStream">The Metafile stream</param>
    private void M_AutoAdjustMetafile(Stream metaStream)
    {
        // Reads the EMF header: the bounds rectangle at offset 8, the frame rectangle at 24, and
        // the device size in pixels and in millimeters at 72 and 80. Pixels divided by inches
        // gives the reference DPI, and dividing that by the target DPI gives a factor. Both
        // rectangles are multiplied by the factor and the device size is divided by it. For
        // example, 1920 pixels over 508 mm is 96 dpi; with XDpi 192 the factor is 0.5, so a right
        // bound of 1000 becomes 500 and the device width becomes 3840.
        byte[] b;
        #region orig emf file
        metaStream.Seek(8, SeekOrigin.Begin);
        b = new byte[16];
        metaStream.Read(b, 0, 16);

        int souLeft = BitConverter.ToInt32(b, 0);
        int souTop = BitConverter.ToInt32(b, 4);
        int souRight = BitConverter.ToInt32(b, 8);
        int souBottom = BitConverter.ToInt32(b, 12);

        metaStream.Seek(24, SeekOrigin.Begin);
        b = new byte[16];
        metaStream.Read(b, 0, 16);
        int frameLeft = BitConverter.ToInt32(b, 0);
        int frameTop = BitConverter.ToInt32(b, 4);
        int frameRight = BitConverter.ToInt32(b, 8);
        int frameBottom = BitConverter.ToInt32(b, 12);

        metaStream.Seek(72L, SeekOrigin.Begin);

        b = new byte[8];
        metaStream.Read(b, 0, 8);
        int deviceWidth = BitConverter.ToInt32(b, 0);
        int deviceHeight = BitConverter.ToInt32(b, 4);

        b = new byte[8];
        metaStream.Read(b, 0, 8);
        int referenceWidth = BitConverter.ToInt32(b, 0);
        int referenceHeight = BitConverter.ToInt32(b, 4);

        float deviceToReferenceWidth = deviceWidth / (referenceWidth / 25.4f);
        float deviceToReferenceHeight = deviceHeight / (referenceHeight / 25.4f);

        float resoBX = deviceToReferenceWidth / this.Converter.XDpi;
        float resoBY = deviceToReferenceHeight / this.Converter.YDpi;
        #endregion

        #region dest emf file

        // The new values go to m_files, which every caller in this class also passes as
        // metaStream.
        m_files.Seek(8, SeekOrigin.Begin);

        this.m_files.Write(BitConverter.GetBytes((int)(souLeft * resoBX)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(souTop * resoBY)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(souRight * resoBX)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(souBottom * resoBY)), 0, 4);

        this.m_files.Write(BitConverter.GetBytes((int)(frameLeft * resoBX)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(frameTop * resoBY)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(frameRight * resoBX)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(frameBottom * resoBY)), 0, 4);


        m_files.Seek(72L, SeekOrigin.Begin);

        this.m_files.Write(BitConverter.GetBytes((int)(deviceWidth / resoBX)), 0, 4);
        this.m_files.Write(BitConverter.GetBytes((int)(deviceHeight / resoBY)), 0, 4);
        #endregion
    }


    public override Bitmap CreateBitmap()
    {
        // Bitmap output is not supported by this exporter.
        throw new InvalidOperationException("NoUse");
    }

    public override void Paint()
    {
        // Because Graphics is checked and then set to null, repeat calls from both Prepare and
        // Finish do nothing after the first.
        if (this.Graphics != null)
        {
            this.Graphics.Dispose();
            this.Graphics = null;
        }
    }

    public override void Finish()
    {
        Paint();
    }

    #endregion
}
