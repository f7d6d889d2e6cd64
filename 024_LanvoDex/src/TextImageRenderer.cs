/*
 * Renders plain or RTF text to a System.Drawing image by loading it into a hidden rich-text editor
 * and having the control draw itself onto a device context. ToImageFormatted sizes the editor to
 * the requested width, loads the text, applies optional alignment and passes the editor to
 * RenderImage, which picks a metafile or bitmap target. Both targets end in RenderToDevice, which
 * converts the pixel rectangle to twips and sends the formatting and banding messages to the
 * control. The measured content size arrives through the ContentsResized handler into a static
 * field, so every render runs under one class-wide lock.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

internal class TextImageRenderer
{
	private const int FormatRangeMessage = 1081;
	private const int DisplayBandMessage = 1075;
	private const int TypographyOptionsMessage = 1228;
	private const int TypographyOption = 4;
	/// <summary>
	/// Lock object shared by ToImageFormatted and OnContentsResized; because contentBounds is
	/// static, concurrent renders would otherwise overwrite each other's measurement.
	/// </summary>
	private static readonly Type LockType = typeof(TextImageRenderer);
	/// <summary>
	/// Last content rectangle reported by the editor's ContentsResized event; it is reset to empty
	/// at the start of each render so a size from an earlier call is not reused.
	/// </summary>
	private static Rectangle contentBounds = Rectangle.Empty;
	/// <summary>
	/// Only static members are used, so the private constructor keeps the class from being
	/// instantiated.
	/// </summary>
	private TextImageRenderer()
	{
	}

	public static Image ToImage(string text, float width, float height, LanvoDex.Graphics.PdfImageType imageType)
	{
		// Passes a null format, which skips the word-wrap and alignment handling.
		return ToImageFormatted(text, width, height, imageType, null);
	}

	/// <summary>
	/// Sizes are rounded up first, so 10.2 by 30.5 becomes 11 by 31; a height of zero or less is
	/// replaced by the measured content height, and a width of exactly zero becomes 1.
	/// </summary>
	public static Image ToImageFormatted(string text, float width, float height, LanvoDex.Graphics.PdfImageType imageType, LanvoDex.Graphics.PdfStringFormat format)
	{
		if (text == null)
		{
			throw new ArgumentNullException("text");
		}
		bool lockTaken = false;
		try
		{
			// Monitor is reentrant, so OnContentsResized can take this same lock on the thread
			// that already holds it while the editor reports its size.
			Monitor.Enter(LockType, ref lockTaken);
			width = (float)Math.Ceiling(width);
			height = (float)Math.Ceiling(height);
			contentBounds = Rectangle.Empty;
			XmlRichTextBox editor = new XmlRichTextBox();
			try
			{
				editor.AutoSize = true;
				editor.AcceptsTab = true;
				editor.BorderStyle = BorderStyle.FixedSingle;
				editor.BackColor = Color.FromArgb(255, Color.White);
				editor.Rtf = string.Empty;
				editor.ContentsResized += OnContentsResized;
				// One pixel tall at the target width, so with AutoSize the text wraps at that
				// width and the reported content rectangle gives the height the text needs.
				editor.Bounds = new Rectangle(0, 0, (int)width, 1);
				if (format != null && format.WordWrap == LanvoDex.Graphics.PdfWordWrapType.None)
				{
					editor.WordWrap = false;
				}
				SetContent(editor, text);
				// When loading did not produce a content size, clearing and reloading the text
				// gives the editor another change to report one.
				if (contentBounds.IsEmpty)
				{
					SetContent(editor, string.Empty);
					SetContent(editor, text);
				}
				if (format != null)
				{
					bool aligned = false;
					LanvoDex.Graphics.PdfTextAlignment alignment = format.Alignment;
					switch (alignment)
					{
					case LanvoDex.Graphics.PdfTextAlignment.Center:
						editor.SelectAll();
						editor.SetParagraphAlignment(LanvoDex.Graphics.TextAlign.Center);
						aligned = true;
						break;
					case LanvoDex.Graphics.PdfTextAlignment.Right:
						editor.SelectAll();
						editor.SetParagraphAlignment(LanvoDex.Graphics.TextAlign.Right);
						aligned = true;
						break;
					case LanvoDex.Graphics.PdfTextAlignment.Justify:
						editor.SelectAll();
						editor.SetParagraphAlignment(LanvoDex.Graphics.TextAlign.Justify);
						aligned = true;
						break;
					}
					// The aligned RTF is read back and reloaded so the editor measures again with
					// the new paragraph layout before the height is taken from contentBounds.
					if (aligned)
					{
						string rtf = editor.Rtf;
						SetContent(editor, string.Empty);
						SetContent(editor, rtf);
					}
				}
				if (width == 0f)
				{
					width = 1f;
				}
				// Example: a requested height of 0 with a reported content rectangle 200 by 45
				// gives a height of 45.
				if (height <= 0f)
				{
					height = contentBounds.Height;
				}
				// Sends the value the class names TypographyOptionsMessage with the option in both
				// parameters, just before drawing.
				GdiNative.SendMessage(editor.Handle, 1228, new IntPtr(4), new IntPtr(4));
				return RenderImage(editor, width, height, imageType);
			}
			finally
			{
				// The editor is disposed on every path, including when rendering throws.
				if (editor != null)
				{
					((IDisposable)editor).Dispose();
				}
			}
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(LockType);
			}
		}
	}

	private static Image RenderImage(RichTextBox richTextBox, float width, float height, LanvoDex.Graphics.PdfImageType imageType)
	{
		if (richTextBox == null)
		{
			throw new ArgumentNullException("richTextBox");
		}
		// Any image type other than Metafile yields a bitmap.
		if (imageType == LanvoDex.Graphics.PdfImageType.Metafile)
		{
			return CreateMetafile(richTextBox, width, height);
		}
		return CreateBitmap(richTextBox, width, height);
	}

	private static Image CreateMetafile(RichTextBox richTextBox, float width, float height)
	{
		if (richTextBox == null)
		{
			throw new ArgumentNullException("richTextBox");
		}
		MemoryStream memoryStream = new MemoryStream();
		IntPtr intPtr = GdiNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		// The metafile is recorded against a display device context created just for this call,
		// with its frame given in pixels; that context is deleted once drawing is done.
		Metafile metafile = new Metafile(memoryStream, intPtr, rect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
		Graphics graphics = Graphics.FromImage(metafile);
		graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
		IntPtr hdc = graphics.GetHdc();
		RenderToDevice(richTextBox, hdc, rect);
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		GdiNative.DeleteDC(intPtr);
		memoryStream.Close();
		return metafile;
	}

	internal static Image CreateMetafileFromEditor(XmlRichTextBox richTextBox, float width, float height)
	{
		if (richTextBox == null)
		{
			throw new ArgumentNullException("richTextBox");
		}
		MemoryStream memoryStream = new MemoryStream();
		IntPtr intPtr = GdiNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
		// Example: a width of 200 sets a right margin of 195.
		richTextBox.RightMargin = (int)width - 5;
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		Metafile metafile = new Metafile(memoryStream, intPtr, rect, MetafileFrameUnit.Pixel, EmfType.EmfOnly);
		Graphics graphics = Graphics.FromImage(metafile);
		graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
		IntPtr hdc = graphics.GetHdc();
		RenderToDevice(richTextBox, hdc, rect);
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		GdiNative.DeleteDC(intPtr);
		memoryStream.Close();
		return metafile;
	}

	private static Image CreateBitmap(RichTextBox richTextBox, float width, float height)
	{
		if (richTextBox == null)
		{
			throw new ArgumentNullException("richTextBox");
		}
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		// Width and height are truncated to whole pixels; ToImageFormatted has already rounded
		// them up.
		Bitmap bitmap = new Bitmap((int)width, (int)height);
		Graphics graphics = Graphics.FromImage(bitmap);
		graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
		IntPtr hdc = graphics.GetHdc();
		RenderToDevice(richTextBox, hdc, rect);
		graphics.ReleaseHdc(hdc);
		graphics.Dispose();
		return bitmap;
	}

	private static void RenderToDevice(RichTextBox richTextBox, IntPtr hdc, RectangleF bounds)
	{
		if (richTextBox == null)
		{
			throw new ArgumentNullException("richTextBox");
		}
		// The character range covers the whole text, from 0 to TextLength.
		Size2 charRange = default(Size2);
		charRange.arua = 0;
		charRange.arub = richTextBox.TextLength;
		// The two device values are used as horizontal and vertical pixels per inch by
		// PixelsToInches.
		float deviceCaps = GdiNative.GetDeviceCaps(hdc, 88);
		float deviceCaps2 = GdiNative.GetDeviceCaps(hdc, 90);
		// Example: at 96 per inch, a 192 by 48 pixel rectangle is 2 by 0.5 inches, which
		// InchesToTwips turns into 2880 by 720 twips.
		RectangleF gdiRect = PixelsToInches(bounds, deviceCaps, deviceCaps2);
		IntRect2 twipsRect = default(IntRect2);
		twipsRect.ariq = InchesToTwips(gdiRect.Left);
		twipsRect.arir = InchesToTwips(gdiRect.Top);
		twipsRect.aris = InchesToTwips(gdiRect.Width);
		twipsRect.arit = InchesToTwips(gdiRect.Height);
		FormatRangeData formatRange = new FormatRangeData();
		formatRange.arug = charRange;
		// The same device context fills both handle fields, so the text is measured and drawn on
		// the target device.
		formatRange.aruc = hdc;
		formatRange.arud = hdc;
		formatRange.arue = twipsRect;
		formatRange.aruf = twipsRect;
		IntPtr intPtr = new IntPtr(0);
		IntPtr intPtr2 = new IntPtr(0);
		// The format-range message is sent with zero arguments before and after the send that
		// carries the structure; the structure is copied into unmanaged memory because the control
		// receives it as a pointer, and that memory is freed right after the send.
		GdiNative.SendMessage(richTextBox.Handle, 1081, intPtr, intPtr2);
		intPtr2 = Marshal.AllocCoTaskMem(Marshal.SizeOf(formatRange));
		Marshal.StructureToPtr(formatRange, intPtr2, fDeleteOld: false);
		GdiNative.SendMessage(richTextBox.Handle, 1081, intPtr, intPtr2);
		Marshal.FreeCoTaskMem(intPtr2);
		// The band rectangle repeats the twips rectangle and goes with the display-band message.
		IntRect2 bandRect = new IntRect2(twipsRect.ariq, twipsRect.arir, twipsRect.aris, twipsRect.arit);
		intPtr2 = Marshal.AllocCoTaskMem(Marshal.SizeOf(bandRect));
		Marshal.StructureToPtr(bandRect, intPtr2, fDeleteOld: false);
		GdiNative.SendMessage(richTextBox.Handle, 1075, new IntPtr(0), intPtr2);
		Marshal.FreeCoTaskMem(intPtr2);
		intPtr = new IntPtr(0);
		intPtr2 = new IntPtr(0);
		GdiNative.SendMessage(richTextBox.Handle, 1081, intPtr, intPtr2);
	}

	private static int InchesToTwips(float inches)
	{
		// 1440 twips per inch, truncated toward zero; 0.5 inch gives 720.
		return (int)(inches * 1440f);
	}

	private static RectangleF PixelsToInches(RectangleF rect, float dpiX, float dpiY)
	{
		float x = rect.X / dpiX;
		float y = rect.Y / dpiY;
		float width = rect.Width / dpiX;
		float height = rect.Height / dpiY;
		return new RectangleF(x, y, width, height);
	}

	public static bool IsDelimitedText(string text)
	{
		// Leading and trailing nulls, line breaks, spaces and tabs are ignored, so padded RTF
		// still counts; an empty string returns false.
		text = text.Trim(new char[5] { '\0', '\r', '\n', ' ', '\t' });
		if (text.StartsWith("{\\rtf"))
		{
			return text.EndsWith("}");
		}
		return false;
	}

	private static void SetContent(RichTextBox richTextBox, string value)
	{
		if (richTextBox == null)
		{
			throw new ArgumentNullException("richTextBox");
		}
		if (value == null)
		{
			throw new ArgumentNullException("value");
		}
		// Text that starts with {\rtf and ends with } is loaded as RTF; anything else, including
		// an empty string, is loaded as plain text.
		if (IsDelimitedText(value))
		{
			richTextBox.Rtf = value;
			return;
		}
		richTextBox.Text = value;
	}

	private static void OnContentsResized(object sender, ContentsResizedEventArgs e)
	{
		bool lockTaken = false;
		try
		{
			Monitor.Enter(LockType, ref lockTaken);
			// Records the rectangle the editor says its content needs; ToImageFormatted reads it
			// after each load.
			contentBounds = e.NewRectangle;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(LockType);
			}
		}
	}
}
