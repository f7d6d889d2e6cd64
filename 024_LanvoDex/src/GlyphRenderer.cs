/*
 * Draws one XPS Glyphs element onto the canvas of a PDF page. RenderGlyphs saves the canvas state
 * and applies the element's transforms and clip. It then settles the font and text, rebuilding the
 * text from glyph indices when no Unicode string is given, and moves the origin using the font's
 * metrics. Next it picks a brush, plus a pen for simulated bold and a skew for simulated italic.
 * It draws in one of three ways: character by character with a PdfTextWidget that honours advance
 * widths, character by character rotated for sideways text, or as a single string that is reversed
 * when BidiLevel is "1". It writes back to the Glyphs object, changing UnicodeString and Indices.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Text;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.ColorSpace;

internal partial class GlyphRenderer : IDisposable
{
    private PdfCanvas canvas;
    private PdfPageBase page;
    private FixedPage fixedPage;
    private PdfUnitConvertor unitConvertor;
    private ResourceStore resourceStore;
    private bool isFontLoaded;
    private GlyphCache cache;
    private Canvas canvas2;
    private Dictionary<ColorSpaceKey, PdfICCColorSpace> colorSpaces;
    private char[] separators = new char[] { ',' };

    public GlyphRenderer(PdfPageBase page, ResourceStore resourceStore, FixedPage fixedPage)
    {
        // A page is required because the canvas is taken from it right away.
        if (page == null)
        {
            throw new ArgumentNullException("");
        }
        this.fixedPage = fixedPage;
        this.page = page;
        canvas = page.Canvas;
        unitConvertor = new PdfUnitConvertor();
        this.resourceStore = resourceStore;
        // Starts empty, with one PDF ICC colour space per key.
        colorSpaces = new Dictionary<ColorSpaceKey, PdfICCColorSpace>();
    }

    internal PdfCanvas CurrentCanvas
    {
        get
        {
            // This is the page canvas captured in the constructor, so it is the same canvas
            // RenderGlyphs draws on.
            return canvas;
        }
    }

    internal PrivateFontCollection PrivateFonts
    {
        get
        {
            // Comes from a static member of PdfDocumentBase, so every renderer sees the same font
            // collection.
            return PdfDocumentBase.PrivateFonts;
        }
    }

    public void RenderGlyphs(Glyphs glyphs)
    {
        PdfFontBase font = null;
        PointF origin = PointF.Empty;
        float ascent;
        float height;
        float lineGap;
        float fontSize;
        PdfGraphicsState skewState = null;
        // Saving before any transform or clip lets the restore at the end undo all of them. Each
        // later Save overwrites this variable, so only the most recent state is kept.
        PdfGraphicsState state = canvas.Save();
        if (glyphs.RenderTransform != null)
        {
            state = canvas.Save();
            ApplyRenderTransform(glyphs.RenderTransform);
        }
        if (glyphs.GlyphsRenderTransform != null)
        {
            state = canvas.Save();
            // Only the Matrix of the nested MatrixTransform is used here.
            ApplyRenderTransform(glyphs.GlyphsRenderTransform.MatrixTransform.Matrix);
        }
        if (glyphs.Clip != null)
        {
            // The clip stays in force until the saved state is restored.
            PdfPath clipPath = ConvertPathData(glyphs.Clip);
            canvas.SetClip(clipPath);
        }
        if (!string.IsNullOrEmpty(glyphs.UnicodeString) && glyphs.UnicodeString.Length >= 2
            && glyphs.UnicodeString.Substring(0, 2).Equals(""))
        {
            glyphs.UnicodeString = glyphs.UnicodeString.Substring(2, glyphs.UnicodeString.Length - 2);
        }
        // With no Unicode text but with glyph indices, the text is rebuilt from the glyphs. This
        // happens only for TrueType fonts whose internal font is a CompositeFont.
        if ((glyphs.UnicodeString == null || glyphs.UnicodeString == "") && glyphs.Indices != null)
        {
            font = GetFont(glyphs);
            if (font is PdfTrueTypeFont && ((PdfTrueTypeFont)font).InternalFont is CompositeFont)
            {
                CompositeFont compositeFont = ((PdfTrueTypeFont)font).InternalFont as CompositeFont;
                string text = "";
                string[] entries = glyphs.Indices.Split(new char[] { ';' });
                int charCode = 0;
                for (int i = 0; i < entries.Length; i++)
                {
                    string entry = entries[i];
                    int glyphIndex = 0;
                    // Each ';' entry is in the form "glyphIndex,advance..." and only the part
                    // before the first comma is read. If parsing fails, TryParse leaves 0, so
                    // glyph 0 is looked up.
                    int.TryParse(entry.Split(new char[] { ',' })[0], out glyphIndex);
                    // This is a reverse lookup through the font's TTF reader, and the code it
                    // returns is cast straight to char.
                    charCode = compositeFont.GetTtfReader().GetUnicodeForGlyph(glyphIndex);
                    text += (char)charCode;
                }
                // The rebuilt text is stored on the Glyphs object, so later steps and later
                // readers see it.
                glyphs.UnicodeString = text;
            }
        }
        // Nothing is drawn unless there is text and a positive em size. In that case only the
        // saved state is restored at the end.
        if (glyphs.UnicodeString != null && glyphs.FontRenderingEmSize > 0.0)
        {
            origin = new PointF(ConvertToPoints(glyphs.OriginX), ConvertToPoints(glyphs.OriginY));
            if (font == null)
            {
                font = GetFont(glyphs);
            }
            if (glyphs.Indices != null && glyphs.Indices != "" && font is PdfTrueTypeFont)
            {
                CompositeFont compositeFont = ((PdfTrueTypeFont)font).InternalFont as CompositeFont;
                if (compositeFont != null && compositeFont.GetTtfReader() != null)
                {
                    // Registers the glyphs actually used, pairing the Unicode text with the index
                    // list.
                    compositeFont.GetTtfReader().SetUsedGlyphs(glyphs.UnicodeString, glyphs.Indices);
                }
            }
            PdfStringFormat metricsFormat = new PdfStringFormat();
            ascent = font.Metrics.GetAscent(metricsFormat);
            height = font.Metrics.GetHeight(metricsFormat);
            font.Metrics.GetDescent(metricsFormat);
            lineGap = font.Metrics.GetLineGap(metricsFormat);
            fontSize = font.Size;
            if (!glyphs.IsSideways)
            {
                if (font.Metrics.Name.IndexOf("") < 0)
                {
                    // Moves the origin up by the ascent plus the line gap, so the string is drawn
                    // that far above the given point.
                    origin.Y = origin.Y - ascent - lineGap;
                }
                else
                {
                    origin.Y = origin.Y - height;
                }
            }
            // Applies when the origin sits at Y≈0 and the font size exceeds the line height. For
            // example, size 12 and height 10 give origin.Y -= 2.
            if (Math.Abs(origin.Y - 0f) < 0.0001f && fontSize > height)
            {
                origin.Y -= fontSize - height;
            }
            if (glyphs.StyleSimulations == StyleSimulations.ItalicSimulation
                || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
            {
                if (!font.Metrics.PostScriptName.Contains(""))
                {
                    // The saved skew state lets the skew be removed right after drawing, before
                    // the outer state is restored.
                    skewState = canvas.Save();
                    canvas.TranslateTransform(origin.X, origin.Y);
                    // After translating to the origin, the origin is reset to zero so the text is
                    // drawn at the translated point with a -10 skew on Y.
                    canvas.SkewTransform(0f, -10f);
                    origin = PointF.Empty;
                }
            }
            if ((font.Metrics.StyleFlags == 1 && font.Metrics.Name.IndexOf('/') >= 0)
                || font.Metrics.Name.IndexOf("") >= 0)
            {
                // Raises the text by a ninth of the font size. For example, an 18pt font moves up
                // by 2.
                origin.Y = origin.Y - fontSize / 9f;
            }
            PdfBrush pdfBrush = CreateBrush(glyphs.Fill);
            PdfPen pdfPen = null;
            bool outlined = false;
            bool transparent = false;
            // GlyphsFill is used only when Fill is absent. Item types other than the three handled
            // here keep the brush CreateBrush returned.
            if (glyphs.Fill == null && glyphs.GlyphsFill != null)
            {
                if (glyphs.GlyphsFill.Item is SolidColorBrush)
                {
                    pdfBrush = new PdfSolidBrush(ParseColor((glyphs.GlyphsFill.Item as SolidColorBrush).Color));
                }
                else
                {
                    if (glyphs.GlyphsFill.Item is LinearGradientBrush)
                    {
                        pdfBrush = CreateLinearGradientBrush(glyphs.GlyphsFill.Item as LinearGradientBrush);
                    }
                    else
                    {
                        if (glyphs.GlyphsFill.Item is RadialGradientBrush)
                        {
                            pdfBrush = CreateRadialGradientBrush(glyphs.GlyphsFill.Item as RadialGradientBrush);
                        }
                    }
                }
            }
            if (glyphs.StyleSimulations == StyleSimulations.BoldSimulation
                || glyphs.StyleSimulations == StyleSimulations.BoldItalicSimulation)
            {
                if (!font.Metrics.PostScriptName.Contains(""))
                {
                    outlined = true;
                    // Bold is simulated by stroking the glyph outlines with a 0.3-wide pen that
                    // uses the fill brush.
                    pdfPen = new PdfPen(pdfBrush);
                    pdfPen.Width = 0.3f;
                }
            }
            if (pdfBrush is PdfSolidBrush && (pdfBrush as PdfSolidBrush).Color.A == 0)
            {
                transparent = true;
            }
            // Either a solid brush with alpha 0 or an opacity below 0.001 makes the text fully
            // transparent. Opacities in between are not applied here.
            if (glyphs.Opacity < 0.001)
            {
                transparent = true;
            }
            if (transparent)
            {
                canvas.SetTransparency(0f);
            }
            PdfStringFormat pdfStringFormat = new PdfStringFormat();
            // Trailing spaces are measured so that character widths used below include spaces.
            pdfStringFormat.MeasureTrailingSpaces = true;
            bool useWidget = glyphs.Indices != null
                && glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("")
                && !glyphs.Indices.Contains("");
            if (useWidget)
            {
                PdfTextWidget pdfTextWidget = new PdfTextWidget();
                PdfLayoutResult layoutResult = null;
                float advance = 0f;
                if (glyphs.BidiLevel == "1")
                {
                    StringBuilder builder = new StringBuilder();
                    string[] reversed = glyphs.Indices.Split(new char[] { ';' });
                    Array.Reverse(reversed);
                    // The ';' entries are reversed and written back to glyphs.Indices, but the
                    // characters keep their original order on this path.
                    glyphs.Indices = builder.Append(string.Join(";", reversed)).ToString();
                }
                if (glyphs.UnicodeString.Length > 0)
                {
                    string[] indices = glyphs.Indices.Split(new char[] { ';' });
                    int count = glyphs.UnicodeString.Length;
                    for (int i = 0; i < count; i++)
                    {
                        pdfTextWidget.Text = glyphs.UnicodeString[i].ToString();
                        pdfTextWidget.Font = font;
                        pdfTextWidget.Brush = pdfBrush;
                        if (outlined)
                        {
                            pdfTextWidget.Pen = pdfPen;
                        }
                        pdfTextWidget.StringFormat = pdfStringFormat;
                        advance = 0f;
                        // From the second character on, the origin X comes from the previous
                        // layout: its right edge for left-to-right text, its left edge when
                        // BidiLevel is "1".
                        if (layoutResult != null)
                        {
                            if (glyphs.BidiLevel == "1")
                            {
                                origin.X = layoutResult.Bounds.Left;
                            }
                            else
                            {
                                origin.X = layoutResult.Bounds.Right;
                            }
                        }
                        if (i < indices.Length && indices[i].Length > 0 && indices[i].Contains(""))
                        {
                            indices[i] = indices[i].Split(new char[] { ',' })[1];
                            float advanceWidth = 0f;
                            float.TryParse(indices[i], out advanceWidth);
                            // The advance is stored per 100 units of em size. For example, "12,50"
                            // at em size 16 gives 50*16/100 = 8 before ConvertToPoints.
                            advance = (float)(advanceWidth * glyphs.FontRenderingEmSize / 100.0);
                            advance = ConvertToPoints(advance);
                        }
                        // If the advance is wider than the font's own character width, the widget
                        // is laid out in a box of that width. Otherwise the character is drawn at
                        // a point shifted by the difference.
                        if (advance > 0f && advance > font.GetCharWidth(glyphs.UnicodeString[i], pdfStringFormat))
                        {
                            layoutResult = pdfTextWidget.Draw(page as PdfNewPage, origin, advance, new PdfTextLayout());
                        }
                        else
                        {
                            if (glyphs.BidiLevel == "1")
                            {
                                float offset = advance - font.GetCharWidth(glyphs.UnicodeString[i], pdfStringFormat);
                                PointF location = new PointF(origin.X + offset, origin.Y);
                                layoutResult = pdfTextWidget.Draw(page, location);
                            }
                            else
                            {
                                // For example, an advance of 5 with a character width of 6 gives
                                // an offset of -1. When no advance was found, the offset is forced
                                // to 0 so the character sits at the origin.
                                float offset = advance - font.GetCharWidth(glyphs.UnicodeString[i], pdfStringFormat);
                                if (advance == 0f)
                                {
                                    offset = 0f;
                                }
                                PointF location = new PointF(origin.X + offset, origin.Y);
                                layoutResult = pdfTextWidget.Draw(page, location);
                            }
                        }
                    }
                    // This path returns early, so it restores the skew and outer state itself.
                    if (skewState != null)
                    {
                        canvas.Restore(skewState);
                        skewState = null;
                    }
                    if (state != null)
                    {
                        canvas.Restore(state);
                    }
                    return;
                }
            }
            if (glyphs.IsSideways)
            {
                // Rotating -90 degrees makes each character run down the page. The rotation is
                // undone with +90 after the loop.
                canvas.RotateTransform(-90f);
                char[] chars = glyphs.UnicodeString.ToCharArray();
                for (int i = 0; i < chars.Length; i++)
                {
                    char ch = chars[i];
                    PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
                    // Lays out each character with no size limit to get its actual size.
                    PdfStringLayoutResult pdfStringLayoutResult = pdfStringLayouter.Layout(ch.ToString(), font, pdfStringFormat, default(SizeF));
                    PointF point = origin;
                    // In rotated coordinates the origin's Y becomes the negative X, and half the
                    // character's width is subtracted to centre it on the line.
                    point.X = -origin.Y - pdfStringLayoutResult.ActualSize.Width / 2f;
                    point.Y = origin.X;
                    if (outlined)
                    {
                        canvas.DrawString(ch.ToString(), font, pdfPen, pdfBrush, point, pdfStringFormat);
                    }
                    else
                    {
                        canvas.DrawString(ch.ToString(), font, pdfBrush, point, pdfStringFormat);
                    }
                    // Steps along by the character's height, converted with ConvertToPoints.
                    origin.X += ConvertToPoints(pdfStringLayoutResult.ActualSize.Height);
                }
                canvas.RotateTransform(90f);
            }
            else
            {
                if (glyphs.BidiLevel == "1")
                {
                    SizeF size = new SizeF(origin.X, origin.Y);
                    // Moves the origin left by the line width plus the indent so the text ends at
                    // the given X. For example, origin 200, width 50 and indent 0 give 150. The
                    // characters are then reversed into visual order.
                    float lineWidth = font.GetLineWidth(glyphs.UnicodeString, pdfStringFormat) + GetLineIndent(pdfStringFormat, size, true);
                    origin.X = origin.X - lineWidth;
                    char[] reversedChars = glyphs.UnicodeString.ToCharArray();
                    Array.Reverse(reversedChars);
                    glyphs.UnicodeString = new StringBuilder().Append(reversedChars).ToString();
                }
                if (outlined)
                {
                    canvas.DrawString(glyphs.UnicodeString, font, pdfPen, pdfBrush, origin, pdfStringFormat);
                }
                else
                {
                    canvas.DrawString(glyphs.UnicodeString, font, pdfBrush, origin, pdfStringFormat);
                }
            }
            if (skewState != null)
            {
                canvas.Restore(skewState);
                skewState = null;
            }
            // Only gradient brushes are disposed after drawing. Solid brushes are left as they
            // are.
            if (pdfBrush != null && pdfBrush is PdfGradientBrush)
            {
                (pdfBrush as PdfGradientBrush).Dispose();
            }
        }
        if (state != null)
        {
            // Undoes the transforms, clip, skew and transparency set above.
            canvas.Restore(state);
        }
    }
}
