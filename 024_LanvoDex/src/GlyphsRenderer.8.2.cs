/*
 * Helper members of GlyphsRenderer that turn XPS Glyphs attributes into PDF objects. GetFont
 * builds fonts from font streams held in resourceStore and caches them there, so each URI and size
 * pair is built once. GetBrush sends a brush string to a resource brush, an ICC color or an HTML
 * color. The number parsers and Clamp01 feed ParseColor and GetIccBrush. Sizes and points are
 * converted from 96-dpi pixels to points.
 */
using System;
using System.Collections.Generic;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;
using Schema = LanvoDex.Exporting.XPS.Schema;

internal partial class GlyphsRenderer : IDisposable
{
	private PdfFontBase GetFont(Schema.Glyphs glyphs)
	{
		PdfTrueTypeFont trueTypeFont = null;
		// The size is in points, so the cache key below joins the URI and the point size; a 16 px
		// em size gives 12, so "font.odttf" becomes the key "font.odttf12".
		float fontSize = this.PixelsToPoints(glyphs.FontRenderingEmSize);
		if (glyphs.UnicodeString != null)
		{
			PdfString.__ne7f6c011776e8db7cd330b54(glyphs.UnicodeString);
		}
		if (glyphs.FontUri != null)
		{
			if (this.resourceStore.jci().ContainsKey(glyphs.FontUri + fontSize))
			{
				trueTypeFont = this.resourceStore.jci()[glyphs.FontUri + fontSize];
			}
			else if (this.resourceStore.jck().ContainsKey(glyphs.FontUri))
			{
				System.IO.MemoryStream memoryStream = (System.IO.MemoryStream)this.resourceStore.jck()[glyphs.FontUri];
				memoryStream.Position = 0L;
				memoryStream.Position = 0L;
				trueTypeFont = new PdfTrueTypeFont(memoryStream, fontSize, glyphs.FontUri);
				this.resourceStore.jci().Add(glyphs.FontUri + fontSize, trueTypeFont);
			}
			else
			{
				// First use of this URI: the stream comes from resourceStore by URI, then both the
				// stream and the new font are cached for later calls.
				System.IO.MemoryStream memoryStream2 = (System.IO.MemoryStream)this.resourceStore.jct(glyphs.FontUri);
				memoryStream2.Position = 0L;
				memoryStream2.Position = 0L;
				trueTypeFont = new PdfTrueTypeFont(memoryStream2, fontSize, glyphs.FontUri);
				this.resourceStore.jck().Add(glyphs.FontUri, memoryStream2);
				this.resourceStore.jci().Add(glyphs.FontUri + fontSize, trueTypeFont);
			}
		}
		else if (glyphs.DeviceFontName != null)
		{
			System.Drawing.Font deviceFont = new System.Drawing.Font(glyphs.DeviceFontName, fontSize, this.ToFontStyle(glyphs.StyleSimulations));
			trueTypeFont = new PdfTrueTypeFont(deviceFont, true);
		}
		return trueTypeFont;
	}

	/// <summary>
	/// Runs the bytes through the transform that ServiceLocator supplies and ContentWriter2, and
	/// returns the written bytes; the parameter is reused to hold the result.
	/// </summary>
	private byte[] CompressContent(byte[] data)
	{
		byte[] source = data;
		IContentBlock obj = (TransformedData)ServiceLocator.Instance().__n4e07408562bedb8b60ce05c1().__n5feceb66ffc86f38d952786c(TransformKinds.mwh(), new ByteArraySource(source));
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		byte[] result;
		using (memoryStream)
		{
			ContentWriter2 writer = ContentWriter2.abjh(obj, memoryStream);
			writer.abjh();
			memoryStream.Close();
			// MemoryStream.ToArray still works after Close, so reading the buffer here is valid.
			data = memoryStream.ToArray();
		}
		result = data;
		return result;
	}

	/// <summary>
	/// A null value gives a null brush; other strings are matched by checking for "Transparent"
	/// first, then a leading "#", then falling back to an HTML color name.
	/// </summary>
	private PdfBrush GetBrush(string value)
	{
		PdfBrush result = null;
		if (value == null)
		{
			return null;
		}
		if (value.Contains("Transparent"))
		{
			// This stays the result when the loaded brush is not one of the three handled kinds.
			PdfBrush transparent = PdfBrushes.Transparent;
			Schema.Brush brush = this.LoadResource(value) as Schema.Brush;
			if (brush.Item is Schema.SolidColorBrush)
			{
				transparent = new PdfSolidBrush((PdfRGBColor)this.ParseColor((brush.Item as Schema.SolidColorBrush).Color));
			}
			else if (brush.Item is Schema.LinearGradientBrush)
			{
				transparent = this.CreateLinearGradientBrush(brush.Item as Schema.LinearGradientBrush);
			}
			else if (brush.Item is Schema.RadialGradientBrush)
			{
				transparent = this.CreateRadialGradientBrush(brush.Item as Schema.RadialGradientBrush);
			}
			result = transparent;
		}
		else if (value.StartsWith("#"))
		{
			double alpha = 1.0;
			result = this.GetIccBrush(value, ref alpha);
		}
		else
		{
			result = new PdfSolidBrush(new PdfRGBColor(System.Drawing.ColorTranslator.FromHtml(value)));
		}
		return result;
	}

