using System;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class spr᩶
{
    #region Fields

    private const Int32 EM_FORMATRANGE = 1081;
    private const Int32 EM_DISPLAYBAND = 1075;
    private const int EM_SETEDITSTYLE = 1228;
    private const int editStyleFlags = 4;
    private static readonly Type thisLock = typeof(spr᩶);
    private static Rectangle contentsResizedRectangle;

    #endregion
    #region Constructors

    static spr᩶()
    {
    }

    private spr᩶()
    {
    }
    #endregion
    #region Methods

    public static System.Drawing.Image ᜀ(string Text, float width, float height, PdfImageType imageType)
    {
        return ᜀ(Text, width, height, imageType, null);
    }

    public static System.Drawing.Image ᜀ(string Text, float width, float height, PdfImageType imageType, LanvoDex.Graphics.PdfStringFormat format)
    {
        if (Text == null)
            throw new ArgumentNullException("");

        Image returnImage;
        lock (thisLock)
        {
            width = (float)Math.Ceiling(width) + 0;
            height = (float)Math.Ceiling(height) + 0;

            contentsResizedRectangle = Rectangle.Empty;

            using (spra r = new spra())
            {
                #region Init RichTextBox
                r.AutoSize = true;
                r.AcceptsTab = true;
                r.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                r.BackColor = System.Drawing.Color.FromArgb(255, System.Drawing.Color.White);

                /* changing the RTF property later deletes this RTF.
                 * therefore we should do it now before changing other
                 * properties */
                r.Rtf = string.Empty;

                // we need this event to get the size of the RTF
                r.ContentsResized += new ContentsResizedEventHandler(r_ContentsResized);

                /* we need to show the rtfbox at least a little otherwise we will
                 * not receive the ContentsResized event */
                r.Bounds = new System.Drawing.Rectangle(0, 0, (int)width, 1);
                #endregion

                #region WordWrap
                if (format != null && format.WordWrap == PdfWordWrapType.None)
                {
                    r.WordWrap = false;
                }

                replaceStringText(r, Text);

                // If no size has been reported yet, set the text again to get the ContentsResized event
                if (contentsResizedRectangle.IsEmpty)
                {
                    replaceStringText(r, string.Empty);
                    replaceStringText(r, Text);
                }
                #endregion

                // if text alignment defined
                bool reAlignment = false;
                #region text alignment
                if (format != null)
                {
                    var textAlignment = format.Alignment;

                    switch (textAlignment)
                    {
                        case PdfTextAlignment.Center:
                            r.SelectAll();
                            r.ᜀ(TextAlign.Center);
                            reAlignment = true;
                            break;
                        case PdfTextAlignment.Right:
                            r.SelectAll();
                            r.ᜀ(TextAlign.Right);
                            reAlignment = true;
                            break;

                        case PdfTextAlignment.Justify:
                            r.SelectAll();
                            r.ᜀ(TextAlign.Justify);
                            reAlignment = true;
                            break;
                    }
                }

                if (reAlignment)
                    replaceRTFText(r);
                #endregion

                #region Recalculate width and height
                if (width <= 0 || height <= 0)
                {
                    if (width == 0)
                        width = 1f;
                    if (height <= 0)
                        height = contentsResizedRectangle.Height;
                }
                #endregion


                #region how to draw
                spr᷋.SendMessage(r.Handle, EM_SETEDITSTYLE, new IntPtr(editStyleFlags), new IntPtr(editStyleFlags));
                returnImage = ImageOfRichTextBox(r, width, height, imageType);
                return returnImage;
                #endregion
            }
        }
    }

    static Image ImageOfRichTextBox(RichTextBox r, float width, float height, PdfImageType imageType)
    {
        Image returnImage;

        if (r == null)
            throw new ArgumentNullException("r");

        else
        {
            if (imageType == PdfImageType.Metafile)
                returnImage = getMetafileImageOfRichTextBox(r, width, height);
            else
                returnImage = getBitmapImageOfRichTextBox(r, width, height);
        }
        return returnImage;
    }

    static Image getMetafileImageOfRichTextBox(RichTextBox r, float width, float height)
    {
        if (r == null)
            throw new ArgumentNullException("r");

        MemoryStream stream = new MemoryStream();

        IntPtr temphDC = spr᷋.CreateDC("DISPLAY", null, null, IntPtr.Zero);
        // Create a RectangleF representing the bounds of the metafile. The bounds passed to the Metafile contructor 
        // is in Pixels. so using base.Width and base.Height does not work correctly. We need to take the system's 
        // graphics settings into account here. Note from the MSDN:
        // "The width and height of the metafile.
        //     The dimensions are
        //    in pixels if frameUnit is MetafileFrameUnit.Pixel; the dimensions are in 0.01 millimeter units 
        //    if frameUnit is MetafileFrameUnit.GdiCompatible."
        RectangleF rectangleFBounds = new RectangleF(0, 0, width, height);

        Metafile metafile = new Metafile(stream, temphDC, rectangleFBounds, MetafileFrameUnit.Pixel, EmfType.EmfOnly);

        // create a new graphics context from the metafile.
        Graphics graphics = System.Drawing.Graphics.FromImage(metafile);
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

        // get the HDC
        IntPtr HDC = graphics.GetHdc();

        // Paint the text
        RTFPaint(r, HDC, rectangleFBounds);

        // Release the HDC
        graphics.ReleaseHdc(HDC);

        // dispose the graphics
        graphics.Dispose();

        spr᷋.DeleteDC(temphDC);

        stream.Close();

        return metafile;
    }

    internal static Image ᜀ(spra r, float width, float height)
    {
        if (r == null)
            throw new ArgumentNullException("r");

        MemoryStream stream = new MemoryStream();

        IntPtr temphDC = spr᷋.CreateDC("DISPLAY", null, null, IntPtr.Zero);
        r.RightMargin = (int)width - 5;
        RectangleF rectangleFBounds = new RectangleF(0, 0, width, height);

        Metafile metafile = new Metafile(stream, temphDC, rectangleFBounds, MetafileFrameUnit.Pixel, EmfType.EmfOnly);

        // create a new graphics context from the metafile.
        Graphics graphics = System.Drawing.Graphics.FromImage(metafile);
        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

        // get the HDC
        IntPtr HDC = graphics.GetHdc();

        // Paint the text
        RTFPaint(r, HDC, rectangleFBounds);

        // Release the HDC
        graphics.ReleaseHdc(HDC);

        // dispose the graphics
        graphics.Dispose();

        spr᷋.DeleteDC(temphDC);

        stream.Close();

        return metafile;
    }

    static Image getBitmapImageOfRichTextBox(RichTextBox r, float width, float height)
    {
        if (r == null)
            throw new ArgumentNullException("r");

        RectangleF rectf = new RectangleF(0, 0, width, height);
        Bitmap bitmap = new Bitmap((int)width, (int)height);
        Graphics g = System.Drawing.Graphics.FromImage(bitmap);
        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
        IntPtr HDC = g.GetHdc();

        // Paint the text
        RTFPaint(r, HDC, rectf);

        // Release the HDC
        g.ReleaseHdc(HDC);

        // dispose the graphics
        g.Dispose();

        return bitmap;
    }

    static void RTFPaint(RichTextBox r, IntPtr hDC, RectangleF bounds)
    {
        if (r == null)
            throw new ArgumentNullException("r");

        CHARRANGE cr = new CHARRANGE();
        cr.cpMin = 0;
        cr.cpMax = r.TextLength;

        // Take into account resolution
        var xDpiResolution = spr᷋.GetDeviceCaps(hDC, 88); // LOGPIXELSX = 88
        var yDpiResolution = spr᷋.GetDeviceCaps(hDC, 90); // LOGPIXELSY = 90
        var safeBounds = ToSafeRect(bounds, xDpiResolution, yDpiResolution);

        RECT rc = new RECT();
        rc.left = ToTwips(safeBounds.Left);
        rc.top = ToTwips(safeBounds.Top);
        rc.right = ToTwips(safeBounds.Width);
        rc.bottom = ToTwips(safeBounds.Height);

        FORMATRANGE fr = new FORMATRANGE();
        fr.chrg = cr;
        fr.hdc = hDC;
        fr.hdcTarget = hDC;
        fr.rc = rc;
        fr.rcPage = rc;

        IntPtr wParam = new IntPtr(0);
        IntPtr lParam = new IntPtr(0);
        spr᷋.SendMessage(r.Handle, EM_FORMATRANGE, wParam, lParam);

        lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
        Marshal.StructureToPtr(fr, lParam, false);
        spr᷋.SendMessage(r.Handle, EM_FORMATRANGE, wParam, lParam);
        Marshal.FreeCoTaskMem(lParam);

        RECT finalDevice = new RECT(rc.left, rc.top, rc.right, rc.bottom);
        IntPtr finalDeviceLParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(finalDevice));
        Marshal.StructureToPtr(finalDevice, finalDeviceLParam, false);
        spr᷋.SendMessage(r.Handle, EM_DISPLAYBAND, new IntPtr(0), finalDeviceLParam);
        Marshal.FreeCoTaskMem(finalDeviceLParam);

        wParam = new IntPtr(0);
        lParam = new IntPtr(0);
        spr᷋.SendMessage(r.Handle, EM_FORMATRANGE, wParam, lParam);
    }

    private static int ToTwips(int pixelValue)
    {
        return (int)(pixelValue * 1440f);
    }
    private static int ToTwips(float pixelValue)
    {
        return (int)(pixelValue * 1440f);
    }

    static RectangleF ToSafeRect(RectangleF rect, float xDpiResolution, float yDpiResolution)
    {
        var left = rect.X / xDpiResolution;
        var top = rect.Y / yDpiResolution;

        var width = rect.Width / xDpiResolution;
        var height = rect.Height / yDpiResolution;

        return new RectangleF(left, top, width, height);
    }

    #endregion

    #region Inner structures and delegates

    [ StructLayout( LayoutKind.Sequential )]
    struct RECT
    {
        public RECT(int left_, int top_, int right_, int bottom_)
        {
            left = left_;
            top = top_;
            right = right_;
            bottom = bottom_;
        }

        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    struct CHARRANGE
    {
        public int cpMin;         //First character of range (0 for start of doc)
        public int cpMax;           //Last character of range (-1 for end of doc)
    }

    [StructLayout(LayoutKind.Sequential)]
    struct FORMATRANGE
    {
        public IntPtr hdc;             //Actual DC to draw on
        public IntPtr hdcTarget;       //Target DC for determining text formatting
        public RECT rc;                //Region of the DC to draw to (in twips)
        public RECT rcPage;            //Region of the whole DC (page size) (in twips)
        public CHARRANGE chrg;         //Range of text to draw (see earlier declaration)
    }

    #endregion

    /// it is hacks for concurrence of setting RTF and Aligments
    private static void replaceRTFText(spra richTextBox)
    {
        var richTextBoxRtf = richTextBox.Rtf;
        replaceStringText(richTextBox, string.Empty);
        replaceStringText(richTextBox, richTextBoxRtf);
    }

    public static bool ᜀ(string text)
    {
        text = text.Trim('\0', '\r', '\n', ' ', '\t');
        return text.StartsWith("{\\rtf") && text.EndsWith("}");
    }

    static void replaceStringText(RichTextBox richTextBox, string value)
    {
        if (richTextBox == null)
            throw new ArgumentNullException("richTextBox");
        else if (value == null)
            throw new ArgumentNullException("value");
        else if (ᜀ(value))
            richTextBox.Rtf = value;
        else
            richTextBox.Text = value;
    }

    static void r_ContentsResized(object sender, ContentsResizedEventArgs e)
    {
        lock (thisLock)
        {
            contentsResizedRectangle = e.NewRectangle;
        }
    }
}
