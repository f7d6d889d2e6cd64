/*
 * Turns plain or RTF text into an image by laying it out in an off-screen rich text editor and
 * asking the control to draw itself onto a metafile or bitmap device context.
 * RenderFormattedTextImage loads the text, applies wrapping and alignment, and reads the laid-out
 * height from the ContentsResized handler, which stores it in the static m_contentsRectangle.
 * CaptureRtfControl then picks the image kind, and RenderRtf converts the pixel bounds into twip
 * coordinates for the formatting messages. All of this runs under one static lock because the
 * measured rectangle is shared across calls.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Graphics;
using Bitmap = System.Drawing.Bitmap;
using StringFormat = System.Drawing.StringFormat;
using System.Drawing.Text;
using Imaging = System.Drawing.Imaging;
using Graph = System.Drawing.Graphics;

internal class RichTextImageRenderer
{
    #region Fields

    /// <summary>
    /// Number of twips in one inch, used to scale inch values into the twip units that the
    /// formatting messages expect.
    /// </summary>
    private const float TWIPS_PER_INCH = 1440f;

    private const int EM_FORMATRANGE = 1081;
    private const int EM_SETTARGETDEVICE = 1075;
    private const int EM_SETEDITSTYLE = 1228;
    private const int SES_EXTENDBACKCOLOR = 4;

    private static readonly Type m_type = typeof(RichTextImageRenderer);

    /// <summary>
    /// Written by rtb_ContentsResized and read by RenderFormattedTextImage, so it is only valid
    /// while the lock on m_type is held.
    /// </summary>
    private static Rectangle m_contentsRectangle = Rectangle.Empty;

    #endregion

    /// <summary>
    /// The class exposes only static members, so the private constructor keeps it from being
    /// instantiated.
    /// </summary>
    private RichTextImageRenderer()
    {
    }

    #region Methd

    /// <summary>
    /// Renders plain or rich text into an image.
    /// </summary>
    public static Image RenderTextImage(string html, float webWidth, float boundHeight, PdfImageType type)
    {
        return RenderFormattedTextImage(html, webWidth, boundHeight, type, null);
    }

    public static Image RenderFormattedTextImage(string html, float webWidth, float boundHeight, PdfImageType type, PdfStringFormat format)
    {
        if (html == null)
        {
            throw new System.ArgumentNullException("html");
        }

        Image result = null;

        // Serializes every render, because all calls share the static m_contentsRectangle. Monitor
        // locks are reentrant, so the resize handler can take the same lock on the thread that
        // already holds it.
        lock (m_type)
        {
            // Rounds up so the image is never narrower than requested. For example, 10.2 becomes
            // 11.
            webWidth = (float)Math.Ceiling(webWidth);
            boundHeight = (float)Math.Ceiling(boundHeight);

            m_contentsRectangle = Rectangle.Empty;
            using (RichTextEditor rtb = new RichTextEditor())
            {
                rtb.AutoSize = true;
                rtb.AcceptsTab = true;
                rtb.BorderStyle = BorderStyle.FixedSingle;
                rtb.BackColor = Color.FromArgb(255, Color.White);

                rtb.Rtf = String.Empty;
                rtb.ContentsResized += new ContentsResizedEventHandler(rtb_ContentsResized);
                // Starts the control one pixel tall, so the ContentsResized event reports the
                // height the content really needs.
                rtb.Bounds = new Rectangle(0, 0, (int)webWidth, 1);

                if (format != null && format.WordWrap == PdfWordWrapType.None)
                {
                    rtb.WordWrap = false;
                }

                SetRtfHtml(rtb, html);
                // If no resize event arrived, the rectangle is still empty. Clearing the control
                // and loading the text again forces a new layout that should raise the event.
                if (m_contentsRectangle.IsEmpty)
                {
                    SetRtfHtml(rtb, String.Empty);
                    SetRtfHtml(rtb, html);
                }

                if (format != null)
                {
                    bool flag = false;
                    PdfTextAlignment textAlignment = format.Alignment;
                    switch (textAlignment)
                    {
                        case PdfTextAlignment.Center:
                            // Alignment is applied to a full selection, so every paragraph gets
                            // it.
                            rtb.SelectAll();
                            rtb.SetAlignTextBox(LanvoDex.Graphics.TextAlign.Center);
                            flag = true;
                            break;
                        case PdfTextAlignment.Right:
                            rtb.SelectAll();
                            rtb.SetAlignTextBox(LanvoDex.Graphics.TextAlign.Right);
                            flag = true;
                            break;
                        case PdfTextAlignment.Justify:
                            rtb.SelectAll();
                            rtb.SetAlignTextBox(LanvoDex.Graphics.TextAlign.Justify);
                            flag = true;
                            break;
                        default:
                            break;
                    }
                    if (flag)
                    {
                        // Round-trips the now-aligned RTF through an empty load, so the control
                        // lays out again and ContentsResized reports the height after alignment.
                        string back = rtb.Rtf;
                        SetRtfHtml(rtb, String.Empty);
                        SetRtfHtml(rtb, back);
                    }
                }

                if (webWidth == 0)
                {
                    // A zero width is raised to 1, so the bitmap or metafile created later always
                    // gets a positive size.
                    webWidth = 1f;
                }
                if (boundHeight <= 0)
                {
                    // A zero or negative height means "fit the content", so the measured height is
                    // used. This value is 0 if no resize event ever fired.
                    boundHeight = m_contentsRectangle.Height;
                }

                // Sets the extend-back-color edit style before capture. Its wParam and lParam
                // carry the same flag, so the style is switched on.
                GdiNative.SendMessage(rtb.Handle, EM_SETEDITSTYLE, new IntPtr(SES_EXTENDBACKCOLOR), new IntPtr(SES_EXTENDBACKCOLOR));
                result = CaptureRtfControl(rtb, webWidth, boundHeight, type);
            }
        }

        return result;
    }

    private static Image CaptureRtfControl(RichTextBox rtb, float width, float height, PdfImageType type)
    {
        if (rtb == null)
        {
            throw new ArgumentNullException("rtb");
        }

        Image result = null;

        // Only PdfImageType.Metafile takes the metafile path. Every other value produces a bitmap.
        if (type == PdfImageType.Metafile)
        {
            result = CaptureRtfControlByMetafile(rtb, width, height);
        }
        else
        {
            result = CaptureRtfControlByBitmap(rtb, width, height);
        }
        return result;

    }

    private static Image CaptureRtfControlByMetafile(RichTextBox rtb, float width, float height)
    {
        if (rtb == null)
        {
            throw new System.ArgumentNullException("rtb");
        }

        MemoryStream buff = new MemoryStream();
        IntPtr dc = GdiNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
        RectangleF rectToHimetric = new RectangleF(0, 0, width, height);

        // The metafile records into buff and uses the display DC as its reference device, with its
        // frame given in pixels from rectToHimetric.
        Imaging.Metafile mf = new Imaging.Metafile(buff, dc, rectToHimetric, MetafileFrameUnit.Pixel, EmfType.EmfOnly);

        Graph g = Graph.FromImage(mf);
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr hDC = g.GetHdc();
        RenderRtf(rtb, hDC, rectToHimetric);
        g.ReleaseHdc(hDC);
        g.Dispose();
        GdiNative.DeleteDC(dc);

        buff.Close();
        return mf;
    }

    internal static Image RenderEditorMetafile(RichTextEditor rtb, float width, float height)
    {
        if (rtb == null)
        {
            throw new System.ArgumentNullException("rtb");
        }

        MemoryStream buff = new MemoryStream();
        IntPtr dc = GdiNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
        // Pulls the editor's right margin 5 pixels inside the target width before recording. For
        // example, a width of 200.7 gives 195.
        rtb.RightMargin = (int)width - 5;
        RectangleF rectToHimetric = new RectangleF(0, 0, width, height);

        Imaging.Metafile mf = new Imaging.Metafile(buff, dc, rectToHimetric, MetafileFrameUnit.Pixel, EmfType.EmfOnly);

        Graph g = Graph.FromImage(mf);
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr hDC = g.GetHdc();
        RenderRtf((RichTextBox)rtb, hDC, rectToHimetric);
        g.ReleaseHdc(hDC);
        g.Dispose();
        GdiNative.DeleteDC(dc);

        buff.Close();
        return mf;
    }

    private static Image CaptureRtfControlByBitmap(RichTextBox rtb, float width, float height)
    {
        if (rtb == null)
        {
            throw new System.ArgumentNullException("rtb");
        }

        RectangleF rectToHimetric = new RectangleF(0, 0, width, height);
        // The float sizes are truncated to whole pixels. On the RenderFormattedTextImage path they
        // were already rounded up, so nothing is lost there.
        Bitmap mf = new Bitmap((int)width, (int)height);
        Graph g = Graph.FromImage(mf);
        g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr hDC = g.GetHdc();
        RenderRtf(rtb, hDC, rectToHimetric);
        g.ReleaseHdc(hDC);
        g.Dispose();
        return mf;
    }

    private static void RenderRtf(RichTextBox rtb, IntPtr hDC, RectangleF bounds)
    {
        if (rtb == null)
        {
            throw new System.ArgumentNullException("rtb");
        }
        // Covers the whole text, from character 0 to TextLength.
        CharRange formatRange = new CharRange();
        formatRange.Min = 0;
        formatRange.Max = rtb.TextLength;

        // The two device capabilities are used as dots per inch, to turn pixel bounds into inches.
        float resolutionX = GdiNative.GetDeviceCaps(hDC, 88);
        float resolutionY = GdiNative.GetDeviceCaps(hDC, 90);

        // Despite its name, InchToTwips divides pixels by the resolution and so yields inches.
        // TwipToInt then multiplies by 1440. For example, a 300-pixel width at 96 gives 3.125
        // inches, which becomes 4500.
        RectangleF visibleClipBounds = InchToTwips(bounds, resolutionX, resolutionY);

        NativeRect cr = new NativeRect
        {
            Left = TwipToInt(visibleClipBounds.Left),
            Top = TwipToInt(visibleClipBounds.Top),
            Right = TwipToInt(visibleClipBounds.Width),
            Bottom = TwipToInt(visibleClipBounds.Height)
        };

        FormatRange formatRangeBase = new FormatRange
        {
            CharRange = formatRange,
            Hdc = hDC,
            HdcTarget = hDC,
            Rect = cr,
            RectPage = cr
        };

        IntPtr trwParam = new IntPtr(0);
        IntPtr frPtr = new IntPtr(0);

        // Sending EM_FORMATRANGE with a null structure pointer clears any formatting information
        // the control has cached before the real request.
        GdiNative.SendMessage(rtb.Handle, EM_FORMATRANGE, trwParam, frPtr);

        // The structure is copied into unmanaged memory because the message needs a pointer, and
        // the memory is freed right after the synchronous SendMessage returns.
        frPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRangeBase));
        Marshal.StructureToPtr(formatRangeBase, frPtr, false);

        GdiNative.SendMessage(rtb.Handle, EM_FORMATRANGE, trwParam, frPtr);

        Marshal.FreeCoTaskMem(frPtr);

        NativeRect rect = new NativeRect(cr.Left, cr.Top, cr.Right, cr.Bottom);

        frPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(rect));
        Marshal.StructureToPtr(rect, frPtr, false);
        // Sends EM_SETTARGETDEVICE with the same twip rectangle after formatting, through a
        // separately allocated block that is freed immediately.
        GdiNative.SendMessage(rtb.Handle, EM_SETTARGETDEVICE, new IntPtr(0), frPtr);
        Marshal.FreeCoTaskMem(frPtr);

        trwParam = new IntPtr(0);
        frPtr = new IntPtr(0);
        // A final null EM_FORMATRANGE releases the cached formatting data that the drawing call
        // left in the control.
        GdiNative.SendMessage(rtb.Handle, EM_FORMATRANGE, trwParam, frPtr);
    }

    private static int TwipToInt(int value)
    {
        return (int)(value * TWIPS_PER_INCH);
    }

    private static int TwipToInt(float value)
    {
        return (int)(value * TWIPS_PER_INCH);
    }

    private static RectangleF InchToTwips(RectangleF rect, float resolutionX, float resolutionY)
    {
        // Dividing each pixel coordinate by its axis resolution gives the coordinate in inches.
        float x = rect.X / resolutionX;
        float y = rect.Y / resolutionY;
        float width = rect.Width / resolutionX;
        float height = rect.Height / resolutionY;

        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// Determines whether the text is an RTF document.
    /// </summary>
    public static bool IsRtfDocument(string text)
    {
        // Leading and trailing nulls, line breaks, spaces and tabs are ignored. So "  {\rtf1
        // x}\r\n" counts as RTF, but text starting with "{\rtf" that lacks a closing brace does
        // not. A null argument throws here, and SetRtfHtml checks for null first.
        text = text.Trim(new char[] { '\0', '\r', '\n', ' ', '\t' });
        if (text.StartsWith(@"{\rtf"))
        {
            return text.EndsWith("}");
        }
        return false;
    }

    /// <summary>
    /// Loads the text into the Rtf or Text property.
    /// </summary>
    private static void SetRtfHtml(RichTextBox rtb, string text)
    {
        if (rtb == null)
        {
            throw new System.ArgumentNullException("rtb");
        }

        if (text == null)
        {
            throw new System.ArgumentNullException("text");
        }

        // Only text that passes IsRtfDocument goes through the Rtf parser. Anything else,
        // including HTML, is shown as literal text.
        if (IsRtfDocument(text))
        {
            rtb.Rtf = text;
        }
        else
        {
            rtb.Text = text;
        }
    }
    #endregion

    #region Event handler

    /// <summary>
    /// Raised by the control during layout while RenderFormattedTextImage holds the lock, and
    /// stores the new content rectangle for the height calculation.
    /// </summary>
    private static void rtb_ContentsResized(object sender, ContentsResizedEventArgs e)
    {
        lock (m_type)
        {
            m_contentsRectangle = e.NewRectangle;
        }
    }

    #endregion
}
