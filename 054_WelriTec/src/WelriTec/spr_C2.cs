/*
 * Supports line rendering with list labels and decimal alignment. Two scanners walk text runs,
 * either of a paragraph's ChildObjects or of a layout line's entries. Each adds up the measured
 * widths of the runs that come before the first run holding a decimal mark, and reports that run's
 * index. A helper finds the entry just before the next tab-laid-out entry. The remaining methods
 * size and place a list label against the line's first element and its top. They then draw the
 * label as a picture or as text, and may make one follow-up drawing call.
 */
using System;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Rendering;

using WelriTec;
    internal partial class spr᪺:RendererBase,IDisposable
    {
        /// <summary>
        /// Scans ChildObjects from startIndex to endIndex inclusive and looks only at TextRange
        /// children; other children add no width. textWidth is added to and never reset, so the
        /// caller chooses the starting value. The return is 0 both when nothing is found and when
        /// the hit is at index 0, so callers must read isFound to tell these apart.
        /// </summary>
        private int ᜀ(Paragraph paragraph, int startIndex, int endIndex, ref float textWidth, ref int decimalChar, ref bool isFound)
        {
            // Only the first character of the current culture's decimal separator is used, for
            // example '.' under en-US and ',' under de-DE.
            char decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
            bool found = false;
            bool dot = false;
            int lastPos = 0;

            int i = startIndex;
            while (i <= endIndex)
            {
                if (paragraph.ChildObjects[i] is TextRange)
                {
                    decimalChar = 0;
                    char[] textArray;
                    textArray = (paragraph.ChildObjects[i] as TextRange).Text.ToCharArray();
                    int j = 0;
                    while (j < textArray.Length)
                    {
                        // dot is declared outside the run loop and is not cleared per run. Once
                        // any run has contained a digit, every later run goes through the
                        // character scanner instead of the plain separator check.
                        if ((char.IsNumber(textArray[j])))
                        {
                            dot = true;
                            break;
                        }
                        j += 1;
                    }
                    if (dot)
                    {
                        found = this.ᜀ(textArray, ref decimalChar);
                    }
                    else
                    {
                        // A run without digits counts as a hit only if it literally contains the
                        // culture separator. decimalChar is still set to that separator when there
                        // is no hit.
                        if ((paragraph.ChildObjects[i] as TextRange).Text.Contains(decimalSeparator.ToString()))
                        {
                            found = true;
                        }
                        decimalChar = decimalSeparator;
                    }
                    if (found)
                    {
                        lastPos = i;
                        isFound = true;
                        break;
                    }
                    // Only runs before the hit are measured, so on success textWidth holds the
                    // width of the text that comes ahead of the decimal run.
                    SizeF size = this.ᜀ((paragraph.ChildObjects[i] as TextRange), (paragraph.ChildObjects[i] as TextRange).Text);
                    textWidth = textWidth + (size.Width);
                }
                i++;
            }
            return lastPos;
        }

        /// <summary>
        /// Works like the paragraph scanner, but walks the entries returned by lineElement.ᜈ() and
        /// also accepts TextSegment. A segment is measured through the TextRange it comes from,
        /// paired with the segment's own text. If Source is not a TextRange, textRange is null when
        /// it is passed to the measuring call.
        /// </summary>
        private int ᜀ(spr᪁ lineElement, int startIndex, int endIndex, ref float textWidth, ref int decimalChar, ref bool isFound)
        {
            char decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
            bool found = false;
            bool dot = false;
            int lastPos = 0;
            SizeF size ;

            int i = startIndex;
            while (i <= endIndex)
            {
                spr᪁ paragraphElement = lineElement.ᜈ().ᜀ(i);
                if (paragraphElement.dph() is TextRange || paragraphElement.dph() is TextSegment)
                {
                    decimalChar = 0;
                    sprᯊ entity;
                    if (paragraphElement.dph() is TextRange)
                    {
                        entity = paragraphElement.dph();
                    }
                    else
                    {
                        entity = (paragraphElement.dph() as TextSegment).Source;
                    }
                    TextRange textRange = entity as TextRange;
                    string val;
                    if (paragraphElement.dph() is TextRange)
                    {
                        val = textRange.Text;
                    }
                    else
                    {
                        val = (paragraphElement.dph() as TextSegment).GetText();
                    }
                    char[] textArray = val.ToCharArray();
                    int j = 0;
                    while (j < textArray.Length)
                    {
                        if ((char.IsNumber(textArray[j])))
                        {
                            dot = true;
                            break;
                        }
                        j += 1;
                    }
                    if (dot)
                    {
                        found = this.ᜀ(textArray, ref decimalChar);
                    }
                    else
                    {
                        if (val.Contains(decimalSeparator.ToString()))
                        {
                            found = true;
                        }
                        decimalChar = decimalSeparator;
                    }
                    if (found)
                    {
                        lastPos = i;
                        isFound = true;
                        break;
                    }
                    size = this.ᜀ(textRange, val);
                    textWidth = textWidth + (size.Width);
                }
                i++;
            }
            return lastPos;
        }
        /// <summary>
        /// Returns true on the first character that meets all of these: it is not a digit; it is
        /// printable ASCII or one of the quote and doubleQuote characters; it directly follows a
        /// digit, unless the array has only one character; and it is not the first character of the
        /// currency group separator. Example under en-US for "1,234.5": ',' follows '1' but matches
        /// the group separator, so '.' at index 5 is chosen. In "12a", 'a' would be returned.
        /// </summary>
        private bool ᜀ(char[] chars, ref int decimalChar)
        {
            char quote, doubleQuote;
            quote = (char)0x2019;
            doubleQuote = (char)0x201d;
            for (int i = 0; i < chars.Length; i++)
            {
                char c = chars[i];
                if (char.IsNumber(c))
                {
                    continue;
                }
                if ((c <= 31 || c >= 127) && c != quote && c != doubleQuote)
                {
                    continue;
                }
                // A one-character array skips the preceding-digit test, so a lone "." is accepted
                // as the mark.
                if (chars.Length != 1)
                {
                    if (i <= 0 || !char.IsNumber(chars[i - 1]))
                    {
                        continue;
                    }
                }
                if (c == System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator[0])
                {
                    continue;
                }
                decimalChar = c;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Yields the element's own object when that object is a Paragraph. Otherwise, when it is
        /// an sprẍ whose ᜁ() is a Paragraph, that Paragraph is returned. Any other case gives null.
        /// </summary>
        private Paragraph ᜅ(spr᪁ element)
        {
            Paragraph p = null;
            if (element.dph() == null)
            {
                return p;
            }
            if (element.dph() is Paragraph)
            {
                p = element.dph() as Paragraph;
            }
            else if (element.dph() is sprẍ)
            {
                bool flag = ((element.dph() as sprẍ).ᜁ() is Paragraph) ? true : false;
                if (flag)
                {
                    p = (element.dph() as sprẍ).ᜁ() as Paragraph;
                }
            }
            return p;
        }
        /// <summary>
        /// Starts from the owner rather than the object itself and climbs until it reaches a
        /// Paragraph. Returns null if the chain ends first.
        /// </summary>
        private Paragraph ᜁ(DocumentObject documentObject)
        {
            DocumentObject parentObject = documentObject.Owner;
            while (parentObject != null && !(parentObject is Paragraph))
            {
                parentObject = parentObject.Owner;
            }
            return parentObject as Paragraph;
        }
        /// <summary>
        /// Returns the index just before the first entry at or after startIndex whose layout info
        /// is a TabLayoutInfo. With no such entry it returns the last index. Example: with 5
        /// entries and a tab at index 3, a start of 1 gives 2. A tab at startIndex 0 gives -1.
        /// </summary>
        private int ᜀ(spr᪁ lineElement, int startIndex)
        {
            int index = startIndex;
            while (index < lineElement.ᜈ().Count)
            {
                TabLayoutInfo s = (lineElement.ᜈ().ᜀ(index).dph().GetLayoutInfo() as TabLayoutInfo);
                if (s != null)
                {
                    return index - 1;
                }
                index++;
            }
            return lineElement.ᜈ().Count - 1;
        }
        /// <summary>
        /// Computes the list label's rectangle. It is RectangleF.Empty when the line has no entries
        /// or the label text ᝂ() is empty. distanceFromRight starts as the negated absolute value
        /// of ᝐ(), so the label sits left of the line start.
        /// </summary>
        private RectangleF ᜀ(Paragraph paragraph, spr᪁ lineElement, ref float distanceFromRight)
        {
            nf paragraphLayoutInfo = (lineElement.dph().GetLayoutInfo() as nf);
            if ((lineElement.ᜈ().Count) == 0)
            {
                return RectangleF.Empty;
            }
            if (string.IsNullOrEmpty(paragraphLayoutInfo.ᝂ()))
            {
                return RectangleF.Empty;
            }
            distanceFromRight = -(Math.Abs((paragraphLayoutInfo.ᝐ())));
            SizeF ListSize = default(SizeF);
            Font font = null;
            __ndf9c5f253ebabc29df565b46 listFont = null;
            if (!bya())
            {
                font = this.ᜁ(paragraphLayoutInfo.ᜮ(), paragraphLayoutInfo.ᝋ());
            }
            else
            {
                listFont = this.ᜀ(paragraphLayoutInfo.ᜮ(), paragraphLayoutInfo.ᝋ());
            }
            if (paragraphLayoutInfo.ᜨ())
            {
                SizeF textSize;
                if (bya())
                {
                    textSize = this.ᜀ((paragraphLayoutInfo.ᝂ()), listFont, (StringFormat)null);
                }
                else
                {
                    textSize = this.ᜁ((paragraphLayoutInfo.ᝂ()), font, (StringFormat)null);
                }
                SizeF pictureSize = this.ᜀ(paragraphLayoutInfo.ᝏ());
                // A picture label is scaled uniformly to fit the measured text box. Example: text
                // 20x10 and picture 40x40 give scale min(0.5, 0.25) = 0.25, which makes a 10x10
                // label.
                float scale = Math.Min(textSize.Width / pictureSize.Width, textSize.Height / pictureSize.Height);
                if (scale != 1f)
                {
                    ListSize = new SizeF(pictureSize.Width * scale, pictureSize.Height * scale);
                }
            }
            else if (bya())
            {
                ListSize = this.ᜀ((paragraphLayoutInfo.ᝂ()), listFont, (StringFormat)null);
            }
            else
            {
                ListSize = this.ᜁ((paragraphLayoutInfo.ᝂ()), font, (StringFormat)null);
            }
            // Center alignment moves the label left by half its width, and Right alignment by its
            // full width. Example: ᝐ() = 36 and width 10 with Center give -36 - 5 = -41.
            if (paragraphLayoutInfo.ᝍ() == ListNumberAlignment.Center)
            {
                distanceFromRight = distanceFromRight - (ListSize.Width / 2);
            }
            else if (paragraphLayoutInfo.ᝍ() == ListNumberAlignment.Right)
            {
                distanceFromRight = distanceFromRight - ListSize.Width;
            }
            float newPosition = ᜄ(lineElement) + distanceFromRight;
            float textTop = ᜃ(lineElement);
            Font lineFont = null;
            float lineHeight = 0f;
            __ndf9c5f253ebabc29df565b46 lineListFont = null;
            if (!bya())
            {
                lineHeight = this.ᜀ(lineElement, ref lineFont);
            }
            else
            {
                lineHeight = this.ᜀ(lineElement, ref lineListFont);
            }
            // When the label and line heights differ, a text label with fonts known on both sides
            // is shifted by the difference between the two font values. Otherwise the label is
            // centered vertically. Example: label 20 on a line of 12 moves the top up by 4.
            if (ListSize.Height != lineHeight)
            {
                if (!paragraphLayoutInfo.ᜨ() && (lineFont != null || lineListFont != null) && (font != null || listFont != null))
                {
                    float fontHeight = 0f;
                    float lineFontHeight = 0f;
                    if (!bya())
                    {
                        fontHeight = this.ᜄ(font);
                        lineFontHeight = this.ᜄ(lineFont);
                    }
                    else
                    {
                        fontHeight = this.ᜂ(listFont);
                        lineFontHeight = this.ᜂ(lineListFont);
                    }
                    textTop = textTop - (fontHeight - lineFontHeight);
                }
                else
                {
                    textTop = textTop - ((ListSize.Height - lineHeight) / 2);
                }
            }
            // The computed x is written back to the layout info before the rectangle is returned.
            paragraphLayoutInfo.ᜇ(newPosition);
            return new RectangleF(newPosition, textTop, ListSize.Width, ListSize.Height);
        }
        /// <summary>
        /// Draws the label at the computed rectangle. Picture labels end after the image draw. Text
        /// labels are drawn in a box whose width is the absolute value of distanceFromRight, and
        /// the follow-up call is made only when ᜫ() is non-null and its ᜀ() is nonzero.
        /// </summary>
        internal void ᜀ(Paragraph paragraph, spr᪁ lineElement, bool flag)
        {
            float distanceFromRight = 0f;
            RectangleF rect = this.ᜀ(paragraph, lineElement, ref distanceFromRight);
            if (rect.IsEmpty)
            {
                return;
            }
            nf paragraphLayoutInfo = (lineElement.dph().GetLayoutInfo() as nf);
            float x = rect.X;
            float y = rect.Y;
            SizeF size = rect.Size;
            if (paragraphLayoutInfo.ᜨ())
            {
                this.ᜀ((paragraphLayoutInfo.ᝏ()), new RectangleF(x, y, size.Width, size.Height));
                return;
            }
            caa = true;
            string text = paragraphLayoutInfo.ᝂ();
            CharacterFormat cf = paragraphLayoutInfo.ᜮ();
            ParagraphFormat paraFormat = paragraph.Format;
            RectangleF pageTextBounds = new RectangleF(x, y, Math.Abs(distanceFromRight), size.Height);
            float ldistanceFromRight = Math.Abs(distanceFromRight);
            TextFrameDrawingInfo textRenderContext = new TextFrameDrawingInfo();
            textRenderContext.TextDirection = DrawingTextDirection.Horizontal;
            this.ᜀ(text, cf, paraFormat, pageTextBounds, ldistanceFromRight, textRenderContext, paragraphLayoutInfo.ᝋ());
            if (paragraphLayoutInfo.ᜫ() == null)
            {
                return;
            }
            if ((int)paragraphLayoutInfo.ᜫ().ᜀ() == 0)
            {
                return;
            }
            // For a left-aligned label this is the label width. Example: ᝐ() = 36 and width 10
            // give 36 + 10 - 36 = 10.
            float width = paragraphLayoutInfo.ᝐ() + size.Width + distanceFromRight;
            RectangleF bounds = lineElement.ᜈ().ᜀ(0).dpe();
            this.ᜀ(paragraph, paragraphLayoutInfo, width, bounds.X, y);
        }
        /// <summary>
        /// The image is produced at the target size first. It then goes to ᜍ() when bya() is true,
        /// and to ᜐ().DrawImage otherwise.
        /// </summary>
        private void ᜀ(DocPicture picture, RectangleF bounds)
        {
            Image newImage = this.ᜀ(picture, bounds.Width, bounds.Height);
            if (bya())
            {
                this.ᜍ().ᜀ(newImage, bounds);
                return;
            }
            this.ᜐ().DrawImage(newImage, bounds);
        }
        /// <summary>
        /// Uses the first entry's X. When that entry is a Paragraph whose first child is a
        /// TextRange or BookmarkStart at a different X, that child's X is used instead.
        /// </summary>
        private float ᜄ(spr᪁ lineElement)
        {
            float p
                = lineElement.ᜈ().ᜀ(0).dpe().X;
            if (lineElement.ᜈ().ᜀ(0).dph() is Paragraph)
            {
                if (lineElement.ᜈ().ᜀ(0).ᜈ().Count > 0)
                {
                    spr᪁ firstChild = lineElement.ᜈ().ᜀ(0).ᜈ().ᜀ(0);
                    if (firstChild.dpe().X != p && (firstChild.dph() is TextRange || firstChild.dph() is BookmarkStart))
                    {
                        p = firstChild.dpe().X;
                    }
                }
            }
            return p;
        }
        /// <summary>
        /// Starts from ᜂ(lineElement). The value is replaced only when the line has more than one
        /// entry, the first entry holds a single zero-width child and its dpc() matches the fixed
        /// value compared below. In that case the Y of the first child of the first entry not in
        /// that shape is used.
        /// </summary>
        private float ᜃ(spr᪁ lineElement)
        {
            float p1 = this.ᜂ(lineElement);
            if (lineElement.ᜈ().Count > 1)
            {
                if (lineElement.ᜈ().ᜀ(0).ᜈ().Count == 1)
                {
                    if (lineElement.ᜈ().ᜀ(0).ᜈ().ᜀ(0).dpe().Width == 0)
                    {
                        if (lineElement.ᜈ().ᜀ(0).dpc() == WelriTec.BookmarkStart.b("", 16))
                        {
                            int index = 0;
                            int count = lineElement.ᜈ().Count;
                            int k = 0;
                            // If every entry has a single zero-width child, index stays 0, and the
                            // Y of the first entry's zero-width child is taken.
                            while (k < count)
                            {
                                spr᪁ e = lineElement.ᜈ().ᜀ(k);
                                if (e.ᜈ().Count != 1 || e.ᜈ().ᜀ(0).dpe().Width != 0)
                                {
                                    index = k;
                                    break;
                                }
                                k++;
                            }
                            if (lineElement.ᜈ().ᜀ(index).ᜈ().Count > 0)
                            {
                                RectangleF pb = lineElement.ᜈ().ᜀ(index).ᜈ().ᜀ(0).dpe();
                                p1 = pb.Y;
                            }
                        }
                    }
                }
            }
            return p1;
        }
    }