	/// <summary>
	/// Maps each simulation to the matching GDI style; an unlisted value keeps Regular.
	/// </summary>
	private System.Drawing.FontStyle ToFontStyle(Schema.StyleSimulations simulations)
	{
		System.Drawing.FontStyle result = System.Drawing.FontStyle.Regular;
		switch (simulations)
		{
		case Schema.StyleSimulations.None:
			break;
		case Schema.StyleSimulations.BoldSimulation:
			result = System.Drawing.FontStyle.Bold;
			break;
		case Schema.StyleSimulations.ItalicSimulation:
			result = System.Drawing.FontStyle.Italic;
			break;
		case Schema.StyleSimulations.BoldItalicSimulation:
			result = (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			break;
		}
		return result;
	}

	private System.Drawing.FontStyle ToGdiFontStyle(PdfFontStyle style)
	{
		System.Drawing.FontStyle fontStyle = System.Drawing.FontStyle.Regular;
		if ((style & PdfFontStyle.Bold) == PdfFontStyle.Bold)
		{
			fontStyle |= System.Drawing.FontStyle.Bold;
		}
		if ((style & PdfFontStyle.Italic) == PdfFontStyle.Italic)
		{
			fontStyle |= System.Drawing.FontStyle.Italic;
		}
		if ((style & PdfFontStyle.Strikeout) == PdfFontStyle.Strikeout)
		{
			fontStyle |= System.Drawing.FontStyle.Strikeout;
		}
		if ((style & PdfFontStyle.Underline) == PdfFontStyle.Underline)
		{
			fontStyle |= System.Drawing.FontStyle.Underline;
		}
		return fontStyle;
	}

	/// <summary>
	/// At 96 pixels and 72 points per inch, 96 px becomes 72 pt and 16 px becomes 12 pt.
	/// </summary>
	private float PixelsToPoints(double pixels)
	{
		return (float)pixels * 72f / 96f;
	}

	private System.Drawing.PointF ConvertPoint(System.Drawing.PointF point)
	{
		return new System.Drawing.PointF(this.PixelsToPoints((double)point.X), this.PixelsToPoints((double)point.Y));
	}

	/// <summary>
	/// Exact, case-sensitive match against the private font families; returns -1 when no family has
	/// that name.
	/// </summary>
	private int FindFontFamilyIndex(string familyName)
	{
		int i = 0;
		while (i < this.GetPrivateFonts().Families.Length)
		{
			if (this.GetPrivateFonts().Families[i].Name == familyName)
			{
				return i;
			}
			i++;
		}
		return -1;
	}

	/// <summary>
	/// Comma-separated values are scRGB text with an optional leading alpha: "#0.5,1,0,0" gives
	/// alpha 0.5 and full red. A value with no comma goes to FromHtml unchanged, as in "#FF0000".
	/// </summary>
	private System.Drawing.Color ParseColor(string value)
	{
		string[] parts = value.Replace("#", string.Empty).Split(new char[]
		{
			','
		});
		System.Drawing.Color color = System.Drawing.Color.Empty;
		if (parts != null && parts.Length > 1)
		{
			int index = 0;
			double[] components = new double[4];
			components[0] = this.Clamp01((double)((parts.Length == 4) ? GlyphsRenderer.ParseDouble(parts[index++]) : 1.0));
			components[1] = this.Clamp01(GlyphsRenderer.ParseDouble(parts[index++]));
			components[2] = this.Clamp01(GlyphsRenderer.ParseDouble(parts[index++]));
			components[3] = this.Clamp01(GlyphsRenderer.ParseDouble(parts[index++]));
			// Each clamped value is scaled by 256 and truncated, with exactly 1.0 mapped to 255 so
			// it stays in byte range; 0.5 becomes 128.
			int alpha = (int)((components[0] == 1.0) ? 255.0 : (components[0] * 256.0));
			int red = (int)((components[1] == 1.0) ? 255.0 : (components[1] * 256.0));
			int green = (int)((components[2] == 1.0) ? 255.0 : (components[2] * 256.0));
			int blue = (int)((components[3] == 1.0) ? 255.0 : (components[3] * 256.0));
			color = System.Drawing.Color.FromArgb(alpha, red, green, blue);
		}
		else
		{
			color = System.Drawing.ColorTranslator.FromHtml(value);
		}
		return color;
	}

	/// <summary>
	/// Text that fails to parse with the invariant culture gives 0 instead of an exception.
	/// </summary>
	internal static float ParseFloat(string value)
	{
		float result = 0f;
		float parsed;
		if (float.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parsed))
		{
			result = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}
		return result;
	}

