/*
 * Renders RTF or plain text to an image by loading it into a hidden HtmlRichTextBox and having the
 * control format itself into a device context. RenderTextImage sets up the box while holding a
 * lock on the shared type object. The ContentsResized handler stores the content size in the
 * static z_rectAutoSize; RenderTextImage then applies alignment and draws into either a Bitmap or
 * an EMF Metafile. Rtf does the drawing: it scales the target rectangle to twips and sends
 * format-range and display-band messages. Because z_rectAutoSize is static, all renders are
 * serialized on that one lock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using LanvoDex.Graphics;

internal class RichTextImageRenderer
{
    // Fields
    private const int EM_FORMATRANGE = 0x0439;
    private const int EM_DISPLAYBAND = 0x0433;
    private const int EM_SETEDITSTYLE = 0x04CC;
    private const int SES_EXTENDBACKCOLOR = 4;
    /// <summary>
    /// Lock object shared by RenderTextImage and the resize handler, so access to z_rectAutoSize is
    /// serialized.
    /// </summary>
    private static readonly System.Type type;
    /// <summary>
    /// Content size from the last ContentsResized event; Empty means no event has fired for the
    /// current render.
    /// </summary>
    private static System.Drawing.Rectangle z_rectAutoSize;

    // Methods
    static RichTextImageRenderer()
    {
        RichTextImageRenderer.type = typeof(RichTextImageRenderer);
    }

    private RichTextImageRenderer()
    {
    }

    public static Image RenderTextImage(string rtf, float width, float height, PdfImageType imageType)
    {
        return RenderTextImage(rtf, width, height, imageType, null);
    }

    public static Image RenderTextImage(string rtf, float width, float height, PdfImageType imageType, PdfStringFormat format)
    {
        Image image;
        if (rtf == null)
        {
            throw new ArgumentNullException();
        }

        lock (type)
        {
            // Rounded up so the integer bounds below keep a partial pixel, e.g. 100.2 becomes 101.
            width = (float)Math.Ceiling((double)width);
            height = (float)Math.Ceiling((double)height);
            z_rectAutoSize = Rectangle.Empty;
            HtmlRichTextBox box = new HtmlRichTextBox();
            try
            {
                bool flag = false;
                box.AutoSize = true;
                box.AcceptsTab = true;
                box.BorderStyle = BorderStyle.FixedSingle;
                box.BackColor = System.Drawing.Color.FromArgb(0xff, System.Drawing.Color.White);
                box.Rtf = string.Empty;
                box.ContentsResized += new ContentsResizedEventHandler(RichTextImageRenderer.AutoRectangleTextBox);
                // Starting at one pixel high, the content's required size is reported through
                // ContentsResized.
                box.Bounds = new Rectangle(0, 0, (int)width, 1);
                if (format != null && format.WordWrap == PdfWordWrapType.None)
                {
                    box.WordWrap = false;
                }
                ReplaceRtf(box, rtf);
                // If loading raised no ContentsResized, the box is emptied and loaded again so the
                // size gets captured.
                if (z_rectAutoSize.IsEmpty)
                {
                    ReplaceRtf(box, string.Empty);
                    ReplaceRtf(box, rtf);
                }
                if (format != null)
                {
                    PdfTextAlignment alignment = format.Alignment;
                    switch (alignment)
                    {
                        case PdfTextAlignment.Center:
                            // SelectAll comes first so the alignment applies to every paragraph,
                            // not only the one at the caret.
                            box.SelectAll();
                            box.SetAlignment(TextAlign.Center);
                            flag = true;
                            break;

                        case PdfTextAlignment.Right:
                            box.SelectAll();
                            box.SetAlignment(TextAlign.Right);
                            flag = true;
                            break;

                        case PdfTextAlignment.Justify:
                            box.SelectAll();
                            box.SetAlignment(TextAlign.Justify);
                            flag = true;
                            break;
                    }
                    if (flag)
                    {
                        // The aligned RTF is read back and reloaded after an empty pass, so the
                        // text is laid out again and the stored size matches the aligned text.
                        string alignedRtf = box.Rtf;
                        ReplaceRtf(box, string.Empty);
                        ReplaceRtf(box, alignedRtf);
                    }
                }
                // A zero width becomes 1. A height of zero or less takes the measured content
                // height, e.g. height 0 with content 240 px tall gives 240.
                width = (width == 0f) ? 1f : width;
                height = (height <= 0f) ? z_rectAutoSize.Height : height;
                // SES_EXTENDBACKCOLOR is passed as both mask and value, which turns that edit
                // style on.
                GdiNative.SendMessage(box.Handle, EM_SETEDITSTYLE, new IntPtr(SES_EXTENDBACKCOLOR), new IntPtr(SES_EXTENDBACKCOLOR));
                image = ConvertRichTextBoxTextToImage(box, width, height, imageType);
            }
            finally
            {
                if (box != null)
                {
                    ((IDisposable)box).Dispose();
                }
            }
        }
        return image;
    }

    private static Image ConvertRichTextBoxTextToImage(System.Windows.Forms.RichTextBox box, float width, float height, PdfImageType imageType)
    {
        if (box == null)
        {
            throw new ArgumentNullException();
        }
        // Every image type other than Metafile yields a Bitmap.
        if (imageType != PdfImageType.Metafile)
        {
            return GetUntileImage(box, width, height);
        }
        return GetMetafile(box, width, height);
    }

    private static Image GetMetafile(System.Windows.Forms.RichTextBox rtbObj, float imgWidth, float imgHeight)
    {
        if (rtbObj == null)
        {
            throw new ArgumentNullException("rtbObj");
        }
        MemoryStream stream = new MemoryStream();
        // The display DC is the metafile's reference device and is deleted once drawing ends.
        IntPtr hdc = GdiNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
        RectangleF destRect = new RectangleF(0f, 0f, imgWidth, imgHeight);
        // The frame is in pixels and matches the target size; EmfOnly records plain EMF.
        Metafile image = new Metafile(stream, hdc, destRect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        // The HDC taken here must be released before the Graphics is disposed.
        IntPtr ptr2 = graphics.GetHdc();
        Rtf(rtbObj, ptr2, destRect);
        graphics.ReleaseHdc(ptr2);
        graphics.Dispose();
        GdiNative.DeleteDC(hdc);
        stream.Close();
        return image;
    }

    internal static Image RenderEditorMetafile(HtmlRichTextBox rtbObj, float imgWidth, float imgHeight)
    {
        if (rtbObj == null)
        {
            throw new ArgumentNullException("rtbObj");
        }
        using (MemoryStream stream = new MemoryStream())
        {
            IntPtr hdc = GdiNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
            // The right margin is set five pixels inside the image width, e.g. a width of 200
            // gives 195.
            rtbObj.RightMargin = ((int)imgWidth) - 5;
            RectangleF destRect = new RectangleF(0f, 0f, imgWidth, imgHeight);
            Metafile image = new Metafile(stream, hdc, destRect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
            graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            IntPtr ptr2 = graphics.GetHdc();
            Rtf(rtbObj, ptr2, destRect);
            graphics.ReleaseHdc(ptr2);
            graphics.Dispose();
            GdiNative.DeleteDC(hdc);
            stream.Close();
            return image;
        }
    }

    private static Image GetUntileImage(System.Windows.Forms.RichTextBox rtbObj, float imgWidth, float imgHeight)
    {
        if (rtbObj == null)
        {
            throw new ArgumentNullException("rtbObj");
        }
        RectangleF rectSource = new RectangleF(0f, 0f, imgWidth, imgHeight);
        // The integer size truncates the floats, which RenderTextImage has already rounded up.
        Bitmap image = new Bitmap((int)imgWidth, (int)imgHeight);
        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr ptr = graphics.GetHdc();
        Rtf(rtbObj, ptr, rectSource);
        graphics.ReleaseHdc(ptr);
        graphics.Dispose();
        return image;
    }

    private static void Rtf(System.Windows.Forms.RichTextBox richTextBoxObj, IntPtr hdc, RectangleF rectSource)
    {
        if (richTextBoxObj == null)
        {
            throw new ArgumentNullException();
        }
        Offset range;
        range.X = 0;
        // X = 0 and Y = TextLength select the whole text as the range.
        range.Y = richTextBoxObj.TextLength;
        // Each side of the rectangle is divided by one of these two device values and then
        // multiplied by 1440. For example, a width of 192 with a value of 96 gives 2, then 2880.
        float deviceCaps = GdiNative.GetDeviceCaps(hdc, 88);
        float num2 = GdiNative.GetDeviceCaps(hdc, 90);
        RectangleF ef = InchToTwip(rectSource, deviceCaps, num2);
        RectangleConverter pageRect;
        pageRect.left = ConvertFloatToTwip(ef.Left);
        pageRect.top = ConvertFloatToTwip(ef.Top);
        // right and bottom take width and height, which equal the far edges because every caller
        // passes a rectangle at 0,0.
        pageRect.right = ConvertFloatToTwip(ef.Width);
        pageRect.bottom = ConvertFloatToTwip(ef.Height);
        FormatRangeData formatrange = new FormatRangeData();
        formatrange.chrg = range;
        formatrange.hdc = hdc;
        formatrange.hdcTarget = hdc;
        formatrange.rc = pageRect;
        formatrange.rcPage = pageRect;
        IntPtr zero = new IntPtr(0);
        IntPtr wParam = new IntPtr(0);
        // A first EM_FORMATRANGE with a zero lParam clears any formatting the control has cached.
        GdiNative.SendMessage(richTextBoxObj.Handle, 0x0439, zero, wParam);
        // The structure is copied to unmanaged memory because the message takes a pointer, and it
        // is freed once SendMessage returns.
        wParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatrange));
        Marshal.StructureToPtr(formatrange, wParam, false);
        // With wParam 0 the text is formatted without drawing; EM_DISPLAYBAND below then draws it
        // into the page rectangle.
        GdiNative.SendMessage(richTextBoxObj.Handle, 0x0439, zero, wParam);
        Marshal.FreeCoTaskMem(wParam);
        RectangleConverter tagpierect2 = new RectangleConverter(pageRect.left, pageRect.top, pageRect.right, pageRect.bottom);
        wParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(tagpierect2));
        Marshal.StructureToPtr(tagpierect2, wParam, false);
        GdiNative.SendMessage(richTextBoxObj.Handle, 0x0433, new IntPtr(0), wParam);
        Marshal.FreeCoTaskMem(wParam);
        zero = new IntPtr(0);
        wParam = new IntPtr(0);
        // A closing EM_FORMATRANGE with a zero lParam frees the control's cached formatting data.
        GdiNative.SendMessage(richTextBoxObj.Handle, 0x0439, zero, wParam);
    }

    private static int ConvertFloatToTwip(float unitConvert)
    {
        // Multiplies by 1440 twips per inch, e.g. 0.5 gives 720.
        return (int)(unitConvert * 1440f);
    }

    private static int ConvertIntToTwip(int unitConvert)
    {
        return (int)(unitConvert * 1440f);
    }

    private static RectangleF InchToTwip(RectangleF rectDest, float deviceCapsHor, float deviceCapsVer)
    {
        // Each side is divided by the matching device value, which gives the inch values that
        // ConvertFloatToTwip expects.
        float x = rectDest.X / deviceCapsHor;
        float y = rectDest.Y / deviceCapsVer;
        float width = rectDest.Width / deviceCapsHor;
        float height = rectDest.Height / deviceCapsVer;
        return new RectangleF(x, y, width, height);
    }

    public static bool IsRtfDocument(string s)
    {
        // Leading and trailing nulls and whitespace are ignored. Only the {\rtf prefix and the
        // closing brace are checked.
        string str = s.Trim(new char[] { '\0', '\r', '\n', ' ', '\t' });
        if (str.StartsWith("{\\rtf") && str.EndsWith("}"))
        {
            return true;
        }

        return false;
    }

    private static void ReplaceRtf(System.Windows.Forms.RichTextBox box, string rtf)
    {
        if (rtf == null)
        {
            throw new ArgumentNullException();
        }

        if (box == null)
        {
            throw new ArgumentNullException();
        }

        // Anything that fails the RTF check is loaded as plain text, so plain strings render too.
        if (IsRtfDocument(rtf))
        {
            box.Rtf = rtf;
        }
        else
        {
            box.Text = rtf;
        }
    }

    private static void AutoRectangleTextBox(object sender, ContentsResizedEventArgs e)
    {
        lock (type)
        {
            // The handler runs while RenderTextImage updates the box, on a thread that already
            // holds this same lock.
            z_rectAutoSize = e.NewRectangle;
        }
    }
}
