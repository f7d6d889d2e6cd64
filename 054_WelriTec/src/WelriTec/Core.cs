/*
 * Turns document formatting into drawing resources: fonts, string alignment, border pens, usable
 * cell width and downsized images. Font requests go from the CharacterFormat overload of
 * GetPdfTrueTypeFont through GetFontByName to the overload that takes a load name and an id. That
 * overload checks and fills the dictionary returned by ᜃ(), retries with the id, and finally
 * builds the font through ew.ᜊ(). The font dictionaries from ᜃ() and byq() are shared by every
 * call on this instance. The Pen and any new Bitmap returned belong to the caller, but resizeImage
 * can hand back its own input unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using WelriTec.Documents;
using WelriTec.Formatting;

namespace WelriTec
{
    internal partial class Core : cj, IDisposable
    {
        /// <summary>
        /// Resolves a font for a run. The name is compared in lower case; a name containing either
        /// marker string is split, and the part before the marker is loaded with the extra style,
        /// while the full name is kept as the id. Only the plain-name path at the end goes through
        /// ApplyFontSubstitution. The marker branches return before it.
        /// </summary>
        private __ndf9c5f253ebabc29df565b46 GetPdfTrueTypeFont(string fontName, float dSize, FontStyle fontStyle, CharacterFormat charFormat)
        {
            string fontNameLower = fontName.ToLower();
            // This one platform text-style name is loaded as the emoji font named here instead of
            // itself.
            if (fontNameLower == "UICTFontTextStyleBody".ToLower())
                return GetFontByName("Segoe UI Emoji", dSize, fontStyle, charFormat);
            if (fontNameLower == "")
                return GetFontByName("", dSize, fontStyle, charFormat);

            String boldFormat = "Century Gothic".ToLower();
            if (fontNameLower.Contains(boldFormat))
            {
                // Example: "Foo-Century Gothic" gives "Foo-" before the marker, trailing
                // punctuation leaves "Foo", and "Foo" is loaded Bold with the full original name
                // as id. Only one punctuation character is removed from each end.
                fontStyle |= FontStyle.Bold;
                String boldName = fontName.Substring(0, fontNameLower.IndexOf(boldFormat)).Trim();
                if (boldName.Length > 0 && char.IsPunctuation(boldName[boldName.Length - 1]))
                    boldName = boldName.Substring(0, boldName.Length - 1);
                if (boldName.Length > 0 && char.IsPunctuation(boldName[0]))
                    boldName = boldName.Substring(1, boldName.Length - 1);
                // Calls the overload taking a load name and an id, so the id retry there can fall
                // back to the full original name.
                return GetPdfTrueTypeFont(boldName, fontName, dSize, fontStyle);
            }

            String italicFormat = "Monotype Corsiva".ToLower();
            if (fontNameLower.Contains(italicFormat))
            {
                // Same splitting as the bold branch, but adds Italic instead.
                fontStyle |= FontStyle.Italic;
                String italicName = fontName.Substring(0, fontNameLower.IndexOf(italicFormat)).Trim();
                if (italicName.Length > 0 && char.IsPunctuation(italicName[italicName.Length - 1]))
                    italicName = italicName.Substring(0, italicName.Length - 1);
                if (italicName.Length > 0 && char.IsPunctuation(italicName[0]))
                    italicName = italicName.Substring(1, italicName.Length - 1);
                return GetPdfTrueTypeFont(italicName, fontName, dSize, fontStyle);
            }

            __ndf9c5f253ebabc29df565b46 resultFont = null;
            if (!string.IsNullOrEmpty(fontName))
                resultFont = GetFontByName(fontName, dSize, fontStyle, charFormat);
            else
                resultFont = GetFontByName("Arial", dSize, fontStyle, charFormat);
            // Substitution is applied after loading, so it only replaces a font whose loaded name
            // did not match the request.
            ApplyFontSubstitution(charFormat, fontName, ref resultFont);
            return resultFont;
        }
        /// <summary>
        /// Replaces font only when the run has a document, that document's FontSubstitutionTable
        /// has an entry for the requested name, and the loaded font's ᜀ() differs from that name.
        /// The replacement keeps the loaded font's ᜑ() and ᜂ() values in the size and style
        /// positions.
        /// </summary>
        private void ApplyFontSubstitution(CharacterFormat charFormat, string fontName, ref __ndf9c5f253ebabc29df565b46 font)
        {
            if (charFormat.Document == null)
                return;
            if (!charFormat.Document.FontSubstitutionTable.ContainsKey(fontName))
                return;
            if (fontName != font.ᜀ())
                font = GetFontByName(charFormat.Document.FontSubstitutionTable[fontName], font.ᜑ(), font.ᜂ(), charFormat);
        }
        private __ndf9c5f253ebabc29df565b46 GetFontByName(string fontName, float dSize, FontStyle fontStyle, CharacterFormat charFormat)
        {
            // The name is passed as both the load name and the id, so the id retry in the next
            // overload never runs for this path.
            return GetPdfTrueTypeFont(fontName, fontName, dSize, fontStyle);
        }
        /// <summary>
        /// Checks the ᜃ() dictionary under the key ᜁ builds from name, size and style, and returns
        /// a hit directly. On a miss it loads the font. If the loaded ᜀ() is empty or does not
        /// equal the requested name ignoring case, it loads again by id, but only when id is
        /// non-empty and differs from fontNameToLoad.
        /// </summary>
        private __ndf9c5f253ebabc29df565b46 GetPdfTrueTypeFont(string fontNameToLoad, string id, float dSize, FontStyle fontStyle)
        {
            string cacheKey = ᜁ(fontNameToLoad, dSize, fontStyle);
            if (ᜃ().ContainsKey(cacheKey))
                return ᜃ()[cacheKey];

            __ndf9c5f253ebabc29df565b46 resultFont = GetPdfTrueTypeFont(fontNameToLoad, dSize, fontStyle);
            string requestedName = fontNameToLoad.ToLower();
            if (resultFont.ᜀ().ToLower() == "" || !resultFont.ᜀ().ToLower().Equals(requestedName))
            {
                if (!string.IsNullOrEmpty(id) && !fontNameToLoad.Equals(id))
                {
                    resultFont = GetPdfTrueTypeFont(id, dSize, fontStyle);
                    requestedName = id.ToLower();
                }
            }

            // Still no name match, so it looks in byq(): first under the lower-cased id (or load
            // name) plus the suffix ᜀ builds from the style, then under the bare lower-cased name.
            if ((resultFont.ᜀ().ToLower() == "" || !resultFont.ᜀ().ToLower().Equals(requestedName)) && byq().Count > 0)
            {
                string fallbackName = !string.IsNullOrEmpty(id) ? id : fontNameToLoad;
                string styledKey = fallbackName.ToLower() + ᜀ(fontStyle);
                if (byq().ContainsKey(styledKey))
                {
                    kj fallback = byq()[styledKey];
                    fallback.ᜀ();
                }
                else if (byq().ContainsKey(fallbackName.ToLower()))
                {
                    kj fallback = byq()[fallbackName.ToLower()];
                    fallback.ᜀ();
                }
            }

            // The key is rebuilt from the resolved font's own name. A request that resolved to a
            // different font is stored under that font's name, and an existing entry is never
            // overwritten.
            cacheKey = ᜁ(resultFont.ᜀ(), dSize, fontStyle);
            if (!ᜃ().ContainsKey(cacheKey))
                ᜃ().Add(cacheKey, resultFont);
            return resultFont;
        }

        private __ndf9c5f253ebabc29df565b46 GetPdfTrueTypeFont(string fontName, float dSize, FontStyle fontStyle)
        {
            return new ew(fontName, dSize, fontStyle).ᜊ();
        }
        /// <summary>
        /// Uses the GDI+ font's name as both load name and id, with its size and style.
        /// </summary>
        private __ndf9c5f253ebabc29df565b46 CreateTrueTypeFont(System.Drawing.Font font)
        {
            return GetPdfTrueTypeFont(font.Name, font.Name, font.Size, font.Style);
        }
        /// <summary>
        /// Returns a font name, not a file path. EastAsia picks FontNameFarEast, ComplexScript
        /// picks FontNameBidi, and any other hint picks FontName. A null format yields an empty
        /// string.
        /// </summary>
        private string GetFontPath(CharacterFormat format, FontTypeHint hint)
        {
            if (format == null)
                return "";
            string fontName;
            switch (hint)
            {
                case FontTypeHint.EastAsia:
                    fontName = format.FontNameFarEast;
                    break;
                case FontTypeHint.ComplexScript:
                    fontName = format.FontNameBidi;
                    break;
                default:
                    fontName = format.FontName;
                    break;
            }
            return fontName;
        }
        /// <summary>
        /// Same hint-to-name mapping as the CharacterFormat overload, read through ᜌ(), ᜐ() and
        /// ᜄ().
        /// </summary>
        private string GetFontPath(lq fontFormat, FontTypeHint hint)
        {
            if (fontFormat == null)
                return fontFormat.fcv;
            string fontName;
            switch (hint)
            {
                case FontTypeHint.EastAsia:
                    fontName = fontFormat.ᜌ();
                    break;
                case FontTypeHint.ComplexScript:
                    fontName = fontFormat.ᜐ();
                    break;
                default:
                    fontName = fontFormat.ᜄ();
                    break;
            }
            return fontName;
        }
        /// <summary>
        /// Every alignment other than Center and Right, including Left and any other value, maps to
        /// Near.
        /// </summary>
        private StringAlignment GetHorizontalAlignment(ParagraphFormat paragraphFormat)
        {
            StringAlignment align = StringAlignment.Near;
            if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Left)
                align = StringAlignment.Near;
            else if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Center)
                align = StringAlignment.Center;
            else if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Right)
                align = StringAlignment.Far;
            return align;
        }
        /// <summary>
        /// A border with an empty or all-zero ARGB color is drawn black. Styles not listed in the
        /// switch keep a solid pen of the border's LineWidth.
        /// </summary>
        private Pen GetPen(Border border)
        {
            Color color = Color.Black;
            if (!border.Color.IsEmpty && border.Color.ToArgb() != 0)
                color = border.Color;
            Pen pen = new Pen(color, border.LineWidth);

            switch (border.BorderType)
            {
                case BorderStyle.Double:
                    // Double widens the pen to at least 1.5 and uses the compound bands 0–0.3 and
                    // 0.7–1.0, leaving the middle 40% of the width unpainted.
                    if (pen.Width < 1.5f)
                        pen.Width = 1.5f;
                    pen.CompoundArray = new float[] { 0.0f, 0.3f, 0.7f, 1.0f };
                    break;
                case BorderStyle.Dot:
                    // GDI+ dash lengths scale with pen width. For DotDash at width 2, that gives
                    // dash 8, gap 6, dot 2, gap 6.
                    pen.DashPattern = new float[] { 1, 2 };
                    break;
                case BorderStyle.DashSmallGap:
                    pen.DashPattern = new float[] { 3, 3 };
                    break;
                case BorderStyle.DashLargeGap:
                    pen.DashPattern = new float[] { 3, 5 };
                    break;
                case BorderStyle.DotDash:
                    pen.DashPattern = new float[] { 4, 3, 1, 3 };
                    break;
                case BorderStyle.DotDotDash:
                    pen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                    break;
                case BorderStyle.Triple:
                    // Triple forces width 1.5 regardless of LineWidth and paints only the outer
                    // 10% bands on each side.
                    pen.Width = 1.5f;
                    pen.CompoundArray = new float[] { 0.0f, 0.1f, 0.9f, 1.0f };
                    break;
                case BorderStyle.Outset:
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
                    break;
                case BorderStyle.Inset:
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                    break;
            }

            // Square caps extend each end by half the pen width, so adjacent border segments meet
            // at corners.
            pen.StartCap = System.Drawing.Drawing2D.LineCap.Square;
            pen.EndCap = System.Drawing.Drawing2D.LineCap.Square;

            return pen;
        }
        /// <summary>
        /// Computes the width left for content of documentObject inside its table cell. The owning
        /// paragraph is found directly or through inline SDT content, and the cell directly or
        /// through SDT content. The cell's two left and two right values from ᜠ() and ᜡ() are
        /// subtracted, each pair less any positive CellSpacingEx. Example: 200 wide, right pairs
        /// 3+2, left pairs 3+2, no spacing gives 190.
        /// </summary>
        internal float GetRowWidth(DocumentObject documentObject)
        {
            Paragraph paragraph = null;
            if (documentObject.Owner is SDTInlineContent)
                paragraph = (documentObject.Owner as SDTInlineContent).OwnerParagraph;
            else
                paragraph = documentObject.Owner as Paragraph;
            TableCell paraInCell;
            if (paragraph.Owner is SDTContent)
                paraInCell = (paragraph.Owner as SDTContent).ᜀ();
            else
                paraInCell = paragraph.OwnerTextBody as TableCell;

            sprᯙ tableFormat = ((sprᯍ)paraInCell).ᜁ() as sprᯙ;
            float cellSpacing = 0.0f;
            if (paraInCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx > 0.0f)
                cellSpacing = paraInCell.OwnerRow.OwnerTable.TableFormat.CellSpacingEx;

            float realwidth = tableFormat.ᜈ();
            cr cellFormat = ((sprᯍ)paraInCell).ᜁ();
            float right = (float)(cellFormat.ᜠ().ᜅ() + cellFormat.ᜡ().ᜅ() - cellSpacing);
            float left = (float)(cellFormat.ᜠ().ᜇ() + cellFormat.ᜡ().ᜇ() - cellSpacing);
            float top = (float)(cellFormat.ᜠ().ᜆ() + cellFormat.ᜡ().ᜆ() - cellSpacing);
            float bottom = (float)(cellFormat.ᜠ().ᜃ() + cellFormat.ᜡ().ᜃ() - cellSpacing);
            realwidth = realwidth - right - left;

            // For a text range in a cell with non-default TextDirection, the width is replaced by
            // the gbv() value less top and bottom, since the text runs along the other axis.
            if (paraInCell.CellFormat.TextDirection != default(TextDirection) && documentObject is Fields.TextRange)
                realwidth = (float)(((sprᯍ)paraInCell).ᜁ() as nt).gbv() - top - bottom;

            ns paraFormat = ((sprᯍ)paragraph).ᜁ() as ns;
            // Paragraph values are then subtracted. When ᝄ() is true, gag() is subtracted as well.
            if (paraFormat.ᝄ())
                realwidth -= (float)(paraFormat.ᝪ().ᜅ() + paraFormat.ᝪ().ᜇ() + paraFormat.gag() + paraFormat.ᝐ());
            else
                realwidth -= (float)(paraFormat.ᝪ().ᜅ() + paraFormat.ᝪ().ᜇ() + paraFormat.ᝐ());
            return realwidth;
        }
        /// <summary>
        /// Returns the input unchanged when it already fits in both dimensions, or when byr() is
        /// true. Otherwise it stretches the whole image to the truncated target size without
        /// keeping aspect ratio. Example: 50x50 asked for 100.7x40.2 exceeds the height, so the
        /// result is 100x40, widened as well.
        /// </summary>
        private System.Drawing.Image resizeImage(System.Drawing.Image imgToResize, float resizeWidth, float resizeHeight)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;
            int sourceX = 0;
            int sourceY = 0;

            int destX = 0;
            int destY = 0;
            int destWidth = (int)resizeWidth;
            int destHeight = (int)resizeHeight;

            System.Drawing.Bitmap bmPhoto = null;

            if (imgToResize.Width <= resizeWidth && imgToResize.Height <= resizeHeight)
                return imgToResize;
            if (byr())
                return imgToResize;
            // Sizes below 1 after truncation are raised to 1, because a Bitmap cannot have a zero
            // or negative dimension.
            if (destWidth <= 0)
                destWidth = 1;
            if (destHeight <= 0)
                destHeight = 1;

            // The new bitmap is 24-bit RGB filled with white, so transparent areas of the source
            // come out white.
            bmPhoto = new System.Drawing.Bitmap(destWidth, destHeight,
                          System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // Copies the source DPI so the resized image keeps its physical size metadata.
            bmPhoto.SetResolution(imgToResize.HorizontalResolution, imgToResize.VerticalResolution);

            using (System.Drawing.Graphics grPhoto = System.Drawing.Graphics.FromImage(bmPhoto))
            {
                grPhoto.Clear(Color.White);
                grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                grPhoto.DrawImage(imgToResize,
                    new System.Drawing.Rectangle(destX, destY, destWidth, destHeight),
                    new System.Drawing.Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                    System.Drawing.GraphicsUnit.Pixel);
                grPhoto.Dispose();
            }

            return bmPhoto;
        }

    }
}