	internal static double ParseDouble(string value)
	{
		double result = 0.0;
		double parsed;
		if (double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out parsed))
		{
			result = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
		}
		return result;
	}

	internal double Clamp01(double value)
	{
		if (value > 1.0)
		{
			return 1.0;
		}
		if (value < 0.0)
		{
			return 0.0;
		}
		return value;
	}

	/// <summary>
	/// Reads strings of the form "sc &lt;profile key&gt; a,c1,c2,…": the second token names an ICC
	/// profile and the third holds alpha followed by the color components. An unknown profile key
	/// returns null.
	/// </summary>
	internal PdfBrush GetIccBrush(string value, ref double alpha)
	{
		PdfSolidBrush result = null;
		if (value.StartsWith("sc"))
		{
			string[] parts = value.Split(new char[]
			{
				' '
			});
			string key = parts[1];
			byte[] profileData = null;
			PdfICCColorSpace pdfICCColorSpace = null;
			int profileIndex = this.resourceStore.jcn(key);
			if (profileIndex == -1)
			{
				return result;
			}
			string[] values = parts[2].Split(new char[]
			{
				','
			});
			int valueCount = values.Length;
			// Reuses a cached color space that has the same profile index and component count, so
			// each profile and component count pair makes only one PDF color space.
			foreach (KeyValuePair<ColorSpaceKey, PdfICCColorSpace> keyValuePair in this.colorSpaceCache)
			{
				if (keyValuePair.Key.wsc() == profileIndex && keyValuePair.Key.wse() == valueCount - 1)
				{
					pdfICCColorSpace = keyValuePair.Value;
					break;
				}
			}
			if (pdfICCColorSpace == null)
			{
				profileData = (this.resourceStore.jcm(key) as System.IO.MemoryStream).ToArray();
				pdfICCColorSpace = new PdfICCColorSpace();
				pdfICCColorSpace.ProfileData = profileData;
				// Five values mean alpha plus four components, so the space is set up as CMYK with
				// four components.
				if (valueCount == 5)
				{
					pdfICCColorSpace.AlternateColorSpace = new PdfDeviceColorSpace(PdfColorSpace.CMYK);
					pdfICCColorSpace.ColorComponents = 4;
				}
				this.colorSpaceCache.Add(new ColorSpaceKey(profileIndex, profileData, valueCount - 1), pdfICCColorSpace);
			}
			double[] components = new double[(int)pdfICCColorSpace.ColorComponents];
			// Alpha goes back to the caller through the ref parameter and is not part of the ICC
			// color; every value is clamped to the range 0 to 1.
			alpha = this.Clamp01(GlyphsRenderer.ParseDouble(values[0]));
			PdfICCColor pdfICCColor = new PdfICCColor(pdfICCColorSpace);
			for (int i = 1; i < valueCount; i++)
			{
				components[i - 1] = this.Clamp01(GlyphsRenderer.ParseDouble(values[i]));
			}
			pdfICCColor.ColorComponents = components;
			result = new PdfSolidBrush(pdfICCColor);
		}
		return result;
	}

	/// <summary>
	/// Throws on a null or empty array; returns false when any coordinate lies beyond roughly the
	/// size of int.MaxValue.
	/// </summary>
	private bool ValidatePoints(System.Drawing.PointF[] points)
	{
		if (points == null || points.Length < 1)
		{
			throw new System.ArgumentException("points");
		}
		foreach (System.Drawing.PointF pointF in points)
		{
			if (pointF.X > 2.1474836E+09f)
			{
				return false;
			}
			if (pointF.X < -2.1474836E+09f)
			{
				return false;
			}
			if (pointF.Y > 2.1474836E+09f)
			{
				return false;
			}
			if (pointF.Y < -2.1474836E+09f)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only drops the references held by this renderer; none of the referenced objects is disposed
	/// here.
	/// </summary>
	public void Dispose()
	{
		this.fixedPage = null;
		this.page = null;
		this.resourceStore = null;
		this.canvas = null;
		this.unitConvertor = null;
	}
}
