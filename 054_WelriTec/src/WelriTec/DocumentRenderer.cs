/*
 * Draws inline document content (tab leaders, symbols, hyperlinks, fields, merge fields, pictures
 * and shapes) into a layout box whose bounds come from `layout.dpe()`. Most methods have two
 * measuring and drawing paths, and `bya()` picks between them each time, so a change to one path
 * usually needs a matching change to the other. The leader builders return their text through a
 * `ref string`: they repeat a fragment until its measured width reaches the box width.
 * `DrawHyperlink` and `DrawMergeField` both write the shared field `bzx`. The first clears it, and
 * the second points it at the merge field or at the text item being drawn.
 */
using System;
using System.Drawing;
using System.Linq;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec;

    partial class spr᪺ : RendererBase, IDisposable
    {
        private void BuildTabLeader(TextRange textRange, spr᪁ layout, ref string leader)
        {
            // The cast result is used without a null check, so the range's layout info has to be a
            // `TabLayoutInfo` before this is called.
            TabLayoutInfo tabInfo = ((WelriTec.DocumentObject)textRange).LayoutInfo as TabLayoutInfo;
            leader = string.Empty;
            // The paragraph style's format replaces the range's own format when `ᜄ` holds and a
            // style is present.
            StringFormat format = ᜁ(textRange.CharacterFormat);
            if (ᜄ(textRange) && textRange.OwnerParagraph.ParaStyle != null)
            {
                format = ᜁ(textRange.OwnerParagraph.ParaStyle.CharacterFormat);
            }

            // An underlined or struck-out tab first gets a line leader. A Dotted, Single or
            // Hyphenated leader below then overwrites it; for any other leader kind the line
            // leader is kept.
            if (textRange.CharacterFormat != null
                && (textRange.CharacterFormat.Font.Underline || textRange.CharacterFormat.Font.Strikeout))
            {
                BuildLineLeader(textRange, layout, format, ref leader);
            }

            switch (tabInfo.GetLeader())
            {
                case WelriTec.Documents.TabLeader.Dotted:
                    BuildDottedLeader(textRange, layout, format, ref leader);
                    return;
                case WelriTec.Documents.TabLeader.Single:
                    BuildSingleLeader(textRange, layout, format, ref leader);
                    return;
                case WelriTec.Documents.TabLeader.Hyphenated:
                    BuildHyphenatedLeader(textRange, layout, format, ref leader);
                    break;
            }
        }

        /// <summary>
        /// The fragment is measured once, then appended while the running width is no more than the
        /// box width. With a fragment 4 wide and a box 10 wide: 4 ≤ 10 adds one, 8 ≤ 10 adds a
        /// second, and 12 stops the loop, giving two fragments that fit.
        /// </summary>
        private void BuildDottedLeader(TextRange textRange, spr᪁ layout, StringFormat format, ref string leader)
        {
            leader = string.Empty;
            float charWidth = 0f;
            int key = 9;

            SizeF size;

            if (bya())
            {
                size = ᜀ(WelriTec.BookmarkStart.b("", key), ᜂ(textRange), format);
            }
            else
            {
                size = ᜁ(WelriTec.BookmarkStart.b("", key), ᜃ(textRange), format);
            }

            charWidth = size.Width;
            float totalWidth = charWidth;
            while (totalWidth <= layout.dpe().Width)
            {
                leader += WelriTec.BookmarkStart.b("", key);
                totalWidth += charWidth;
            }
        }

        /// <summary>
        /// Works the same way as the dotted leader and differs only in the fragment key.
        /// </summary>
        private void BuildSingleLeader(TextRange textRange, spr᪁ layout, StringFormat format, ref string leader)
        {
            leader = string.Empty;
            float charWidth = 0f;
            int key = 5;
            SizeF size;
            if (bya())
            {
                size = ᜀ(WelriTec.BookmarkStart.b("", key), ᜂ(textRange), format);
            }
            else
            {
                size = ᜁ(WelriTec.BookmarkStart.b("", key), ᜃ(textRange), format);
            }

            charWidth = size.Width;
            float totalWidth = charWidth;
            while (totalWidth <= layout.dpe().Width)
            {
                leader += WelriTec.BookmarkStart.b("", key);
                totalWidth += charWidth;
            }
        }

        /// <summary>
        /// Works the same way as the dotted leader and differs only in the fragment key.
        /// </summary>
        private void BuildHyphenatedLeader(TextRange textRange, spr᪁ layout, StringFormat format, ref string leader)
        {
            leader = string.Empty;
            float charWidth = 0f;
            int key = 4;

            SizeF size;

            if (bya())
            {
                size = ᜀ(WelriTec.BookmarkStart.b("", key), ᜂ(textRange), format);
            }
            else
            {
                size = ᜁ(WelriTec.BookmarkStart.b("", key), ᜃ(textRange), format);
            }

            charWidth = size.Width;
            float totalWidth = charWidth;
            while (totalWidth <= layout.dpe().Width)
            {
                leader += WelriTec.BookmarkStart.b("", key);
                totalWidth += charWidth;
            }
        }

        /// <summary>
        /// Unlike the other builders, this one re-measures the whole leader on every pass, starting
        /// from the empty string. The loop stops only after the width has gone past the box width,
        /// so the result is one fragment longer than fits. With a fragment 3 wide and a box 7 wide,
        /// the widths go 0, 3, 6, 9, leaving three fragments that are 9 wide.
        /// </summary>
        private void BuildLineLeader(TextRange textRange, spr᪁ layout, StringFormat format, ref string leader)
        {
            leader = string.Empty;
            RectangleF bounds = layout.dpe();
            int key = 3;

            if (bya())
            {
                // `bounds` is passed by ref on every pass, so the font call may change it between
                // measurements.
                while (ᜀ(leader, ᜂ(textRange, textRange.CharacterFormat, ref bounds), format).Width <= layout.dpe().Width)
                {
                    leader += WelriTec.BookmarkStart.b("", key);
                }
            }
            else
            {
                while (ᜁ(leader, ᜁ(textRange, textRange.CharacterFormat, ref bounds), format).Width <= layout.dpe().Width)
                {
                    leader += WelriTec.BookmarkStart.b("", key);
                }
            }
        }

        internal void DrawSymbol(WelriTec.Fields.Symbol symbol, spr᪁ layout)
        {
            // `ConvertFromUtf32` returns two UTF-16 chars for code points above U+FFFF and throws
            // for surrogate or out-of-range values.
            string text = char.ConvertFromUtf32(symbol.CharacterCode);
            CharacterFormat characterFormat = symbol.CharacterFormat;
            // A separate format is built only when `HasValue(0)` is false and the symbol names a
            // font other than its format's font. The copy keeps the original size and swaps in the
            // symbol's font name.
            if (!symbol.CharacterFormat.HasValue(0) && symbol.FontName != string.Empty && symbol.FontName != symbol.CharacterFormat.FontName)
            {
                characterFormat = new CharacterFormat(symbol.Document);
                characterFormat.ImportContainer(symbol.CharacterFormat);
                ((FormatBase)characterFormat).ᜂ(symbol.CharacterFormat);
                characterFormat.ApplyBase(symbol.ᝌ().BreakCharacterFormat.BaseFormat);
                characterFormat.FontSize = symbol.CharacterFormat.FontSize;
                characterFormat.FontName = symbol.FontName;
            }

            if (bya())
            {
                Color pdfColor = ᜀ(characterFormat);
                var pdfFont = ᜂ(characterFormat);
                SizeF baseSize = ᜀ(text, ᜂ(symbol.CharacterFormat), null);
                SizeF symbolSize = ᜀ(text, pdfFont, null);
                // The offset is the height difference between the text in the symbol's own format
                // and in the derived font. For example, heights of 12 and 15 give an offset of 3,
                // so the symbol is drawn 3 units below the box top.
                float pdfOffset = System.Math.Abs(symbolSize.Height - baseSize.Height);
                RectangleF pdfBounds = new RectangleF(new PointF(layout.dpe().X, layout.dpe().Y + pdfOffset), new SizeF(symbolSize.Width, symbolSize.Height));
                PointF location = new PointF(pdfBounds.X, pdfBounds.Y);
                ᜍ().ᜀ(text, pdfFont, pdfColor, location, pdfBounds.Size, null, null);
                return;
            }

            Font font = ᜃ(characterFormat);
            SizeF originalSize = ᜐ().MeasureString(text, ᜃ(symbol.CharacterFormat));
            SizeF measuredSize = ᜐ().MeasureString(text, font);
            float offset = System.Math.Abs(measuredSize.Height - originalSize.Height);
            RectangleF bounds = new RectangleF(new PointF(layout.dpe().X, layout.dpe().Y + offset), new SizeF(measuredSize.Width, measuredSize.Height));
            Color color = ᜀ(characterFormat);
            ᜐ().DrawString(text, font, ᜀ(color), bounds, null);
        }

        internal void DrawHyperlink(WelriTec.Hyperlink hyperlink, spr᪁ layout)
        {
            int key = 7;
            // Clearing `bzx` keeps a merge field or text item set by an earlier `DrawMergeField`
            // call from carrying over to this hyperlink.
            bzx = null;
            if (hyperlink.PictureToDisplay is DocPicture)
            {
                // A picture hyperlink is skipped when the box has no positive area. The call after
                // the branch still runs in that case.
                if (layout.dpe().Width > 0f && layout.dpe().Height > 0f)
                {
                    DrawInlinePicture(hyperlink.PictureToDisplay as DocPicture, layout, true);
                }
            }
            else
            {
                string text = hyperlink.Field.Text;
                CharacterFormat characterFormat = hyperlink.Field.CharacterFormat;
                ParagraphFormat paragraphFormat = hyperlink.Field.ᝌ().Format;

                // The format is chosen in this order: the paragraph style's format for a bookmark
                // link whose name starts with the key-7 string (compared case-insensitively), then
                // the format of a `TextRange` found two siblings after the field when a
                // `FieldMark` sits between them. Otherwise the field's own format is used.
                if (hyperlink.Type == HyperlinkType.Bookmark
                    && hyperlink.BookmarkName.ToLower().StartsWith(WelriTec.BookmarkStart.b("", key).ToLower()))
                {
                    characterFormat = hyperlink.Field.OwnerParagraph.ParaStyle.CharacterFormat;
                }
                else if (hyperlink.Field.NextSibling is FieldMark
                    && hyperlink.Field.NextSibling.NextSibling is TextRange)
                {
                    characterFormat = (hyperlink.Field.NextSibling.NextSibling as TextRange).CharacterFormat;
                }

                DrawText(text, characterFormat, paragraphFormat, layout.dpe(), layout.dpe().Width, new TextFrameDrawingInfo { TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal });
            }

            ᜀ(hyperlink, layout.dpe());
        }

        internal void DrawField(WelriTec.Fields.Field field, spr᪁ layout)
        {
            int key = 15;
            string fieldCode = field.Code;
            // The argument is the second token of the trimmed code split on single spaces. For "A
            // B", the double space makes the argument an empty string.
            string fieldArgument = fieldCode.Trim().Split(new char[] { ' ' })[1];
            bool hasSwitch = fieldCode.Trim().Contains(WelriTec.BookmarkStart.b("", key));

            // The argument is lower-cased before the test, but the key-15 string is not, so the
            // match depends on that string's own case.
            if (!fieldArgument.ToLower().StartsWith(WelriTec.BookmarkStart.b("", key)))
            {
                Paragraph paragraph = field.OwnerParagraph;
                // A field inside inline content-control content takes its paragraph format from
                // the control's owner paragraph.
                if (field.Owner is SDTInlineContent)
                {
                    paragraph = (field.Owner as SDTInlineContent).OwnerParagraph;
                }

                DrawText(layout.dpc(), field.CharacterFormat, paragraph.Format, layout.dpe(), layout.dpe().Width, new TextFrameDrawingInfo { TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal });
            }

            if (hasSwitch)
            {
                ᜁ(field, layout);
            }
        }

        internal void DrawMergeField(WelriTec.Fields.MergeField mergeField, spr᪁ layout)
        {
            string fieldText = string.Empty;
            // Text that was already converted by the merge event is used as it is, without
            // `FormatText`.
            if (mergeField.IsToTextOfMergeFieldEvent && mergeField.ConvertedToText && !string.IsNullOrEmpty(mergeField.Text))
            {
                fieldText = string.Concat(mergeField.TextBefore, mergeField.Text, mergeField.TextAfter);
            }
            else
            {
                // The stored text replaces `Value` when `Value` is empty or when `layout.dph()` is
                // a `TextSegment`.
                string value = (mergeField.Value == string.Empty || layout.dph() is TextSegment) ? mergeField.Text : mergeField.Value;
                fieldText = string.Concat(mergeField.TextBefore, value, mergeField.TextAfter);
                fieldText = mergeField.FormatText(fieldText);
            }

            CharacterFormat characterFormat = mergeField.CharacterFormat;
            ParagraphFormat paragraphFormat = mergeField.OwnerParagraph.Format;
            bzx = mergeField;
            RectangleF bounds = layout.dpe();
            string itemsText = null;
            // `itemsText` rebuilds the text that piecewise drawing would produce: `TextBefore`,
            // then every item, then `TextAfter`. With no items it stays null.
            int textItemCount = mergeField.TextItems.Count;
            for (int i = 0; i < textItemCount; i++)
            {
                if (i == 0)
                {
                    itemsText += mergeField.TextBefore;
                }

                itemsText += (mergeField.TextItems[i] as TextRange).Text;
                if (i == textItemCount - 1)
                {
                    itemsText += mergeField.TextAfter;
                }
            }

            // The whole text is drawn in one call when there is at most one item, when the first
            // two items share the same format object, or when the rebuilt text differs from the
            // formatted text. Piecewise drawing is used only when each item's own format can be
            // shown without changing the text.
            if (mergeField.TextItems.Count <= 1
                || object.ReferenceEquals((mergeField.TextItems[0] as TextRange).CharacterFormat, (mergeField.TextItems[1] as TextRange).CharacterFormat)
                || itemsText != fieldText)
            {
                ᜀ((TextRange)mergeField, layout, fieldText);
                return;
            }

            int itemCount = mergeField.TextItems.Count;
            // Each item is drawn in its own format, and the box then moves right by the item's
            // measured width. For items "ab" (10 wide) and "cd", the box X grows by 10 and its
            // width shrinks by 10 before "cd" is drawn.
            for (int i = 0; i < itemCount; i++)
            {
                // Drawing stops as soon as the remaining box has no width or height, so items that
                // do not fit are dropped rather than wrapped.
                if (bounds.Width <= 0f || bounds.Height <= 0f)
                {
                    return;
                }

                bzx = mergeField.TextItems[i] as TextRange;
                string itemText = (mergeField.Value == string.Empty || layout.dph() is TextSegment) ? bzx.Text : mergeField.Value;
                characterFormat = bzx.CharacterFormat;
                if (i == 0)
                {
                    itemText = string.Concat(mergeField.TextBefore, itemText);
                }

                if (i == itemCount - 1)
                {
                    itemText += mergeField.TextAfter;
                }

                SizeF itemSize;
                if (bya())
                {
                    itemSize = ᜀ(itemText, ᜂ(bzx.CharacterFormat), ᜁ(bzx.CharacterFormat));
                }
                else
                {
                    itemSize = ᜁ(itemText, bzx.CharacterFormat.Font, ᜁ(bzx.CharacterFormat));
                }

                DrawText(itemText, characterFormat, paragraphFormat, bounds, layout.dpe().Width, new TextFrameDrawingInfo { TextDirection = WelriTec.Rendering.DrawingTextDirection.Horizontal });
                bounds.X += itemSize.Width;
                bounds.Width -= itemSize.Width;
            }
        }

        internal void DrawInlinePicture(WelriTec.Fields.DocPicture picture, spr᪁ layout, bool isHyperlinkPicture)
        {
            if (picture == null)
            {
                return;
            }

            // Pictures wrapped behind or in front of text are not drawn inline. Only the other
            // wrapping styles reach the final call.
            if (picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
            {
                return;
            }

            if (picture.TextWrappingStyleEx == TextWrappingStyle.InFrontOfText)
            {
                return;
            }

            ᜀ(picture, layout, isHyperlinkPicture);
        }

        internal SizeF GetShapeSize(global::ShapeObject shape)
        {
            // The size is taken only from the shape's own `Width` and `Height`, cast to `float`.
            float width = (float)shape.Width;
            float height = (float)shape.Height;
            return new SizeF(width, height);
        }

        internal void DrawInlineShape(global::ShapeObject shape, spr᪁ layout)
        {
            if (shape == null)
            {
                return;
            }

            // Like `DrawInlinePicture`, shapes with Behind or InFrontOfText wrapping are skipped,
            // along with a null shape.
            if (shape.TextWrappingStyle == TextWrappingStyle.Behind)
            {
                return;
            }

            if (shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
            {
                return;
            }

            ᜀ(shape, layout);
        }
    }
