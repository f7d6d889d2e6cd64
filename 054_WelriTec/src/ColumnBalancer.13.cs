/*
 * Computes the height of one laid-out line of a paragraph, combining the paragraph's line-spacing
 * rule, the tallest font among the line's text items, the tallest non-text items and, for bulleted
 * lists, the bullet font. The line's items come from A_0.itl() and its paragraph from A_0.itk().
 * Fonts are measured through owl(), which follows either a FontHandle path or a
 * System.Drawing.Font path depending on owl().egw(). The spacing rule and value go back to the
 * caller through the ref parameters. The item's stored height is raised before any document-grid
 * snapping changes the returned value.
 */
using System;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;


internal partial class ColumnBalancer : LayoutBase2
{
        /// <summary>
        /// Returns the line height in the same units as the spacing value. A_1 receives the
        /// paragraph's spacing rule and A_2 the absolute spacing value, where 12 means single
        /// spacing under the Multiple rule.
        /// </summary>
        private float MeasureBlockHeight(LayoutItem A_0, ref WelriTec.LineSpacingRule A_1, ref float A_2)
        {
            float height = 0f;
            float fontLineHeight = 0f;
            float maxItemHeight = 0f;
            // Set once any unwrapped non-text item with positive height is seen, so it marks that
            // maxItemHeight came from such an item rather than only from a bullet font.
            bool hasTallerItem = false;
            bool measured = false;
            // Ends true only when no item has positive height and at least one zero-height item is
            // an IfField; the line then measures as 0.
            bool onlyHiddenFields = false;
            System.Drawing.Font font = null;
            FontHandle fontHandle = null;
            float textItemHeight = 0f;
            // Stays -1 if the method returns at the empty section-end check below, before the
            // formatter is read; A_1 is then left unchanged.
            A_2 = -1f;
            WelriTec.Fields.TextRange textRange = null;

            WelriTec.Documents.Paragraph paragraph;
            if (A_0.itk() is WelriTec.Documents.Paragraph)
            {
                paragraph = A_0.itk() as WelriTec.Documents.Paragraph;
            }
            else
            {
                paragraph = (A_0.itk() as LayoutNode).cqd() as WelriTec.Documents.Paragraph;
            }

            // An empty paragraph that only marks a section end takes no vertical space.
            if (paragraph.ChildObjects.Count == 0 && paragraph.SectionEndMark)
            {
                return 0f;
            }

            // A line holding only a line break has no text item to measure, so the break's own
            // text range seeds the font. The loops below may still replace it.
            if (A_0.itl().Count == 1
                && A_0.itl().iue(0).itk() is WelriTec.Break
                && (A_0.itl().iue(0).itk() as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
            {
                if (owl().egw())
                {
                    fontHandle = owl().ell((A_0.itl().iue(0).itk() as WelriTec.Break).TextRange);
                }
                else
                {
                    font = owl().ele((A_0.itl().iue(0).itk() as WelriTec.Break).TextRange);
                }
            }

            ParagraphLayoutFormatter formatter = A_0.itk().__n6b86b273ff34fce19d6b804e() as ParagraphLayoutFormatter;
            A_1 = formatter.pbi();
            // Only the magnitude of the spacing value is used from here on.
            A_2 = Math.Abs(formatter.pbg());

            // With Exactly, or AtLeast with a positive value, the spacing value is the height and
            // no font is measured. For example, AtLeast 14 gives 14 before grid snapping.
            if (A_1 == WelriTec.LineSpacingRule.Exactly || (A_1 == WelriTec.LineSpacingRule.AtLeast && A_2 > 0f))
            {
                height = A_2;
            }
            else
            {
                // Finds the first item that has a text range and measures its font. The loop stops
                // at that item whatever its content, so only one item is handled here.
                int firstTextIndex = 0;
                for (int index = 0; index < A_0.itl().Count; index++)
                {
                    LayoutItem2 item = A_0.itl().iue(index).itk();
                    string text = string.Empty;
                    textRange = GetTextRange(item, ref text);
                    if (textRange == null)
                    {
                        continue;
                    }

                    WelriTec.Formatting.CharacterFormat format;
                    // Whitespace-only text is measured with the paragraph break's format when
                    // adma() holds, so a blank run takes the paragraph-mark font.
                    if (string.IsNullOrEmpty(textRange.Text.Trim()) && textRange.OwnerParagraph != null && paragraph.adma())
                    {
                        format = paragraph.BreakCharacterFormat;
                    }
                    else
                    {
                        format = textRange.CharacterFormat;
                    }
                    RectangleF bounds = default(RectangleF);
                    firstTextIndex = index;
                    if (owl().egw())
                    {
                        fontHandle = owl().eli(textRange, format, ref bounds, true);
                    }
                    else
                    {
                        font = owl().elr(textRange, format, ref bounds, true);
                    }

                    // An enabled field sets the font but leaves textItemHeight at 0, so no eqo()
                    // extra is added for it later.
                    if (item is WelriTec.Fields.Field
                        && (!(item.__n6b86b273ff34fce19d6b804e() is ViewState) || (item.__n6b86b273ff34fce19d6b804e() as ViewState).IsEnabled))
                    {
                        break;
                    }
                    if (!string.IsNullOrEmpty(text) && text.Trim(' ').Length > 0)
                    {
                        textItemHeight = A_0.itl().iue(index).itg().Height;
                    }
                    break;
                }

                // Second pass: keeps the tallest font among the remaining text items and the
                // tallest height among unwrapped non-text items.
                for (int itemIndex = 0; itemIndex < A_0.itl().Count; itemIndex++)
                {
                    LayoutItem2 current = A_0.itl().iue(itemIndex).itk();
                    RectangleF itemBounds = A_0.itl().iue(itemIndex).itg();
                    // Zero-height items are skipped. An IfField met before anything was measured
                    // marks the line as possibly holding only hidden fields.
                    if (itemBounds.Height <= 0f)
                    {
                        if (current is WelriTec.Fields.IfField && !measured)
                        {
                            onlyHiddenFields = true;
                        }
                        continue;
                    }

                    string currentText = string.Empty;
                    textRange = GetTextRange(current, ref currentText);
                    // Any measurable item clears the hidden-field flag, even if an IfField set it
                    // earlier.
                    onlyHiddenFields = false;
                    measured = true;

                    // The first text item was already measured in the first pass, so it is skipped
                    // here.
                    if (textRange != null && itemIndex != firstTextIndex && textRange.OwnerParagraph != null)
                    {
                        RectangleF currentBounds = default(RectangleF);
                        float currentHeight = 0f;
                        float candidateHeight = 0f;
                        System.Drawing.Font candidateFont = null;
                        WelriTec.Formatting.CharacterFormat candidateFormat;
                        if (string.IsNullOrEmpty(textRange.Text.Trim()) && paragraph.adma())
                        {
                            candidateFormat = paragraph.BreakCharacterFormat;
                        }
                        else
                        {
                            candidateFormat = textRange.CharacterFormat;
                        }
                        FontHandle candidateHandle = null;
                        if (!owl().egw())
                        {
                            candidateFont = owl().elr(textRange, candidateFormat, ref currentBounds, true);
                            if (font != null)
                            {
                                currentHeight = owl().elt(font);
                            }
                            if (candidateFont != null)
                            {
                                candidateHeight = owl().elt(candidateFont);
                            }
                        }
                        else
                        {
                            candidateHandle = owl().eli(textRange, candidateFormat, ref currentBounds, true);
                            if (fontHandle != null)
                            {
                                currentHeight = owl().ela(fontHandle);
                            }
                            if (candidateHandle != null)
                            {
                                candidateHeight = owl().ela(candidateHandle);
                            }
                        }

                        // A candidate replaces the current font only when it is strictly taller.
                        // When no font exists yet, currentHeight is 0, so any measured candidate
                        // wins.
                        if ((candidateFont != null || candidateHandle != null) && currentHeight < candidateHeight)
                        {
                            font = candidateFont;
                            fontHandle = candidateHandle;
                            // textItemHeight is updated only for non-field items or disabled
                            // fields, matching the first pass.
                            if (!(current is WelriTec.Fields.Field)
                                || (current.__n6b86b273ff34fce19d6b804e() is ViewState && !(current.__n6b86b273ff34fce19d6b804e() as ViewState).IsEnabled))
                            {
                                if (!string.IsNullOrEmpty(currentText) && currentText.Trim(' ').Length > 0)
                                {
                                    textItemHeight = A_0.itl().iue(itemIndex).itg().Height;
                                }
                            }
                        }
                    }
                    else if (textRange == null && HasNoTextWrapping(current))
                    {
                        // Because maxItemHeight starts at 0, any positive height is a new maximum,
                        // so the first such item already sets hasTallerItem.
                        float itemHeight = A_0.itl().iue(itemIndex).itg().Height;
                        if (itemHeight > maxItemHeight)
                        {
                            hasTallerItem = true;
                        }
                        maxItemHeight = maxItemHeight > itemHeight ? maxItemHeight : itemHeight;
                    }
                }

                // For a bulleted, non-empty list level, the bullet is measured with the level's
                // character format layered over the paragraph break format, and it wins if it is
                // taller than the text font.
                if (A_0.itk() is WelriTec.Documents.Paragraph)
                {
                    LayoutItem2 owner = A_0.itk();
                    WelriTec.Documents.Paragraph listParagraph = owner as WelriTec.Documents.Paragraph;
                    if (listParagraph.ListFormat != null
                        && listParagraph.ListFormat.ListType == WelriTec.Documents.ListType.Bulleted
                        && !listParagraph.ListFormat.IsEmptyList
                        && listParagraph.ListFormat.CurrentListLevel != null
                        && listParagraph.ListFormat.CurrentListLevel.CharacterFormat != null
                        && owner.__n6b86b273ff34fce19d6b804e() is BaseDocumentFormatter
                        && (owner.__n6b86b273ff34fce19d6b804e() as BaseDocumentFormatter).paw())
                    {
                        WelriTec.Formatting.CharacterFormat bulletFormat = new WelriTec.Formatting.CharacterFormat((WelriTec.Interface.IDocument)listParagraph.Document);
                        bulletFormat.ImportContainer(listParagraph.ListFormat.CurrentListLevel.CharacterFormat);
                        bulletFormat.ApplyBase(listParagraph.BreakCharacterFormat);
                        float textFontHeight = 0f;
                        float bulletFontHeight = 0f;
                        System.Drawing.Font bulletFont = null;
                        FontHandle bulletHandle = null;
                        if (!owl().egw())
                        {
                            bulletFont = owl().ele(bulletFormat);
                            if (font != null)
                            {
                                textFontHeight = owl().elt(font);
                            }
                            if (bulletFont != null)
                            {
                                bulletFontHeight = owl().elt(bulletFont);
                            }
                        }
                        else
                        {
                            bulletHandle = owl().ell(bulletFormat);
                            if (fontHandle != null)
                            {
                                textFontHeight = owl().ela(fontHandle);
                            }
                            if (bulletHandle != null)
                            {
                                bulletFontHeight = owl().ela(bulletHandle);
                            }
                        }

                        if ((bulletFont != null || bulletHandle != null) && textFontHeight < bulletFontHeight)
                        {
                            font = bulletFont;
                            fontHandle = bulletHandle;
                            maxItemHeight = maxItemHeight > bulletFontHeight ? maxItemHeight : bulletFontHeight;
                        }
                    }
                }

                // Falls back to the paragraph break format when no item supplied a font.
                if (owl().egw())
                {
                    if (fontHandle == null)
                    {
                        fontHandle = owl().ell(paragraph.BreakCharacterFormat);
                    }
                }
                else if (font == null)
                {
                    font = owl().ele(paragraph.BreakCharacterFormat);
                }

                FontMetrics metrics;
                if (owl().egw())
                {
                    metrics = owl().elb(fontHandle);
                }
                else
                {
                    metrics = owl().ely(font);
                }
                fontLineHeight = (float)metrics.eqp();
                if (A_1 == WelriTec.LineSpacingRule.Multiple)
                {
                    // Multiple scales the font line height by A_2/12. A 20-pt line at A_2 = 18
                    // gives 20 × 1.5 = 30.
                    height = fontLineHeight * (A_2 / 12f);
                }
                else
                {
                    height = fontLineHeight;
                }

                // The line grows past the font height only when a non-text item or bullet is
                // taller.
                if (maxItemHeight > fontLineHeight)
                {
                    if (hasTallerItem)
                    {
                        float baseHeight = maxItemHeight;
                        // The eqo() metric is added only when a text item's height was recorded
                        // alongside the tall item.
                        if (textItemHeight != 0f)
                        {
                            baseHeight += (float)metrics.eqo();
                        }
                        if (A_1 == WelriTec.LineSpacingRule.Multiple)
                        {
                            // Extra spacing applies only to the font's share. Item 40, eqo 3, font
                            // 20, A_2 = 24 gives 43 + 20 × 1 = 63.
                            height = baseHeight + fontLineHeight * ((A_2 - 12f) / 12f);
                        }
                        else
                        {
                            height = baseHeight;
                        }
                    }
                    else
                    {
                        // With only a bullet raising the height, the bullet height replaces the
                        // computed value, including any Multiple scaling.
                        height = maxItemHeight;
                    }
                }
            }

            // Stores on the item the larger of irx() and the computed height. This happens before
            // grid snapping, so the snapped values returned below are not stored.
            A_0.irq(Math.Max(A_0.irx(), height));

            // Grid snapping applies only when elm() is false, the paragraph snaps to grid and the
            // rule is not Exactly. Its returns come before the hidden-field check at the end.
            if (!owl().elm() && paragraph != null && formatter.SnapToGrid() && A_1 != WelriTec.LineSpacingRule.Exactly)
            {
                WelriTec.Section section = paragraph.adne();
                if (section != null
                    && section.PageSetup.PitchType != WelriTec.Documents.GridPitchType.NoGrid
                    && section.PageSetup.PitchType != WelriTec.Documents.GridPitchType.SnapToChars
                    && ShouldAdjustLineHeight(paragraph))
                {
                    // The pitch is rounded to two decimals so the modulo steps below work on a
                    // stable value.
                    float linePitch = (float)Math.Round((double)section.PageSetup.LinePitch, 2);
                    if (A_1 == WelriTec.LineSpacingRule.Multiple)
                    {
                        float multiple = (float)Math.Round((double)(A_2 / 12f), 2);
                        // Under Multiple, the line snaps from the larger of the font height and
                        // the tallest item.
                        fontLineHeight = fontLineHeight >= maxItemHeight ? fontLineHeight : maxItemHeight;
                        float scaledPitch = linePitch * multiple;
                        // Comparisons use a 0.3-pt tolerance. A line taller than the scaled pitch
                        // is rounded up to the next pitch multiple: a 20-pt line with an 18-pt
                        // pitch gives 20 + (18 − 2) = 36. A line exactly on a multiple keeps
                        // its height.
                        if (FloatComparer.taldaren(fontLineHeight, scaledPitch, 0.3f) > 0)
                        {
                            float remainder = fontLineHeight % linePitch;
                            return remainder == 0f ? fontLineHeight : fontLineHeight + (linePitch - remainder);
                        }
                        if (FloatComparer.taldaren(fontLineHeight, linePitch, 0.3f) > 0)
                        {
                            float remainder = fontLineHeight % linePitch;
                            return Math.Max(remainder == 0f ? fontLineHeight : fontLineHeight + (linePitch - remainder), scaledPitch);
                        }
                        // A line no taller than one pitch takes the scaled pitch, but never less
                        // than one pitch. A multiple of 0.8 on an 18-pt pitch gives 14.4, so 18 is
                        // returned.
                        if (FloatComparer.taldaren(scaledPitch, linePitch, 0.3f) >= 0)
                        {
                            return scaledPitch;
                        }
                        return linePitch;
                    }
                    // AtLeast with a non-zero value was not measured, so it returns at least one
                    // pitch. With a zero value, the measured height is kept.
                    if (A_1 == WelriTec.LineSpacingRule.AtLeast)
                    {
                        if (A_2 != 0f)
                        {
                            return Math.Max(linePitch, height);
                        }
                        return height;
                    }
                }
            }

            // A line made only of zero-height IfFields collapses to 0; any other rule reaches here
            // with the computed height.
            if (onlyHiddenFields)
            {
                return 0f;
            }
            return height;
        }
}
