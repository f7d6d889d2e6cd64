/*
 * Measures the size of text for layout with GDI+ character-range measurement, on the Graphics
 * returned by elw(). MeasureText and MeasureTextWrapped do the measuring, and the spacing and
 * scale wrappers adjust their result. MeasureFormattedText reads run properties from a
 * CharacterFormat and then picks a font-handle path or a Font path depending on UsePsCoversion.
 * Each method that creates its own default StringFormat disposes it before returning, and any
 * StringFormat passed in is changed through SetMeasurableCharacterRanges.
 */
using System.Drawing;
using System;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using WelriTec;
using WelriTec.Formatting;

internal partial class FontResolver : PageLayouter, IDisposable
{
    /// <summary>
    /// Strips the U+001E and soft-hyphen characters before measuring, so neither adds width. Text
    /// longer than 20000 characters is measured in slices. The slice widths are summed and the
    /// tallest slice height is kept.
    /// </summary>
    private SizeF MeasureText(string text, Font font, StringFormat format)
    {
        if (text == null)
        {
            return SizeF.Empty;
        }
        if (text.Length == 0)
        {
            return SizeF.Empty;
        }
        text = text.Replace('\u001E'.ToString(), "");
        text = text.Replace('\u00AD'.ToString(), "");
        bool createdFormat = false;
        RectangleF bounds = RectangleF.Empty;
        if (format == null)
        {
            createdFormat = true;
            // A format created here is owned by this call and is disposed at the end. A caller's
            // format keeps the character ranges set below.
            format = this.CreateDefaultStringFormat();
        }
        int maxChunkLength = 20000;
        Region[] regions = null;
        string chunk = string.Empty;
        if (text.Length <= maxChunkLength)
        {
            CharacterRange[] range = new CharacterRange[] { new CharacterRange(0, text.Length) };
            format.SetMeasurableCharacterRanges(range);
            // The int.MaxValue layout rectangle leaves room for the whole string, so the bounds
            // describe the string's own extent.
            regions = this.elw().MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
            bounds = regions[0].GetBounds(this.elw());
            // Twice the region's left offset is added, which pads the width by that offset on both
            // sides.
            bounds.Width += 2f * bounds.X;
        }
        else
        {
            int remaining = text.Length;
            int start = 0;
            RectangleF chunkBounds = RectangleF.Empty;
            // Example: with 45000 characters, the loop measures slices at 0 and 20000, each 20000
            // long. This leaves 5000 for the last slice at 40000. Each slice adds its width plus
            // twice its own left offset.
            while (remaining > maxChunkLength)
            {
                chunk = text.Substring(start, maxChunkLength);
                CharacterRange[] chunkRange = new CharacterRange[] { new CharacterRange(0, chunk.Length) };
                format.SetMeasurableCharacterRanges(chunkRange);
                regions = this.elw().MeasureCharacterRanges(chunk, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                chunkBounds = regions[0].GetBounds(this.elw());
                // When taldaren returns 0 for the slice height against font.Size with tolerance
                // 0.005, the height is replaced by GetCachedFontHeight for that font.
                if (FloatComparer.taldaren((double) chunkBounds.Height, (double) font.Size, 0.005) == 0)
                {
                    chunkBounds.Height = (float) this.GetCachedFontHeight(font);
                }
                float width = bounds.Width + chunkBounds.Width;
                float height = (chunkBounds.Height > bounds.Height) ? chunkBounds.Height : bounds.Height;
                bounds = new RectangleF(bounds.Location, new SizeF(width, height));
                bounds.Width += 2f * chunkBounds.X;
                start += chunk.Length;
                remaining -= chunk.Length;
            }
            chunk = text.Substring(start, remaining);
            CharacterRange[] lastRange = new CharacterRange[] { new CharacterRange(0, chunk.Length) };
            format.SetMeasurableCharacterRanges(lastRange);
            regions = this.elw().MeasureCharacterRanges(chunk, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
            chunkBounds = regions[0].GetBounds(this.elw());
            float lastWidth = bounds.Width + chunkBounds.Width;
            float lastHeight = (chunkBounds.Height > bounds.Height) ? chunkBounds.Height : bounds.Height;
            bounds = new RectangleF(bounds.Location, new SizeF(lastWidth, lastHeight));
            bounds.Width += 2f * chunkBounds.X;
        }
        // The same height replacement is applied to the combined bounds after all slices are
        // merged.
        if (FloatComparer.taldaren((double) bounds.Height, (double) font.Size, 0.005) == 0)
        {
            bounds.Height = (float) this.GetCachedFontHeight(font);
        }
        if (regions != null)
        {
            // Only the first region of the last measured array is disposed here.
            regions[0].Dispose();
            regions = null;
        }
        if (createdFormat)
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    /// <summary>
    /// Removes only U+001E, so soft hyphens are kept, unlike in MeasureText. With smallCaps false
    /// it measures the whole string once. With smallCaps true it measures character by character.
    /// </summary>
    internal SizeF MeasureTextWrapped(string text, Font font, StringFormat format, bool smallCaps)
    {
        if (text == null)
        {
            return SizeF.Empty;
        }
        if (text.Length == 0)
        {
            return SizeF.Empty;
        }
        RectangleF bounds = RectangleF.Empty;
        char separator = '\u001E';
        if (text.Contains(separator.ToString()))
        {
            text = text.Replace(separator.ToString(), "");
        }
        bool createdFormat = false;
        if (format == null)
        {
            createdFormat = true;
            format = this.CreateDefaultStringFormat();
        }
        if (!smallCaps)
        {
            CharacterRange[] range = new CharacterRange[] { new CharacterRange(0, text.Length) };
            format.SetMeasurableCharacterRanges(range);
            Region[] regions = this.elw().MeasureCharacterRanges(text, font, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
            bounds = regions[0].GetBounds(this.elw());
            bounds.Width += 2f * bounds.X;
            if (FloatComparer.taldaren((double) bounds.Height, (double) font.Size, 0.005) == 0)
            {
                bounds.Height = (float) this.GetCachedFontHeight(font);
            }
            if (regions != null)
            {
                regions[0].Dispose();
                regions = null;
            }
        }
        else
        {
            char[] chars = text.ToCharArray();
            // The base height comes from measuring the BookmarkStart.b string with the full font.
            // Per-character heights can only raise it.
            SizeF baseSize = this.MeasureTextWithFont(BookmarkStart.b("", 15), font, format);
            bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, baseSize.Height));
            for (int i = 0; i < chars.Length; i++)
            {
                char ch = chars[i];
                string charText = ch.ToString();
                Font charFont = font;
                // Lowercase letters, spaces and no-break spaces are upper-cased and measured with
                // the font from CreateSubscriptFont. Other characters keep the original font.
                if (char.IsLower(ch) || (ch == ' ') || (ch == '\u00A0'))
                {
                    charText = charText.ToUpper();
                    charFont = this.CreateSubscriptFont(font);
                }
                CharacterRange[] charRange = new CharacterRange[] { new CharacterRange(0, charText.Length) };
                format.SetMeasurableCharacterRanges(charRange);
                Region[] charRegions = this.elw().MeasureCharacterRanges(charText, charFont, new Rectangle(0, 0, int.MaxValue, int.MaxValue), format);
                RectangleF charBounds = charRegions[0].GetBounds(this.elw());
                if (FloatComparer.taldaren((double) charBounds.Height, (double) charFont.Size, 0.005) == 0)
                {
                    charBounds.Height = (float) this.GetCachedFontHeight(charFont);
                }
                // Widths add up per character, each plus twice its left offset, while the height
                // stays at the largest value seen. Example: two characters 6 and 7 wide with
                // offset 1 give 6+2+7+2 = 17.
                float width = bounds.Width + charBounds.Width;
                float height = (charBounds.Height > bounds.Height) ? charBounds.Height : bounds.Height;
                bounds = new RectangleF(bounds.Location, new SizeF(width, height));
                bounds.Width += 2f * charBounds.X;
                if (charRegions != null)
                {
                    charRegions[0].Dispose();
                    charRegions = null;
                }
            }
        }
        if (createdFormat && (format != null))
        {
            format.Dispose();
            format = null;
        }
        return bounds.Size;
    }

    internal SizeF MeasureTextWithSpacing(string text, Font font, StringFormat format, float scale)
    {
        // Calls the combined method with zero spacing, so only the scale takes effect.
        return this.MeasureTextWithSpacingAndScale(text, font, format, 0f, scale);
    }

    internal SizeF MeasureTextWithSpacingAndScale(string text, Font font, StringFormat format, float spacing, float scale)
    {
        SizeF size = this.MeasureTextWithFont(text, font, format);
        // Scale touches only the width and is applied only when positive and not 1. For example,
        // width 100 at scale 0.8 becomes 80, while 0 or negative values leave it unchanged.
        if ((scale != 1f) && (scale > 0f))
        {
            size = new SizeF(size.Width * scale, size.Height);
        }
        // ExtendSize is given the character count, and it is skipped for empty text or zero
        // spacing.
        if (!string.IsNullOrEmpty(text) && (spacing != 0f))
        {
            size = this.ExtendSize(size, text.Length, spacing);
        }
        return size;
    }

    internal SizeF MeasureTextWrappedWithSpacing(string text, Font font, StringFormat format, bool smallCaps, float spacing)
    {
        // Spacing is applied after the wrapped measurement, using the length of the text as passed
        // in. That count is taken before MeasureTextWrapped removes any separators.
        SizeF size = this.MeasureTextWrapped(text, font, format, smallCaps);
        if (!string.IsNullOrEmpty(text) && (spacing != 0f))
        {
            size = this.ExtendSize(size, text.Length, spacing);
        }
        return size;
    }

    internal SizeF MeasureTextWrappedWithSpacingAndScale(string text, Font font, StringFormat format, bool smallCaps, float spacing, float scale)
    {
        // Applies scale before spacing, so any width ExtendSize adds is not scaled.
        SizeF size = this.MeasureTextWrapped(text, font, format, smallCaps);
        if ((scale != 1f) && (scale > 0f))
        {
            size = new SizeF(size.Width * scale, size.Height);
        }
        if (!string.IsNullOrEmpty(text) && (spacing != 0f))
        {
            size = this.ExtendSize(size, text.Length, spacing);
        }
        return size;
    }

    internal SizeF MeasureFormattedText(string text, CharacterFormat format)
    {
        if (text == null)
        {
            return default(SizeF);
        }
        if (format == null)
        {
            return default(SizeF);
        }
        // Assumes the format is a CharacterFormatWrapper whose result casts to RunProperties. The
        // later property calls rely on that cast succeeding.
        RunProperties properties = ((CharacterFormatWrapper) format).__n5feceb66ffc86f38d952786c() as RunProperties;
        SizeF size = default(SizeF);
        StringFormat stringFormat = null;
        Font font = null;
        bool createdFormat = false;
        FontHandle fontHandle = null;
        // The Font path builds its own Font and StringFormat. The other path gets a FontHandle
        // from MeasureFormat and leaves stringFormat null.
        if (!this.UsePsCoversion())
        {
            font = this.CreateFont(format);
            createdFormat = true;
            stringFormat = this.CreateStringFormat(format);
        }
        else
        {
            fontHandle = this.MeasureFormat(format);
        }
        // When myw is true, the value is passed on as the smallCaps flag or equivalent argument,
        // and the text is not upper-cased first.
        if (properties.myw())
        {
            if (this.UsePsCoversion())
            {
                size = this.MeasureText(text, fontHandle, stringFormat, properties.myw());
            }
            else
            {
                size = this.MeasureTextWrapped(text, font, stringFormat, properties.myw());
            }
        }
        else
        {
            // When myw is false and myx is true, the text is upper-cased before measuring, and its
            // length is then used for spacing.
            if (properties.myx())
            {
                text = text.ToUpper();
            }
            if (this.UsePsCoversion())
            {
                size = this.MeasureText(text, fontHandle, stringFormat);
            }
            else
            {
                size = this.MeasureTextWithFont(text, font, stringFormat);
            }
        }
        // createdFormat is set only on the Font path, so the null stringFormat of the handle path
        // is never disposed.
        if (createdFormat)
        {
            stringFormat.Dispose();
            stringFormat = null;
        }
        // When myv is true, the width is made non-negative before scale and spacing are applied.
        if (properties.myv())
        {
            size = new SizeF(Math.Abs(size.Width), size.Height);
        }
        // Scaling by myy and then spacing by myz follow the same order and rules as
        // MeasureTextWrappedWithSpacingAndScale.
        if ((properties.myy() != 1f) && (properties.myy() > 0f))
        {
            size = new SizeF(size.Width * properties.myy(), size.Height);
        }
        if (!string.IsNullOrEmpty(text) && (properties.myz() != 0f))
        {
            size = this.ExtendSize(size, text.Length, properties.myz());
        }
        return size;
    }
}
