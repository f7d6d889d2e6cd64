// Members the halves of the renderer spr᪼ call and no half declares (WT36 S21), written after its twin spr᪺ (spr_.4.4.cs:407-487, spir_E1_A2_88.cs:332) and ParagraphLayouter (Gaps/ParagraphLayouter.WT2.cs byo/ᜐ(), ParagraphLayouter.14 CreateScaledBitmap, ParagraphLayouter.37).
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class spr᪼
{
	// spr᪼ has no constructor half: nothing sets these two yet (twins: __.cs constructors of spr᪺, ParagraphLayouter.cs:236-265).
	private Graphics graphics;

	// True when drawing goes to the page canvas instead of the GDI+ Graphics.
	private bool byo;

	// The text range and paragraph being drawn and the paragraph's bounds, set by the drawing halves (spr_.4.cs:15, WelriTec/spr_.cs, spr_.21.cs:19-20; twins ParagraphLayouter CurrentRange/CurrentParagraph/CurrentBounds).
	private TextRange cao;

	private Paragraph can;

	private RectangleF caq = RectangleF.Empty;

	// The space the measured text is trimmed of and padded with (twin ParagraphLayouter LeadingText).
	private string bzz = ' '.ToString();

	// The X of the left and right page borders once drawn, float.MinValue until then (spr᪺ __.cs; twin ParagraphLayouter LeftBound/TopBound).
	private float lastPageWidth = float.MinValue;

	private float lastPageHeight = float.MinValue;

	// The page number, whose parity places inside/outside aligned shapes (twin FontResolver.25 GetDepth()).
	internal int ᜭ()
	{
		return GetDepth();
	}

	internal Graphics ᜐ()
	{
		return graphics;
	}

	internal bool byr()
	{
		return byo;
	}

	// A run font of the given family, size and style (twin FontResolver.31 CreateFont, called at the same places by FontResolver.30:158).
	private ResolvedFont ᜀ(string A_0, float A_1, FontStyle A_2)
	{
		return new FontBuilder(A_0, A_1, A_2).Build();
	}

	internal Graphics ᜄ(Image A_0)
	{
		return Graphics.FromImage(A_0);
	}

	/// <summary>
	/// On the byr() path the image is returned as is. Otherwise it is resampled at its own DPI;
	/// that disposes the input, so only the returned image may be used.
	/// </summary>
	private Image ᜃ(Image A_0)
	{
		if (byr())
		{
			return A_0;
		}
		if (A_0 != null)
		{
			return ᜀ(A_0, new SizeF(A_0.HorizontalResolution, A_0.VerticalResolution));
		}
		return null;
	}

	/// <summary>
	/// Redraws the image at the resolution target.Width (raised by a whole factor under 150 dpi,
	/// lowered from 300 while the base size check rejects the pixel size). The source is disposed.
	/// </summary>
	private Bitmap ᜀ(Image A_0, SizeF A_1)
	{
		int resolution = (int)A_1.Width;
		float vertRatio = resolution / A_1.Height;
		float horzRatio = resolution / A_1.Width;
		int width = (int)(A_0.Size.Width * horzRatio);
		int height = (int)(A_0.Size.Height * vertRatio);
		if (resolution < 150)
		{
			int k = 150 / resolution;
			if (150 % resolution != 0 && k % 2 != 0)
			{
				k++;
			}
			resolution *= k;
			vertRatio = resolution / A_1.Height;
			horzRatio = resolution / A_1.Width;
			width = (int)(A_0.Size.Width * horzRatio);
			height = (int)(A_0.Size.Height * vertRatio);
		}
		if (base.IsAreaTooLarge(width, height))
		{
			resolution = 300;
			vertRatio = resolution / A_1.Height;
			horzRatio = resolution / A_1.Width;
			width = (int)(A_0.Size.Width * horzRatio);
			height = (int)(A_0.Size.Height * vertRatio);
			while (base.IsAreaTooLarge(width, height))
			{
				resolution /= 2;
				vertRatio = resolution / A_1.Height;
				horzRatio = resolution / A_1.Width;
				width = (int)(A_0.Size.Width * horzRatio);
				height = (int)(A_0.Size.Height * vertRatio);
			}
		}
		Bitmap bitmap = new Bitmap(width, height);
		bitmap.SetResolution(resolution, resolution);
		Graphics g = ᜄ(bitmap);
		try
		{
			g.InterpolationMode = InterpolationMode.HighQualityBicubic;
			g.DrawImage(A_0, 0, 0);
			A_0.Dispose();
		}
		finally
		{
			if (g != null)
			{
				g.Dispose();
			}
		}
		return bitmap;
	}

	/// <summary>
	/// Shrinks the image to at most A_1 by A_2 pixels (at least 1 by 1) on a white 24-bit bitmap;
	/// on the byr() path, or when it already fits, the image is returned as is.
	/// </summary>
	private Image ᜀ(Image A_0, float A_1, float A_2)
	{
		Image image = A_0;
		if (!(A_0.Width <= A_1 && A_0.Height <= A_2))
		{
			int width = A_0.Width;
			int height = A_0.Height;
			int newWidth = (int)A_1;
			int newHeight = (int)A_2;
			if (newWidth <= 0)
			{
				newWidth = 1;
			}
			if (newHeight <= 0)
			{
				newHeight = 1;
			}
			if (!byr())
			{
				Bitmap bitmap = new Bitmap(newWidth, newHeight, PixelFormat.Format24bppRgb);
				bitmap.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
				Graphics g = Graphics.FromImage(bitmap);
				try
				{
					g.Clear(Color.White);
					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.DrawImage(A_0, new Rectangle(0, 0, newWidth, newHeight), new Rectangle(0, 0, width, height), GraphicsUnit.Pixel);
				}
				finally
				{
					if (g != null)
					{
						g.Dispose();
					}
				}
				return bitmap;
			}
		}
		return image;
	}
}
