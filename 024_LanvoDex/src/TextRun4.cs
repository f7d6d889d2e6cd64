/*
 * Holds the drawing state of one text run (fill and outline colour, font name and style, size,
 * spacing, scaling, pen position) and paints it onto a System.Drawing Graphics. Draw picks one of
 * three routes: FontContext.DrawText draws symbolic, horizontal, non-Type3 fonts when their glyphs
 * can be used; ApplyGlyphSettings handles one font subtype; everything else goes to RenderText.
 * RenderText builds a GDI+ Font, works out a baseline origin, decodes the run through FontContext,
 * and paints it in one of three ways: per character, per word, or as one string. CurrentX is
 * shared with the caller, and every RenderText path that draws advances it by the painted width,
 * so consecutive runs continue where the previous one stopped. MeasureText prefers widths from the
 * font program and falls back to GDI+ measurement.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render.Font;


/// <summary>
/// Mutable run record: every field is internal and is also exposed through a pass-through property,
/// so callers may set either form with the same effect.
/// </summary>
internal class TextRun4
{
    internal Color TextColor;
    internal string NormalizedFontName;
    internal float FontSize;
    internal FontStyle FontStyles;
    internal string TextContent;
    /// <summary>
    /// Percentage value: RenderText divides it by 100 before scaling the advance or the x axis, and
    /// a negative value flips the ascent offset of non-standard fonts.
    /// </summary>
    internal float HorizontalScaling;
    internal float WordSpacing;
    internal float CharacterSpacing;
    /// <summary>
    /// Horizontal pen position added to the origin of every draw; RenderText increases it after
    /// each character, word or whole run.
    /// </summary>
    internal float PositionX;
    internal bool VerticalMode;
    internal FontCatalog Context;
    /// <summary>
    /// Gates only the filled drawing in the single-string path; outlines and the spacing paths
    /// ignore it.
    /// </summary>
    internal bool Enabled;
    internal bool IsOutlined;
    internal Color OutlineColor;
    /// <summary>
    /// Stroke width for the outline path; starts at 1 and is overridden to 0.1 for one font name at
    /// draw time.
    /// </summary>
    private float penWidth = 1f;

    internal TextRun4(string text)
    {
        TextContent = text;
    }

    internal bool IsEnabled
    {
        get { return Enabled; }
        set { Enabled = value; }
    }

    internal bool Outlined
    {
        get { return IsOutlined; }
        set { IsOutlined = value; }
    }

    internal Color Outline
    {
        get { return OutlineColor; }
        set { OutlineColor = value; }
    }

    internal FontStyle Style
    {
        get { return FontStyles; }
        set { FontStyles = value; }
    }

    internal Color FillColor
    {
        get { return TextColor; }
        set { TextColor = value; }
    }

    internal string FontName
    {
        get { return NormalizedFontName; }
        set
        {
            // Style is read from the raw value before normalisation, because NormalizeFontName may
            // remove parts of the name that ParseFontStyle looks for.
            ParseFontStyle(value);
            NormalizedFontName = NormalizeFontName(value);
        }
    }

    internal float Size
    {
        get { return FontSize; }
        set { FontSize = value; }
    }

    internal string Text
    {
        get { return TextContent; }
        set { TextContent = value; }
    }

    internal float HorizontalScale
    {
        get { return HorizontalScaling; }
        set { HorizontalScaling = value; }
    }

    internal float WordSpace
    {
        get { return WordSpacing; }
        set { WordSpacing = value; }
    }

    internal FontCatalog FontContext
    {
        get { return Context; }
        set { Context = value; }
    }

    internal float CurrentX
    {
        get { return PositionX; }
        set { PositionX = value; }
    }

    internal float CharSpace
    {
        get { return CharacterSpacing; }
        set { CharacterSpacing = value; }
    }

    internal bool Vertical
    {
        get { return VerticalMode; }
        set { VerticalMode = value; }
    }

    internal float PenWidth
    {
        get { return penWidth; }
        set { penWidth = value; }
    }

    /// <summary>
    /// Breaks the name into words at characters from a separator set, rejoins them with a separator
    /// string, applies whole-name substitutions, strips at most one suffix and trims. A separator
    /// character opens a new word only when the previous character is not also a separator, so a
    /// run of separators stays together at the start of the following word. Example: for a
    /// ten-character name with separators only at indexes 3 and 7, the words are characters 0–2,
    /// 3–6 and 7–9.
    /// </summary>
    internal static string NormalizeFontName(string name)
    {
        string source = name;
        if (source.Contains(PdfNamedAction.b("", 12)))
            source = source.Replace(PdfNamedAction.b("", 12), PdfNamedAction.b("", 12));

        string[] words = { "" };
        int count = 0;
        for (int i = 0; i < source.Length; i++)
        {
            string word = source.Substring(i, 1);
            if (PdfNamedAction.b("", 12).Contains(word) && i > 0)
            {
                char previous = source[i - 1];
                if (!PdfNamedAction.b("", 12).Contains(previous.ToString()))
                {
                    count++;
                    // The array grows by one slot per new word; copying count entries keeps the
                    // words built so far, and the new last slot starts as null, which the
                    // concatenation below treats as empty.
                    string[] newWords = new string[count + 1];
                    System.Array.Copy(words, 0, newWords, 0, count);
                    words = newWords;
                }
            }
            words[count] = words[count] + word;
        }

        // Every word, the last one included, is followed by the joining string, so the result
        // carries a trailing copy of it until the checks and the final Trim.
        name = string.Empty;
        foreach (string part in words)
            name = name + part + PdfNamedAction.b("", 12);

        if (name.Contains(PdfNamedAction.b("", 12)))
            name = PdfNamedAction.b("", 12);

        if (name == PdfNamedAction.b("", 12))
            name = PdfNamedAction.b("", 12);

        // These branches are exclusive, so only the first matching string is removed even when the
        // name contains more than one of them.
        if (name.Contains(PdfNamedAction.b("", 12)))
            name = name.Replace(PdfNamedAction.b("", 12), "");
        else if (name.Contains(PdfNamedAction.b("", 12)))
            name = name.Replace(PdfNamedAction.b("", 12), "");
        else if (name.Contains(PdfNamedAction.b("", 12)))
            name = name.Replace(PdfNamedAction.b("", 12), "");

        return name.Trim();
    }

    /// <summary>
    /// Checks three markers in order and stops at the first match, so the result is Regular, Bold
    /// or Italic, never a combination; if no marker matches, the previous Style is kept.
    /// </summary>
    internal void ParseFontStyle(string name)
    {
        if (name.Contains(PdfNamedAction.b("", 14)))
        {
            Style = FontStyle.Regular;
            return;
        }
        if (name.Contains(PdfNamedAction.b("", 14)))
        {
            Style = FontStyle.Bold;
            return;
        }
        if (name.Contains(PdfNamedAction.b("", 14)))
        {
            Style = FontStyle.Italic;
        }
    }

    /// <summary>
    /// Size is made non-negative first, because every later path builds fonts and measures text
    /// from it.
    /// </summary>
    internal void Draw(Graphics graphics, ContentStreamRenderer renderer, bool render)
    {
        Size = Math.Abs(Size);

        if (FontContext.IsSymbolic && !Vertical && FontContext.IsNotType3Font())
        {
            // Glyph drawing is the default; only a Type0 font whose first descendant is a TTFFont
            // can turn it off, and it does so when that font is not embedded.
            bool useGlyphs = true;
            if (FontContext.CurrentFont != null && FontContext.CurrentFont is Type0Font)
            {
                TTFFont font = (FontContext.CurrentFont as Type0Font).GetDescendantFont(0) as TTFFont;
                if (font != null)
                    useGlyphs = font.isEmbedded;
            }

            if (useGlyphs)
            {
                // The drawing point is raised by the renderer's offset before FontContext draws
                // the glyphs.
                PointF location = new PointF(renderer.Location.X, renderer.Location.Y - renderer.Offset);
                FontContext.DrawText(renderer, this, graphics, location);
            }
            else
            {
                RenderText(graphics, renderer, render);
            }
            return;
        }

        // Fonts of this subtype are handed to FontContext entirely, and nothing here moves
        // CurrentX for them.
        if (FontContext != null && FontContext.CurrentFont != null
            && FontContext.CurrentFont.Subtype == PdfNamedAction.b("", 18))
        {
            FontContext.ApplyGlyphSettings(renderer, this, graphics);
            return;
        }

        RenderText(graphics, renderer, render);
    }

    /// <summary>
    /// Paints the run with GDI+ text functions and advances CurrentX. Steps, in order: pick a Font,
    /// compute the origin, possibly flip the transform, decode the text, then draw with or without
    /// spacing adjustments.
    /// </summary>
    private void RenderText(Graphics graphics, ContentStreamRenderer renderer, bool render)
    {
        Font font;
        // Font source in priority order: the resolved encoded name, a system substitute, or a font
        // built by FontContext, all at the current Size.
        if (FontContext.IsResolved)
            font = new Font(FontContext.EncodedName, Size);
        else if (FontContext.UsesSystemFont())
            font = FontContext.CreateSubstituteFont(Size);
        else
            font = FontContext.CreateFont(Size);

        PointF origin;
        // For standard fonts the baseline offset comes from the renderer. When the descriptor
        // flags equal exactly 32 and the bounding-box height lies between 0.1 and 1000, the offset
        // is scaled to that height per 1000 units; for example, offset 10 with box height 800
        // gives 8.
        if (Context.IsStandardFont() || Context.EncodedName == PdfNamedAction.b("", 11))
        {
            float offset = renderer.Offset;
            if (FontContext.Descriptor != null && FontContext.Descriptor.Flags == 32)
            {
                RectangleF box = FontContext.Descriptor.FontBBox;
                if (box.Height > 0.1 && FontContext.Descriptor.FontBBox.Height < 1000f)
                    offset = offset * FontContext.Descriptor.FontBBox.Height / 1000f;
            }

            float shift = 0f;
            // Keeps the text inside a short clip area. Example: clip height 6 and offset 8 give
            // shift −2, so Y = Location.Y − 8 + 4. In the second case, with a vertical scale near
            // 1, clip 8.5 and offset 8 give shift −0.5 and Y = Location.Y − 7.
            if (graphics.VisibleClipBounds.Height < offset)
            {
                shift = graphics.VisibleClipBounds.Height - offset;
            }
            else if (Math.Ceiling((double)(graphics.Transform.Elements[3] * 10f)) / 10d == 1d
                && graphics.VisibleClipBounds.Height - offset < 0.8f)
            {
                shift = offset - graphics.VisibleClipBounds.Height;
            }

            origin = new PointF(renderer.Location.X, renderer.Location.Y - offset - 2f * shift);
        }
        else
        {
            // Other fonts are raised by the ascent share of the GDI+ line height. For example, a
            // height of 12 with cell ascent 1854 and line spacing 2355 gives about 9.45; a
            // negative horizontal scale turns this into a downward shift.
            FontFamily family = font.FontFamily;
            float lineSpacing = family.GetLineSpacing(font.Style);
            float ascent = family.GetCellAscent(font.Style);
            float height = font.GetHeight(graphics) * ascent / lineSpacing;
            if (HorizontalScaling < 0f)
                height = -height;
            origin = new PointF(renderer.Location.X, renderer.Location.Y - height);
        }

        GraphicsState state = graphics.Save();
        float m11 = graphics.Transform.Elements[0];
        float m12 = graphics.Transform.Elements[1];
        float m21 = graphics.Transform.Elements[2];
        float m22 = graphics.Transform.Elements[3];
        // A transform that shrinks and mirrors both axes with no shear would draw the text upside
        // down, so the text is moved down by twice Size and both axes are flipped back.
        if (m11 < 0f && m22 < 0f && Math.Abs(m11) < 1f && m12 == 0f && m21 == 0f && Math.Abs(m22) < 1f)
        {
            graphics.TranslateTransform(0f, Size * 2f);
            graphics.ScaleTransform(-1f, -1f);
        }

        if (Text.Length <= 0)
            return;

        // text holds the decoded characters that are drawn. resolved is filled only by the
        // horizontal, unresolved branch and serves as an extra width source; it stays empty
        // everywhere else.
        string text = string.Empty;
        string resolved = string.Empty;
        if (FontContext.IsResolved)
        {
            text = Text;
        }
        else if (Vertical)
        {
            // Vertical runs decode with the flag set to true, but system-font runs decode again
            // with false. For symbolic fonts MapChars is called only for its effect on
            // FontContext.
            text = FontContext.ParseOperand(FontContext.CollapseDuplicates(Text), string.Empty, true);
            if (FontContext.UsesSystemFont())
                text = FontContext.ParseOperand(FontContext.CollapseDuplicates(Text), string.Empty, false);
            else if (FontContext.IsSymbolic)
                FontContext.MapChars(FontContext.CollapseDuplicates(text), FontContext.CollapseDuplicates(Text), renderer.GetFontCache());
        }
        else
        {
            text = FontContext.ParseOperand(FontContext.CollapseDuplicates(Text), string.Empty, false);
            resolved = FontContext.ResolveObject(FontContext.CollapseDuplicates(Text), string.Empty, false);
        }

        if (WordSpace != 0f || CharSpace != 0f)
        {
            List<float> widths = new List<float>();
            // Width table exists only for symbolic fonts; for every other font the list stays
            // empty and is never indexed.
            if (FontContext.IsSymbolic)
                widths = FontContext.GetGlyphWidths(renderer, this, Text, (int)Size);

            int wordCount = 0;
            // format is typographic, without wrapping or clipping, for glyph drawing. spaceFormat
            // sets only MeasureTrailingSpaces, so that measuring a single space gives a width.
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
            StringFormat spaceFormat = new StringFormat(StringFormat.GenericTypographic);
            spaceFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;

            string[] words = RemoveEscapes(text).Split(new char[] { ' ' });
            // When word spacing applies to a symbolic font and the raw text contains a given
            // marker, the words are rebuilt from the raw text's own spaces, each part decoded
            // separately, so that word boundaries follow the undecoded run.
            if (WordSpace != 0f && Context.IsSymbolic
                && FontContext.CollapseDuplicates(Text).IndexOf(PdfNamedAction.b("", 11)) >= 0)
            {
                string[] parts = FontContext.CollapseDuplicates(Text).Split(new char[] { ' ' });
                string[] decoded = new string[parts.Length];
                for (int i = 0; i < parts.Length; i++)
                    decoded[i] = RemoveEscapes(FontContext.ParseOperand(parts[i], string.Empty, true));
                words = decoded;
            }

            // Space width source, in order: the font-program width of the resolved character at
            // the first space's index, then a GDI+ measurement, and finally the symbolic width
            // table if it holds a positive width at that index.
            float spaceWidth = 0f;
            int spaceIndex = text.IndexOf(' ');
            if (spaceIndex >= 0 && !string.IsNullOrEmpty(resolved))
                spaceWidth = (float)FontContext.MeasureTextWidth(renderer, this, resolved.Substring(spaceIndex, 1), (int)Size);
            if (spaceWidth == 0f)
                spaceWidth = MeasureText(graphics, renderer, font, PdfNamedAction.b("", 11), (int)Size, spaceFormat).Width;
            if (spaceIndex >= 0 && widths.Count > 0 && widths[spaceIndex] > 0f)
                spaceWidth = widths[spaceIndex];

            // position indexes into text, Text and resolved across all words together, so it
            // counts each character and each separating space.
            SizeF size = SizeF.Empty;
            int position = 0;
            foreach (string word in words)
            {
                // A character-spacing value or a width table forces per-character placement; word
                // spacing alone lets whole words be drawn at once.
                if (CharSpace != 0f || FontContext.HasWidthTable())
                {
                    int charIndex = 0;
                    string collapsed = FontContext.CollapseDuplicates(word);
                    foreach (char ch in word)
                    {
                        if (FontContext.HasWidthTable())
                        {
                            GraphicsState charState = graphics.Save();
                            string glyph = collapsed[charIndex].ToString();
                            // Each glyph is squeezed to its table width but never stretched.
                            // Example: natural width 10 and table width 7 give scale 0.7, and x is
                            // divided by 0.7 so the scaled point still lands at origin.X +
                            // CurrentX; a table width of 12 keeps scale 1.
                            float natural = graphics.MeasureString(glyph, font, PointF.Empty, format).Width;
                            size = MeasureText(graphics, renderer, font, glyph, (int)Size, format);
                            if (FontContext.UsesSystemFont())
                                size.Width = MeasureWidth(font, glyph);

                            float scale = 0f;
                            if (natural != 0f)
                                scale = size.Width > natural ? 1f : size.Width / natural;
                            if (scale == 0f)
                                scale = 1f;

                            graphics.ScaleTransform(scale, 1f);
                            graphics.DrawString(ch.ToString(), font, new Pen(FillColor).Brush, (origin.X + CurrentX) / scale, origin.Y, format);
                            graphics.Restore(charState);
                        }
                        else if (FontContext.IsSymbolic)
                        {
                            // Symbolic widths are looked up at the first occurrence of the
                            // character in the decoded text. Zero widths are measured again, and
                            // glyphs with no positive width are not drawn.
                            int glyphIndex = text.IndexOf(ch);
                            if (glyphIndex >= 0)
                            {
                                size = new SizeF(widths[glyphIndex], 0f);
                                if (size.Width == 0f)
                                    size = MeasureText(graphics, renderer, font, text[position].ToString(), (int)Size, format);
                                if (size.Width > 0f)
                                    graphics.DrawString(ch.ToString(), font, new Pen(FillColor).Brush, origin.X + CurrentX, origin.Y, format);
                            }
                        }
                        else
                        {
                            // If decoding changed the length, widths come from the decoded or
                            // resolved character at the same position; otherwise the raw character
                            // is measured first and the decoded one is used only when the raw
                            // width is zero.
                            if (Text.Length != text.Length)
                            {
                                if (string.IsNullOrEmpty(resolved))
                                {
                                    size = MeasureText(graphics, renderer, font, text[position].ToString(), (int)Size, format);
                                }
                                else
                                {
                                    size.Width = (float)FontContext.MeasureTextWidth(renderer, this, resolved[position].ToString(), (int)Size);
                                    if (size.Width == 0f)
                                        size = MeasureText(graphics, renderer, font, text[position].ToString(), (int)Size, format);
                                }
                            }
                            else
                            {
                                size = MeasureText(graphics, renderer, font, Text[position].ToString(), (int)Size, format);
                                if (size.Width == 0f)
                                    size = MeasureText(graphics, renderer, font, text[position].ToString(), (int)Size, format);
                            }
                            graphics.DrawString(ch.ToString(), font, new Pen(FillColor).Brush, origin.X + CurrentX, origin.Y, format);
                        }

                        // Each character advances the pen by its width plus CharSpace; a width of
                        // 5 with CharSpace 1 moves CurrentX by 6.
                        CurrentX = CurrentX + (size.Width + CharSpace);
                        charIndex++;
                        position++;
                    }
                }
                else
                {
                    int length = word.Length;
                    if (FontContext.IsSymbolic)
                    {
                        // Only characters with a positive width are added to the word's total and
                        // to the string that is drawn, so zero-width glyphs neither print nor take
                        // space.
                        string visible = string.Empty;
                        float total = 0f;
                        foreach (char ch in word)
                        {
                            float charWidth = widths[text.IndexOf(ch)];
                            if (charWidth == 0f)
                                charWidth = MeasureText(graphics, renderer, font, ch.ToString(), (int)Size, format).Width;
                            if (charWidth > 0f)
                            {
                                total += charWidth;
                                visible += ch;
                            }
                        }
                        size = new SizeF(total, 0f);
                        graphics.DrawString(visible, font, new Pen(FillColor).Brush, origin.X + CurrentX, origin.Y, format);
                    }
                    else
                    {
                        // The measured substring starts at position and has the word's length,
                        // taken from the decoded text when decoding changed the length and from
                        // the raw text otherwise.
                        if (Text.Length != text.Length)
                            size = MeasureText(graphics, renderer, font, text.Substring(position, length), (int)Size, format);
                        else
                            size = MeasureText(graphics, renderer, font, Text.Substring(position, length), (int)Size, format);
                        graphics.DrawString(word, font, new Pen(FillColor).Brush, origin.X + CurrentX, origin.Y, format);
                    }

                    CurrentX = CurrentX + (size.Width + CharSpace);
                    position += length;
                }

                // The extra step skips the space that separated the words. The gap is added only
                // between words, so three words get two gaps of WordSpace + spaceWidth + CharSpace
                // each.
                position++;
                if (++wordCount != words.Length)
                    CurrentX = CurrentX + (WordSpace + spaceWidth + CharSpace);
            }
        }
        else
        {
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Near;
            format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;
            // Trailing-space measurement is switched on only when the string begins or ends with a
            // given marker; otherwise the typographic format ignores the marker at the edges.
            if (text.StartsWith(PdfNamedAction.b("", 11)) || text.EndsWith(PdfNamedAction.b("", 11)))
                format.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

            SizeF measured;
            // Raw text is measured when decoding kept its length or the run is vertical; otherwise
            // decoded text is measured if resolved is empty, and resolved text if it is not.
            if (Text.Length == text.Length || Vertical)
                measured = MeasureText(graphics, renderer, font, Text, (int)Size, format);
            else if (string.IsNullOrEmpty(resolved))
                measured = MeasureText(graphics, renderer, font, text, (int)Size, format);
            else
                measured = MeasureText(graphics, renderer, font, resolved, (int)Size, format);

            // Measured width scaled by the percentage; for example, width 50 at HorizontalScale 80
            // gives an advance of 40.
            float advance = measured.Width / 100f * HorizontalScale;

            // In vertical symbolic runs only characters found in MappedChars are drawn, inside a
            // rectangle two units larger than the measured size.
            if (Vertical && FontContext.IsSymbolic && !FontContext.UsesSystemFont())
            {
                string mapped = string.Empty;
                foreach (char ch in text)
                {
                    if (FontContext.MappedChars.Contains(ch))
                        mapped = mapped + ch;
                }
                graphics.DrawString(mapped, font, new Pen(FillColor).Brush, new RectangleF(origin, new SizeF(advance + 2f, measured.Height + 2f)), format);
            }
            else if (FontContext.HasWidthTable())
            {
                GraphicsState scaleState = graphics.Save();
                float natural = graphics.MeasureString(text, font, PointF.Empty, new StringFormat()).Width;
                if (FontContext.UsesSystemFont())
                    natural = MeasureWidth(font, text);

                SizeF target;
                if (Text.Length == text.Length || Vertical)
                    target = MeasureText(graphics, renderer, font, Text, (int)Size, format);
                else
                    target = MeasureText(graphics, renderer, font, text, (int)Size, format);

                // The whole string is scaled to the target width, which may be wider or narrower
                // than its natural GDI+ width, and x is divided by the scale to keep the starting
                // point.
                float scale = target.Width / natural;
                graphics.ScaleTransform(scale, 1f);
                graphics.DrawString(text, font, new Pen(FillColor).Brush, (origin.X + CurrentX) / scale, origin.Y, new StringFormat());
                graphics.Restore(scaleState);
            }
            else
            {
                // A zero GDI+ width means the font has no glyphs for these codes, so the text is
                // remapped through the WinAnsi tables unless it equals one of two marker strings.
                float width = MeasureWidth(font, text);
                if (width == 0f && text != PdfNamedAction.b("", 11) && text != PdfNamedAction.b("", 11))
                    text = ConvertWinAnsi(text);

                // Horizontal scaling is applied to the transform here and undone only when the
                // saved state is restored at the end.
                if (HorizontalScale > 0f)
                    graphics.ScaleTransform(HorizontalScale / 100f, 1f);

                if (Enabled)
                {
                    using (SolidBrush brush = new SolidBrush(TextColor))
                    {
                        // Text fields draw into the renderer's bounding box with a default
                        // StringFormat, so the text can wrap within the box; other targets draw at
                        // the origin point without wrapping.
                        if (renderer.FieldType == FormFieldFTType.Tx)
                        {
                            StringFormat fieldFormat = new StringFormat();
                            fieldFormat.Alignment = StringAlignment.Near;
                            fieldFormat.LineAlignment = StringAlignment.Near;
                            graphics.DrawString(text, font, brush, new RectangleF(origin.X, origin.Y, renderer.BoundingBox.Width, renderer.BoundingBox.Height), fieldFormat);
                        }
                        else
                        {
                            graphics.DrawString(text, font, brush, origin, format);
                        }
                    }
                }

                if (IsOutlined)
                {
                    using (GraphicsPath path = new GraphicsPath())
                    {
                        // The outline is built from the same string, font and format as the fill,
                        // so the stroke follows the filled glyphs.
                        path.AddString(text, font.FontFamily, (int)font.Style, font.Size, origin, format);
                        using (Pen pen = new Pen(OutlineColor, PenWidth))
                        {
                            if (font.Name == PdfNamedAction.b("", 11))
                                pen.Width = 0.1f;
                            graphics.DrawPath(pen, path);
                        }
                    }
                }

                // The advance becomes the larger of the scaled measurement and the GDI+ width.
                // When the pending entry matches a marker, or UseMeasuredAdvance is set, the GDI+
                // width replaces the advance even when it is smaller.
                if (FontContext != null && FontContext.IsResolved)
                {
                    if (width > advance)
                        advance = width;
                }
                else if (width > advance)
                {
                    advance = width;
                }
                else if (FontContext != null && FontContext.PendingEntry.Key == PdfNamedAction.b("", 11))
                {
                    advance = width;
                }
                else if (Context.UseMeasuredAdvance)
                {
                    advance = width;
                }
            }

            // Only the no-spacing paths add the advance here; the spacing path has already moved
            // CurrentX character by character or word by word.
            CurrentX = CurrentX + advance;
        }

        graphics.Restore(state);
    }

    /// <summary>
    /// Measures text in points on a private 1×1 bitmap, so the result does not depend on the target
    /// Graphics or its transform. When the text contains a given separator, the text is split on
    /// spaces, the joined pieces are measured, and one separator width per gap is added; three
    /// parts, for example, add two separator widths.
    /// </summary>
    internal float MeasureWidth(Font font, string text)
    {
        float width = 0f;
        using (Bitmap bitmap = new Bitmap(1, 1))
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.PageUnit = GraphicsUnit.Point;
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Near;
                format.FormatFlags = StringFormatFlags.FitBlackBox | StringFormatFlags.NoWrap | StringFormatFlags.LineLimit | StringFormatFlags.NoClip;

                if (text.IndexOf(PdfNamedAction.b("", 0)) < 0)
                {
                    width += graphics.MeasureString(text, font, new PointF(0f, 0f), format).Width;
                }
                else
                {
                    string[] parts = text.Split(new char[] { ' ' });
                    string joined = string.Join("", parts);
                    float textWidth = graphics.MeasureString(joined, font, new PointF(0f, 0f), format).Width;
                    // Replacing the flags with MeasureTrailingSpaces alone gives the separator
                    // measurement a width that the typographic flags would drop at the end of a
                    // string.
                    format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                    float spaceWidth = graphics.MeasureString(PdfNamedAction.b("", 0), font, new PointF(0f, 0f), format).Width * (parts.Length - 1);
                    width += textWidth + spaceWidth;
                }
            }
        }
        return width;
    }

    /// <summary>
    /// Returns the font-program width with Size as the height when that width is positive. A
    /// non-embedded Type0 TrueType descendant, or a zero width, falls back to GDI+ MeasureString
    /// with the given format.
    /// </summary>
    private SizeF MeasureText(Graphics graphics, ContentStreamRenderer renderer, Font font, string text, float size, StringFormat format)
    {
        bool useGlyphWidths = true;
        if (FontContext.CurrentFont != null && FontContext.CurrentFont is Type0Font)
        {
            TTFFont descendant = (FontContext.CurrentFont as Type0Font).GetDescendantFont(0) as TTFFont;
            if (descendant != null)
                useGlyphWidths = descendant.isEmbedded;
        }

        if (useGlyphWidths)
        {
            float width = (float)FontContext.MeasureTextWidth(renderer, this, text, (int)size);
            if (width > 0f)
                return new SizeF(width, size);
        }

        return graphics.MeasureString(text, font, PointF.Empty, format);
    }

    /// <summary>
    /// Maps each character code through the WinAnsi table to an entry in the standard character
    /// table. A code beyond either table is kept unchanged, so the output has at least as many
    /// characters as the input.
    /// </summary>
    private string ConvertWinAnsi(string text)
    {
        string result = string.Empty;
        foreach (char ch in text)
        {
            int code = ch;
            if (code >= FontSupport.winAnsiEncoding.Length)
            {
                result = result + ch;
                continue;
            }

            int index = FontSupport.winAnsiEncoding[code];
            if (index >= FontSupport.StandardCharacters.Length)
                result = result + ch;
            else
                result += FontSupport.StandardCharacters[index];
        }
        return result;
    }

    /// <summary>
    /// Removes escape markers. A marker at the very end is deleted and the scan restarts from the
    /// start. A marker followed by one of four characters is deleted and the scan continues after
    /// that following character, so an escaped marker stays in place until the cleanup below.
    /// </summary>
    private string RemoveEscapes(string text)
    {
        int index = -1;
        do
        {
            index = text.IndexOf(PdfNamedAction.b("", 14), index + 1);
            if (index < 0)
                break;

            if (text.Length <= index + 1)
            {
                text = text.Remove(index, 1);
                index = -1;
            }
            else
            {
                string next = text[index + 1].ToString();
                if (next == PdfNamedAction.b("", 14) || next == PdfNamedAction.b("", 14)
                    || next == PdfNamedAction.b("", 14) || next == PdfNamedAction.b("", 14))
                {
                    text = text.Remove(index, 1);
                }
            }
        }
        while (index >= 0);

        // Any remaining copies of this string are removed in one step after the escape scan.
        if (text.Contains(PdfNamedAction.b("", 14)))
            text = text.Replace(PdfNamedAction.b("", 14), "");

        // NUL characters are removed because they would otherwise be drawn or measured as glyphs.
        if (text.Contains('\0'.ToString()))
            text = text.Replace('\0'.ToString(), string.Empty);

        return text;
    }
}
