/*
 * Renders a text string, plain or RTF, to an image by loading it into a hidden
 * FormattedRichTextBox and having the control draw itself onto a device context. RenderTextToImage
 * sets up the box, applies word wrap and alignment, then passes it to RenderBox, which picks
 * RenderMetafile or RenderBitmap. Both call DrawRichText, which converts the pixel bounds to twips
 * and draws with the rich-edit format-range and display-band messages. The static contentsRect
 * holds the content size reported by the box's ContentsResized event; all of this runs under the
 * SyncRoot lock, so only one render uses that field at a time.
 */
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal class RtfImageRenderer
{
    /// <summary>
    /// Rich-edit message numbers sent through GdiNative.SendMessage; DrawRichText repeats the 1081
    /// and 1075 values as literals.
    /// </summary>
    private const int EmFormatRange = 1081;
    private const int EmDisplayBand = 1075;
    private const int EmSetTypographyOptions = 1228;
    private const int ToAdvancedTypography = 4;

    private static readonly Type SyncRoot;
    /// <summary>
    /// Written by OnContentsResized and read back in RenderTextToImage to detect whether a resize
    /// was reported and to supply a height when none is given.
    /// </summary>
    private static Rectangle contentsRect;

    /// <summary>
    /// A private constructor with only static members means the class is never instantiated.
    /// </summary>
    private RtfImageRenderer()
    {
    }

    public static Image RenderToImage(string text, float width, float height, PdfImageType imageType)
    {
        return RenderTextToImage(text, width, height, imageType, null);
    }

    public static Image RenderTextToImage(string text, float width, float height, PdfImageType imageType, PdfStringFormat format)
    {
        if (text == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 5));
        }

        Image result;
        // The lock covers the whole setup and render because contentsRect is shared static state;
        // Monitor locks are reentrant, so the resize handler taking the same lock on this thread
        // does not block.
        lock (SyncRoot)
        {
            // Sizes are rounded up, so 10.2 by 30.7 becomes 11 by 31, and the later int casts lose
            // nothing.
            width = (float)Math.Ceiling(width);
            height = (float)Math.Ceiling(height);
            contentsRect = Rectangle.Empty;

            using (FormattedRichTextBox box = new FormattedRichTextBox())
            {
                box.AutoSize = true;
                box.AcceptsTab = true;
                box.BorderStyle = BorderStyle.FixedSingle;
                box.BackColor = Color.FromArgb(255, Color.White);
                box.Rtf = string.Empty;
                box.ContentsResized += new ContentsResizedEventHandler(OnContentsResized);
                // The box width matches the output width, so wrapping and the reported content
                // size use the final layout; the one-pixel height is only a starting size.
                box.Bounds = new Rectangle(0, 0, (int)width, 1);

                if (format != null && format.WordWrap == PdfWordWrapType.None)
                {
                    box.WordWrap = false;
                }

                SetContent(box, text);
                // If no resize was reported, clearing and reloading the content gives the box a
                // second chance to raise ContentsResized.
                if (contentsRect.IsEmpty)
                {
                    SetContent(box, string.Empty);
                    SetContent(box, text);
                }

                if (format != null)
                {
                    bool alignmentApplied = false;
                    switch (format.Alignment)
                    {
                        case PdfTextAlignment.Center:
                            box.SelectAll();
                            box.Alignment(TextAlign.Center);
                            alignmentApplied = true;
                            break;
                        case PdfTextAlignment.Right:
                            box.SelectAll();
                            box.Alignment(TextAlign.Right);
                            alignmentApplied = true;
                            break;
                        case PdfTextAlignment.Justify:
                            box.SelectAll();
                            box.Alignment(TextAlign.Justify);
                            alignmentApplied = true;
                            break;
                    }

                    if (alignmentApplied)
                    {
                        // After alignment is applied to the whole selection, the resulting RTF is
                        // cleared and reloaded so the layout and reported size reflect it.
                        string rtf = box.Rtf;
                        SetContent(box, string.Empty);
                        SetContent(box, rtf);
                    }
                }

                // A zero width is raised to 1 so the bitmap and metafile get a positive width.
                if (width == 0f)
                {
                    width = 1f;
                }

                // A zero or negative height means the measured content height is used instead,
                // such as 120 when the box reported a 120-pixel-tall rectangle.
                if (height <= 0f)
                {
                    height = contentsRect.Height;
                }

                // The typography message is sent with ToAdvancedTypography as both parameters just
                // before drawing, after all content changes.
                GdiNative.SendMessage(box.Handle, EmSetTypographyOptions, new IntPtr(ToAdvancedTypography), new IntPtr(ToAdvancedTypography));
                result = RenderBox(box, width, height, imageType);
            }
        }
        return result;
    }

    private static Image RenderBox(RichTextBox box, float width, float height, PdfImageType imageType)
    {
        if (box == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 14));
        }

        Image result = null;
        if (imageType == PdfImageType.Metafile)
        {
            result = RenderMetafile(box, width, height);
        }
        else
        {
            result = RenderBitmap(box, width, height);
        }
        return result;
    }

    /// <summary>
    /// The metafile uses a reference DC made with CreateDC, records in pixel frame units as EMF
    /// only, and gets its content from DrawRichText between GetHdc and ReleaseHdc.
    /// </summary>
    private static Image RenderMetafile(RichTextBox box, float width, float height)
    {
        if (box == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 19));
        }

        MemoryStream stream = new MemoryStream();
        IntPtr referenceDc = GdiNative.CreateDC(PdfNamedAction.DecryptString("", 19), null, null, IntPtr.Zero);
        RectangleF rect = new RectangleF(0f, 0f, width, height);
        Metafile result = new Metafile(stream, referenceDc, rect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
        Graphics graphics = Graphics.FromImage(result);
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr hdc = graphics.GetHdc();
        DrawRichText(box, hdc, rect);
        graphics.ReleaseHdc(hdc);
        graphics.Dispose();
        GdiNative.DeleteDC(referenceDc);
        stream.Close();
        return result;
    }

    /// <summary>
    /// Unlike RenderMetafile, this draws a box supplied by the caller and first sets its
    /// RightMargin to five pixels less than the width, so a width of 300 gives 295.
    /// </summary>
    internal static Image CreateMetafileFromBox(FormattedRichTextBox box, float width, float height)
    {
        if (box == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 6));
        }

        MemoryStream stream = new MemoryStream();
        IntPtr referenceDc = GdiNative.CreateDC(PdfNamedAction.DecryptString("", 6), null, null, IntPtr.Zero);
        // The float width is truncated before subtracting, so 300.9 also gives 295.
        box.RightMargin = (int)width - 5;
        RectangleF rect = new RectangleF(0f, 0f, width, height);
        Metafile result = new Metafile(stream, referenceDc, rect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
        Graphics graphics = Graphics.FromImage(result);
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr hdc = graphics.GetHdc();
        DrawRichText(box, hdc, rect);
        graphics.ReleaseHdc(hdc);
        graphics.Dispose();
        GdiNative.DeleteDC(referenceDc);
        stream.Close();
        return result;
    }

    private static Image RenderBitmap(RichTextBox box, float width, float height)
    {
        if (box == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 15));
        }

        RectangleF rect = new RectangleF(0f, 0f, width, height);
        // Truncates to int pixels; RenderTextToImage has already rounded both sizes up.
        Bitmap bitmap = new Bitmap((int)width, (int)height);
        Graphics graphics = Graphics.FromImage(bitmap);
        graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
        IntPtr hdc = graphics.GetHdc();
        DrawRichText(box, hdc, rect);
        graphics.ReleaseHdc(hdc);
        graphics.Dispose();
        return bitmap;
    }

    /// <summary>
    /// The control draws its whole text, character 0 through TextLength, into bounds on hdc, whose
    /// DPI values, LOGPIXELSX (88) and LOGPIXELSY (90), turn pixels into inches and then twips.
    /// </summary>
    private static void DrawRichText(RichTextBox box, IntPtr hdc, RectangleF bounds)
    {
        if (box == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 17));
        }

        CharRange range = default(CharRange);
        range.CpMin = 0;
        range.CpMax = box.TextLength;

        float dpiX = GdiNative.GetDeviceCaps(hdc, 88);
        float dpiY = GdiNative.GetDeviceCaps(hdc, 90);
        RectangleF inches = ToInches(bounds, dpiX, dpiY);

        // Right and Bottom take the width and height because bounds always starts at 0,0 in the
        // callers here; 200 pixels at 96 DPI is about 2.083 inches, or 3000 twips.
        IntRectangle margins = default(IntRectangle);
        margins.Left = ToTwips(inches.Left);
        margins.Top = ToTwips(inches.Top);
        margins.Right = ToTwips(inches.Width);
        margins.Bottom = ToTwips(inches.Height);

        // The same hdc goes into both handle fields and the same margins into both bounds fields.
        NativeRegionData formatRange = new NativeRegionData();
        formatRange.Placement = range;
        formatRange.WindowHandle = hdc;
        formatRange.ParentHandle = hdc;
        formatRange.Bounds = margins;
        formatRange.ClientBounds = margins;

        IntPtr wParam = new IntPtr(0);
        IntPtr lParam = new IntPtr(0);
        // A format-range message with a zero lParam clears any cached formatting data before the
        // real request.
        GdiNative.SendMessage(box.Handle, 1081, wParam, lParam);

        lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf((object)formatRange));
        Marshal.StructureToPtr((object)formatRange, lParam, false);
        // With wParam 0 the format-range call lays out the text without rendering it; the
        // unmanaged copy is freed right after the call returns.
        GdiNative.SendMessage(box.Handle, 1081, wParam, lParam);
        Marshal.FreeCoTaskMem(lParam);

        IntRectangle band = new IntRectangle(margins.Left, margins.Top, margins.Right, margins.Bottom);
        lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf((object)band));
        Marshal.StructureToPtr((object)band, lParam, false);
        // The display-band message then renders the laid-out text into the same twip rectangle.
        GdiNative.SendMessage(box.Handle, 1075, new IntPtr(0), lParam);
        Marshal.FreeCoTaskMem(lParam);

        wParam = new IntPtr(0);
        lParam = new IntPtr(0);
        // A final zero-lParam format-range call releases the cached formatting data again.
        GdiNative.SendMessage(box.Handle, 1081, wParam, lParam);
    }

    /// <summary>
    /// There are 1440 twips per inch; the result is truncated toward zero.
    /// </summary>
    private static int ToTwips(int value)
    {
        return (int)(value * 1440f);
    }

    private static int ToTwips(float value)
    {
        return (int)(value * 1440f);
    }

    private static RectangleF ToInches(RectangleF rect, float dpiX, float dpiY)
    {
        float x = rect.X / dpiX;
        float y = rect.Y / dpiY;
        float width = rect.Width / dpiX;
        float height = rect.Height / dpiY;
        return new RectangleF(x, y, width, height);
    }

    /// <summary>
    /// A null argument throws from Trim. Leading and trailing NUL, CR, LF, space and tab are
    /// ignored, and the trimmed text must both start and end with the same marker string to count
    /// as RTF.
    /// </summary>
    public static bool IsRtf(string text)
    {
        text = text.Trim(new char[] { '\0', '\r', '\n', ' ', '\t' });
        if (text.StartsWith(PdfNamedAction.DecryptString("", 14)))
        {
            return text.EndsWith(PdfNamedAction.DecryptString("", 14));
        }
        return false;
    }

    /// <summary>
    /// Content that IsRtf accepts is loaded as RTF markup, and anything else is loaded as plain
    /// text, so RTF-looking text is never shown literally.
    /// </summary>
    private static void SetContent(RichTextBox box, string content)
    {
        if (box == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
        }
        if (content == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 0));
        }

        if (IsRtf(content))
        {
            box.Rtf = content;
            return;
        }
        box.Text = content;
    }

    /// <summary>
    /// Stores the rectangle reported by the box.
    /// </summary>
    private static void OnContentsResized(object sender, ContentsResizedEventArgs e)
    {
        lock (SyncRoot)
        {
            contentsRect = e.NewRectangle;
        }
    }

    /// <summary>
    /// The type object serves as the lock for RenderTextToImage and OnContentsResized.
    /// </summary>
    static RtfImageRenderer()
    {
        SyncRoot = typeof(RtfImageRenderer);
    }
}
