/*
 * Measures the width and height of text strings through GDI+ MeasureCharacterRanges, with one
 * measurable range per call over an unbounded rectangle. Text longer than 20000 characters is
 * measured in consecutive chunks whose widths are summed and whose heights are maxed. A
 * per-character path uppercases lowercase letters and spaces and measures them with a separate
 * font. Wrapper overloads scale the width and then pass the size, text length and spacing to
 * another overload, while the CharacterFormat overload derives font, format and caps, bidi, scale
 * and spacing settings from the format.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Formatting;

internal partial class spr᪼ : RendererBase, IDisposable
{
	/// <summary>
	/// Returns SizeF.Empty for null or empty text, otherwise the combined bounds of one range or of
	/// several chunks.
	/// </summary>
	private SizeF ᜀ(string text, Font font, StringFormat format)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		// Two control characters are swapped for the string from BookmarkStart.b before measuring,
		// so the measured text can differ from the caller's.
		text = text.Replace('\u001E'.ToString(), BookmarkStart.b("∎", 8));
		text = text.Replace('\u00AD'.ToString(), BookmarkStart.b("∎", 8));
		bool ownsFormat = false;
		RectangleF total = default(RectangleF);
		// A format created here is disposed at the end. A caller's format is not disposed, but its
		// measurable ranges are overwritten.
		if (format == null)
		{
			ownsFormat = true;
			format = ᜀ();
		}
		// For example, 45000 characters give two loop chunks of 20000 and a final chunk of 5000.
		int chunkLength = 20000;
		Region[] regions = null;
		string chunk = string.Empty;
		if (text.Length <= chunkLength)
		{
			CharacterRange[] ranges = new CharacterRange[1]
			{
				new CharacterRange(0, text.Length)
			};
			format.SetMeasurableCharacterRanges(ranges);
			regions = ᜐ().MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			total = regions[0].GetBounds(ᜐ());
			// Twice the left offset X is added, so the leading offset is counted on the trailing
			// side too.
			total.Width += 2f * total.X;
		}
		else
		{
			int remaining = text.Length;
			int start = 0;
			RectangleF chunkBounds = default(RectangleF);
			float width;
			float height;
			while (remaining > chunkLength)
			{
				chunk = text.Substring(start, chunkLength);
				CharacterRange[] ranges = new CharacterRange[1]
				{
					new CharacterRange(0, chunk.Length)
				};
				format.SetMeasurableCharacterRanges(ranges);
				regions = ᜐ().MeasureCharacterRanges(chunk, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				chunkBounds = regions[0].GetBounds(ᜐ());
				regions[0].Dispose();
				// When the comparison of the chunk height with the font size at tolerance 0.005
				// returns 0, the height comes from ᜅ(font) instead.
				if (t.ᜀ((double)chunkBounds.Height, (double)font.Size, 0.005) == 0)
				{
					chunkBounds.Height = (float)ᜅ(font);
				}
				width = total.Width + chunkBounds.Width;
				// Width accumulates across chunks, while height keeps the tallest chunk.
				height = chunkBounds.Height > total.Height ? chunkBounds.Height : total.Height;
				total = new RectangleF(total.Location, new SizeF(width, height));
				// Each chunk adds its own 2×X, so offsets are counted once per chunk.
				total.Width += 2f * chunkBounds.X;
				start += chunk.Length;
				remaining -= chunk.Length;
			}
			// The loop runs only while more than 20000 characters remain, so this final chunk
			// holds between 1 and 20000 characters.
			chunk = text.Substring(start, remaining);
			CharacterRange[] lastRanges = new CharacterRange[1]
			{
				new CharacterRange(0, chunk.Length)
			};
			format.SetMeasurableCharacterRanges(lastRanges);
			regions = ᜐ().MeasureCharacterRanges(chunk, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			chunkBounds = regions[0].GetBounds(ᜐ());
			width = total.Width + chunkBounds.Width;
			height = chunkBounds.Height > total.Height ? chunkBounds.Height : total.Height;
			total = new RectangleF(total.Location, new SizeF(width, height));
			total.Width += 2f * chunkBounds.X;
		}
		// The combined height gets the same check as each chunk.
		if (t.ᜀ((double)total.Height, (double)font.Size, 0.005) == 0)
		{
			total.Height = (float)ᜅ(font);
		}
		// Only the last region array is still held here; earlier chunk regions are disposed
		// inside the loop.
		if (regions != null)
		{
			regions[0].Dispose();
			regions = null;
		}
		if (ownsFormat)
		{
			format.Dispose();
			format = null;
		}
		return total.Size;
	}

	/// <summary>
	/// When perCharacter is false, the whole text is one range. When it is true, each character is
	/// measured separately and the results are summed.
	/// </summary>
	internal SizeF ᜀ(string text, Font font, StringFormat format, bool perCharacter)
	{
		if (text == null || text.Length == 0)
		{
			return SizeF.Empty;
		}
		RectangleF bounds = default(RectangleF);
		char separator = '\u001E';
		if (text.Contains(separator.ToString()))
		{
			// The separator is replaced only when it is present.
			text = text.Replace(separator.ToString(), BookmarkStart.b("␈", 2));
		}
		bool ownsFormat = false;
		if (format == null)
		{
			ownsFormat = true;
			format = ᜀ();
		}
		Region[] regions = null;
		if (!perCharacter)
		{
			CharacterRange[] ranges = new CharacterRange[1]
			{
				new CharacterRange(0, text.Length)
			};
			format.SetMeasurableCharacterRanges(ranges);
			regions = ᜐ().MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
			bounds = regions[0].GetBounds(ᜐ());
			bounds.Width += 2f * bounds.X;
			if (t.ᜀ((double)bounds.Height, (double)font.Size, 0.005) == 0)
			{
				bounds.Height = (float)ᜅ(font);
			}
		}
		else
		{
			char[] chars = text.ToCharArray();
			// Height starts at the measured height of a fixed string, so the result is never
			// shorter than that. Width starts at 0.
			SizeF lineSize = ᜁ(BookmarkStart.b("⤈", 2), font, format);
			bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, lineSize.Height));
			for (int i = 0; i < chars.Length; i++)
			{
				char ch = chars[i];
				string charText = ch.ToString();
				Font charFont = font;
				// Lowercase letters, spaces and non-breaking spaces are uppercased and measured
				// with ᜆ(font). Other characters keep the original font.
				if (char.IsLower(ch) || ch == ' ' || ch == '\u00A0')
				{
					charText = charText.ToUpper();
					charFont = ᜆ(font);
				}
				CharacterRange[] charRanges = new CharacterRange[1]
				{
					new CharacterRange(0, charText.Length)
				};
				format.SetMeasurableCharacterRanges(charRanges);
				Region[] charRegions = ᜐ().MeasureCharacterRanges(charText, charFont, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
				RectangleF charBounds = charRegions[0].GetBounds(ᜐ());
				if (t.ᜀ((double)charBounds.Height, (double)charFont.Size, 0.005) == 0)
				{
					charBounds.Height = (float)ᜅ(charFont);
				}
				float width = bounds.Width + charBounds.Width;
				float height = charBounds.Height > bounds.Height ? charBounds.Height : bounds.Height;
				bounds = new RectangleF(bounds.Location, new SizeF(width, height));
				// Like the chunk path, each character adds its own 2×X.
				bounds.Width += 2f * charBounds.X;
				// Character regions are disposed on every iteration. On this path regions stays
				// null, so the disposal below is skipped.
				if (charRegions != null)
				{
					charRegions[0].Dispose();
					charRegions = null;
				}
			}
		}
		if (regions != null)
		{
			regions[0].Dispose();
			regions = null;
		}
		if (ownsFormat && format != null)
		{
			format.Dispose();
			format = null;
		}
		return bounds.Size;
	}

	internal SizeF ᜀ(string text, Font font, StringFormat format, float scale)
	{
		return ᜀ(text, font, format, 0f, scale);
	}

	/// <summary>
	/// Scale applies only when it is positive and not 1. For example, width 100 with scale 0.5
	/// gives 50, and the height is unchanged. Spacing is applied after scaling, based on the text
	/// length.
	/// </summary>
	internal SizeF ᜀ(string text, Font font, StringFormat format, float spacing, float scale)
	{
		SizeF result = ᜁ(text, font, format);
		if (scale != 1f && scale > 0f)
		{
			result = new SizeF(result.Width * scale, result.Height);
		}
		if (string.IsNullOrEmpty(text) || spacing == 0f)
		{
			return result;
		}
		result = ᜀ(result, text.Length, spacing);
		return result;
	}

	/// <summary>
	/// This overload adds no scaling, only the spacing adjustment after the caps-aware measurement.
	/// </summary>
	internal SizeF ᜀ(string text, Font font, StringFormat format, bool perCharacter, float spacing)
	{
		SizeF result = ᜀ(text, font, format, perCharacter);
		if (string.IsNullOrEmpty(text) || spacing == 0f)
		{
			return result;
		}
		result = ᜀ(result, text.Length, spacing);
		return result;
	}

	internal SizeF ᜀ(string text, Font font, StringFormat format, bool perCharacter, float spacing, float scale)
	{
		SizeF result = ᜀ(text, font, format, perCharacter);
		if (scale != 1f && scale > 0f)
		{
			result = new SizeF(result.Width * scale, result.Height);
		}
		if (string.IsNullOrEmpty(text) || spacing == 0f)
		{
			return result;
		}
		result = ᜀ(result, text.Length, spacing);
		return result;
	}

	/// <summary>
	/// Returns an empty size for null text or a null characterFormat.
	/// </summary>
	internal SizeF ᜀ(string text, CharacterFormat characterFormat)
	{
		if (text == null)
		{
			return default(SizeF);
		}
		if (characterFormat == null)
		{
			return default(SizeF);
		}
		lq settings = ((sprឌ)characterFormat).Format as lq;
		SizeF size = default(SizeF);
		StringFormat format = null;
		Font font = null;
		bool ownsFormat = false;
		__ndf9c5f253ebabc29df565b46 renderFont = null;
		// When byr() is true, ᜂ supplies the font and format stays null. Otherwise format is
		// always null at this point, so a new one is created and disposed below.
		if (byr())
		{
			renderFont = ᜂ(characterFormat);
		}
		else
		{
			font = ᜃ(characterFormat);
			if (format == null)
			{
				ownsFormat = true;
				format = ᜁ(characterFormat);
			}
		}
		// Small caps takes precedence over all caps. In that case the text is not uppercased up
		// front, because the per-character path handles it.
		if (settings.IsSmallCaps())
		{
			if (byr())
			{
				size = ᜀ(text, renderFont, format, settings.IsSmallCaps());
			}
			else
			{
				size = ᜀ(text, font, format, settings.IsSmallCaps());
			}
		}
		else
		{
			if (settings.IsAllCaps())
			{
				text = text.ToUpper();
			}
			if (byr())
			{
				size = ᜀ(text, renderFont, format);
			}
			else
			{
				size = ᜁ(text, font, format);
			}
		}
		if (ownsFormat)
		{
			format.Dispose();
			format = null;
		}
		// Bidi text keeps the absolute width.
		if (settings.IsBidi())
		{
			size = new SizeF(Math.Abs(size.Width), size.Height);
		}
		// Scaling runs before spacing, matching the wrapper overloads.
		if (settings.GetTextScale() != 1f && settings.GetTextScale() > 0f)
		{
			size = new SizeF(size.Width * settings.GetTextScale(), size.Height);
		}
		// Spacing uses the length of the text after any all-caps conversion.
		if (string.IsNullOrEmpty(text) || settings.GetCharacterSpacing() == 0f)
		{
			return size;
		}
		size = ᜀ(size, text.Length, settings.GetCharacterSpacing());
		return size;
	}
}
