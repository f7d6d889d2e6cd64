/*
 * Builds tab leader strings and draws symbols, hyperlinks, fields, merge fields, pictures and
 * shapes into layout boxes for this renderer. Each drawing method takes its target area from the
 * RectangleF returned by box.dpv(). Text is drawn through the ᜀ overload that takes text,
 * character format, paragraph format, bounds, width and a TextFrameDrawingInfo, always with
 * horizontal text direction. Wherever text is measured or drawn, byr() selects one of two
 * measuring and drawing paths. The hyperlink and merge field methods also set the shared field cao
 * before they draw.
 */
using System;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Formatting;
using Spire.Layouting;
using WelriTec.Documents;
using WelriTec.Rendering;

using WelriTec;
    internal partial class spr᪼ : RendererBase, IDisposable
    {
        /// <summary>
        /// Fills leader for a tab run. If ᜄ(textRange) is true and the paragraph has a style, the
        /// style's string format is used instead of the run's own. An underlined or struck-out run
        /// first gets an underscore leader. The tab stop's leader type then replaces it with dots,
        /// hyphens or underscores. Any other leader type keeps the underscore result, or the empty
        /// string.
        /// </summary>
        private void ᜀ(TextRange textRange, spr᪃ box, ref string leader)
        {
            sprᾭ tabStop = ((WelriTec.DocumentObject)textRange).ᜀ as sprᾭ;
            leader = string.Empty;
            StringFormat stringFormat = ᜁ(textRange.CharacterFormat);
            if (ᜄ(textRange) && textRange.OwnerParagraph.ParaStyle != null)
            {
                stringFormat = ᜁ(textRange.OwnerParagraph.ParaStyle.CharacterFormat);
            }

            if (textRange.CharacterFormat != null && (textRange.CharacterFormat.Font.Underline || textRange.CharacterFormat.Font.Strikeout))
            {
                ᜀ(textRange, box, stringFormat, ref leader);
            }

            TabLeader tabLeader = tabStop.ᜂ();
            switch (tabLeader)
            {
                case TabLeader.Dotted:
                    ᜃ(textRange, box, stringFormat, ref leader);
                    break;
                case TabLeader.Hyphenated:
                    ᜁ(textRange, box, stringFormat, ref leader);
                    break;
                case TabLeader.Single:
                    ᜂ(textRange, box, stringFormat, ref leader);
                    break;
            }
        }

        /// <summary>
        /// Appends one dot per measured dot width while the running total stays within the box
        /// width. Example: dot width 4 and box width 13 give totals 4, 8 and 12, so three dots; the
        /// next total, 16, ends the loop.
        /// </summary>
        private void ᜃ(TextRange textRange, spr᪃ box, StringFormat format, ref string leader)
        {
            float charWidth = 0f;
            leader = string.Empty;
            // Both branches only measure one dot, each through a different measuring overload.
            if (byr())
            {
                SizeF sizeF = ᜀ(".", ᜂ(textRange), format);
                charWidth = sizeF.Width;
            }
            else
            {
                SizeF sizeF2 = ᜁ(".", ᜃ(textRange), format);
                charWidth = sizeF2.Width;
            }

            float width = charWidth;
            while (width <= box.dpv().Width)
            {
                leader += ".";
                width += charWidth;
            }
        }

        /// <summary>
        /// Same sizing rule as the dotted leader, using the measured width of one underscore. The
        /// leader never grows wider than the box.
        /// </summary>
        private void ᜂ(TextRange textRange, spr᪃ box, StringFormat format, ref string leader)
        {
            float charWidth = 0f;
            leader = string.Empty;
            if (byr())
            {
                SizeF sizeF = ᜀ("_", ᜂ(textRange), format);
                charWidth = sizeF.Width;
            }
            else
            {
                SizeF sizeF2 = ᜁ("_", ᜃ(textRange), format);
                charWidth = sizeF2.Width;
            }

            float width = charWidth;
            while (width <= box.dpv().Width)
            {
                leader += "_";
                width += charWidth;
            }
        }

        /// <summary>
        /// Same sizing rule as the dotted leader, using the measured width of one hyphen.
        /// </summary>
        private void ᜁ(TextRange textRange, spr᪃ box, StringFormat format, ref string leader)
        {
            float charWidth = 0f;
            leader = string.Empty;
            if (byr())
            {
                SizeF sizeF = ᜀ("-", ᜂ(textRange), format);
                charWidth = sizeF.Width;
            }
            else
            {
                SizeF sizeF2 = ᜁ("-", ᜃ(textRange), format);
                charWidth = sizeF2.Width;
            }

            float width = charWidth;
            while (width <= box.dpv().Width)
            {
                leader += "-";
                width += charWidth;
            }
        }

        /// <summary>
        /// Unlike the fixed-step leaders, this measures the whole leader on every pass, using a
        /// font built from the run's format and the box area.
        /// </summary>
        private void ᜀ(TextRange textRange, spr᪃ box, StringFormat format, ref string leader)
        {
            leader = string.Empty;
            RectangleF area = box.dpv();
            if (byr())
            {
                // The test runs before each append, so the loop ends on the first leader that
                // measures wider than the box. The result is one underscore longer than the
                // longest leader that fit.
                while (true)
                {
                    SizeF sizeF = ᜀ(leader, ᜂ(textRange, textRange.CharacterFormat, ref area), format);
                    if (!(sizeF.Width <= box.dpv().Width))
                    {
                        break;
                    }

                    leader += "_";
                }
            }
            else
            {
                while (true)
                {
                    SizeF sizeF2 = ᜁ(leader, ᜁ(textRange, textRange.CharacterFormat, ref area), format);
                    if (!(sizeF2.Width <= box.dpv().Width))
                    {
                        break;
                    }

                    leader += "_";
                }
            }
        }

        /// <summary>
        /// Draws a symbol character at the top-left of the box.
        /// </summary>
        internal void ᜀ(Symbol symbol, spr᪃ box)
        {
            // CharacterCode is read as a Unicode code point, so a value above 0xFFFF becomes a
            // surrogate pair.
            string text = char.ConvertFromUtf32((int)symbol.CharacterCode);
            CharacterFormat characterFormat = symbol.CharacterFormat;
            // A separate format is built only when the run's format has no value under key 0 and
            // the symbol names a non-empty font that differs from the run's font. It is copied
            // from the run's format, based on the break format, and keeps the run's font size with
            // the symbol's font name.
            if (!symbol.CharacterFormat.HasValue(0) && symbol.FontName != string.Empty && symbol.FontName != symbol.CharacterFormat.FontName)
            {
                characterFormat = new CharacterFormat(symbol.Document);
                characterFormat.ImportContainer(symbol.CharacterFormat);
                ((FormatBase)characterFormat).ᜂ((FormatBase)symbol.CharacterFormat);
                characterFormat.ApplyBase(symbol.ᝌ().BreakCharacterFormat.BaseFormat);
                characterFormat.FontSize = symbol.CharacterFormat.FontSize;
                characterFormat.FontName = symbol.FontName;
            }

            if (byr())
            {
                Color fontcolor = ᜀ(characterFormat);
                var font2 = ᜂ(characterFormat);
                SizeF measureSizeF = ᜀ(text, ᜂ(symbol.CharacterFormat), null);
                SizeF measureSizeF2 = ᜀ(text, font2, null);
                // The difference in height between the run's font and the drawing font moves the
                // glyph down. Example: heights of 20 and 16 give an offset of 4.
                float num2 = Math.Abs(measureSizeF2.Height - measureSizeF.Height);
                RectangleF rectf = new RectangleF(new PointF(box.dpv().X, box.dpv().Y + num2), new SizeF(measureSizeF2.Width, measureSizeF2.Height));
                PointF point = new PointF(rectf.X, rectf.Y);
                ᜍ().ᜀ(text, font2, fontcolor, point, rectf.Size, null, null);
                return;
            }

            Font font = ᜃ(characterFormat);
            SizeF size = ᜐ().MeasureString(text, ᜃ(symbol.CharacterFormat));
            SizeF size2 = ᜐ().MeasureString(text, font);
            float num = Math.Abs(size2.Height - size.Height);
            RectangleF rect = new RectangleF(new PointF(box.dpv().X, box.dpv().Y + num), new SizeF(size2.Width, size2.Height));
            Color color = ᜀ(characterFormat);
            ᜐ().DrawString(text, font, (Brush)ᜀ(color), rect, null);
        }

        internal void ᜀ(Hyperlink hyperlink, spr᪃ box)
        {
            // Cleared before drawing, so a previous merge field or text item is not kept across a
            // hyperlink.
            cao = null;
            if (hyperlink.PictureToDisplay is DocPicture)
            {
                // A picture is drawn only into a box with positive width and height.
                if (box.dpv().Width > 0f && box.dpv().Height > 0f)
                {
                    ᜁ(hyperlink.PictureToDisplay as DocPicture, box, true);
                }
            }
            else
            {
                string text = hyperlink.Field.Text;
                CharacterFormat characterFormat = hyperlink.Field.CharacterFormat;
                ParagraphFormat paragraphFormat = hyperlink.Field.ᝌ().Format;
                // Bookmark links whose lower-cased name starts with the given prefix use the
                // paragraph style's character format. Otherwise, when the field is followed by a
                // field mark and then a text run, that run's format is used.
                if (hyperlink.Type == HyperlinkType.Bookmark && hyperlink.BookmarkName.ToLower().StartsWith(BookmarkStart.b("", 10).ToLower()))
                {
                    characterFormat = hyperlink.Field.OwnerParagraph.ParaStyle.CharacterFormat;
                }
                else if (hyperlink.Field.NextSibling is FieldMark && hyperlink.Field.NextSibling.NextSibling != null && hyperlink.Field.NextSibling.NextSibling is TextRange)
                {
                    characterFormat = ((TextRange)hyperlink.Field.NextSibling.NextSibling).CharacterFormat;
                }

                RectangleF bounds = box.dpv();
                RectangleF rectangleF = box.dpv();
                float width = rectangleF.Width;
                TextFrameDrawingInfo textOptions = new TextFrameDrawingInfo();
                textOptions.TextDirection = DrawingTextDirection.Horizontal;
                ᜀ(text, characterFormat, paragraphFormat, bounds, width, textOptions);
            }

            // Runs for both picture and text hyperlinks, passing the box rectangle.
            ᜀ(hyperlink, box.dpv());
        }

        internal void ᜀ(Field field, spr᪃ box)
        {
            // The second space-separated token of the trimmed code decides whether the field text
            // is drawn. The code must contain a space, or indexing [1] throws.
            string text = field.Code;
            string text2 = text.Trim().Split(' ')[1];
            bool flag = text.Trim().Contains("REF");
            if (!text2.ToLower().StartsWith(BookmarkStart.b("", 9)))
            {
                Paragraph paragraph = field.OwnerParagraph;
                // For a field inside inline content control content, the content control's
                // paragraph supplies the paragraph format.
                if (field.Owner is SDTInlineContent)
                {
                    SDTInlineContent sDTInlineContent = (SDTInlineContent)field.Owner;
                    paragraph = sDTInlineContent.OwnerParagraph;
                }

                // The drawn text comes from the box through dpt(), not from the field's own text.
                string owner = box.dpt();
                CharacterFormat characterFormat = field.CharacterFormat;
                ParagraphFormat format = paragraph.Format;
                RectangleF bounds = box.dpv();
                RectangleF rectangleF = box.dpv();
                float width = rectangleF.Width;
                TextFrameDrawingInfo textOptions = new TextFrameDrawingInfo();
                textOptions.TextDirection = DrawingTextDirection.Horizontal;
                ᜀ(owner, characterFormat, format, bounds, width, textOptions);
            }

            // After any text is drawn, only codes containing "REF" are passed on to the ᜁ(Field,
            // box) overload.
            if (!flag)
            {
                return;
            }

            ᜁ(field, box);
        }

        internal void ᜀ(MergeField mergeField, spr᪃ box)
        {
            string text = string.Empty;
            // Text already produced by a merge field conversion is used as it is. Otherwise the
            // value is wrapped in TextBefore and TextAfter and passed through FormatText.
            if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && !string.IsNullOrEmpty(mergeField.Text))
            {
                text = mergeField.TextBefore + mergeField.Text + mergeField.TextAfter;
            }
            else
            {
                // The field's own Text is used when Value is empty or the box's dpy() is a
                // TextSegment.
                string value = (mergeField.Value == string.Empty || box.dpy() is TextSegment) ? mergeField.Text : mergeField.Value;
                text = mergeField.TextBefore + value + mergeField.TextAfter;
                text = mergeField.FormatText(text);
            }

            CharacterFormat characterFormat = mergeField.CharacterFormat;
            ParagraphFormat format = mergeField.OwnerParagraph.Format;
            cao = mergeField;
            RectangleF rect = box.dpv();
            string preString = null;
            int count = mergeField.TextItems.Count;
            // Rebuilds the plain text of all text items, with TextBefore before the first item and
            // TextAfter after the last, so it can be compared with the composed text.
            for (int i = 0; i < count; i++)
            {
                if (i == 0)
                {
                    preString += mergeField.TextBefore;
                }

                preString += ((TextRange)mergeField.TextItems[i]).Text;
                if (i == count - 1)
                {
                    preString += mergeField.TextAfter;
                }
            }

            // The whole text is drawn as one run in three cases: there is at most one item, the
            // first two items share the same CharacterFormat instance, or the items' text differs
            // from the composed text (for example, after a substituted value).
            if (mergeField.TextItems.Count <= 1
                || ReferenceEquals(((TextRange)mergeField.TextItems[0]).CharacterFormat, ((TextRange)mergeField.TextItems[1]).CharacterFormat)
                || preString != text)
            {
                ᜀ((TextRange)mergeField, box, text);
                return;
            }

            // Each item is drawn in its own format, left to right, and the rectangle shrinks by
            // each measured width. Example: X 100 and width 50 with an item 20 wide give X 120 and
            // width 30.
            int itemCount = mergeField.TextItems.Count;
            for (int j = 0; j < itemCount; j++)
            {
                // Drawing stops once no width or height is left.
                if (rect.Width <= 0f || rect.Height <= 0f)
                {
                    return;
                }

                // cao points at the item being drawn while it is measured and drawn.
                cao = mergeField.TextItems[j] as TextRange;
                string text2 = (mergeField.Value == string.Empty || box.dpy() is TextSegment) ? cao.Text : mergeField.Value;
                characterFormat = cao.CharacterFormat;
                if (j == 0)
                {
                    text2 = mergeField.TextBefore + text2;
                }

                if (j == itemCount - 1)
                {
                    text2 += mergeField.TextAfter;
                }

                SizeF size;
                if (byr())
                {
                    size = ᜀ(text2, ᜂ(cao.CharacterFormat), ᜁ(cao.CharacterFormat));
                }
                else
                {
                    size = ᜁ(text2, cao.CharacterFormat.Font, ᜁ(cao.CharacterFormat));
                }

                RectangleF rectangleF = box.dpv();
                float width = rectangleF.Width;
                TextFrameDrawingInfo textOptions = new TextFrameDrawingInfo();
                textOptions.TextDirection = DrawingTextDirection.Horizontal;
                ᜀ(text2, characterFormat, format, rect, width, textOptions);
                rect.X += size.Width;
                rect.Width -= size.Width;
            }
        }

        /// <summary>
        /// The loop body runs at most once. It acts as a null check, and pictures set behind the
        /// text or in front of the text are skipped.
        /// </summary>
        internal void ᜁ(DocPicture picture, spr᪃ box, bool inline)
        {
            while (picture != null)
            {
                if (picture.TextWrappingStyleEx != TextWrappingStyle.Behind && picture.TextWrappingStyleEx != TextWrappingStyle.InFrontOfText)
                {
                    ᜀ(picture, box, inline);
                }

                break;
            }
        }

        /// <summary>
        /// Returns the shape's Width and Height as a SizeF, converted to float.
        /// </summary>
        internal SizeF ᜂ(ShapeObject shape)
        {
            float width = (float)shape.Width;
            float height = (float)shape.Height;
            return new SizeF(width, height);
        }

        /// <summary>
        /// Same single-pass null check as for pictures. Shapes behind the text or in front of the
        /// text are not drawn here.
        /// </summary>
        internal void ᜁ(ShapeObject shape, spr᪃ box)
        {
            while (shape != null)
            {
                if (shape.TextWrappingStyle != TextWrappingStyle.Behind && shape.TextWrappingStyle != TextWrappingStyle.InFrontOfText)
                {
                    ᜀ(shape, box);
                }

                break;
            }
        }
    }
