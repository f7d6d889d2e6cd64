/*
 * Moves or shrinks a layout rectangle so a measured item avoids the floating rectangles listed in
 * BodyLayoutPass.oyd, using the wrapping styles at the same indexes in BodyLayoutPass.oye.
 * TrimRectangleAroundFloats first finds the item's paragraph and returns early in several cases.
 * Otherwise it checks each float in turn against the same rectangle, so one float's change affects
 * the next float's test. Each change is passed to oxx. ExpandWidthForTableCell widens the
 * rectangle for text in table cells, and ResolveFrameFlag passes owx to oxc when a flag state is
 * set.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Drawing;

internal class BookmarkTextFitter : LayoutBase2
{
    /// <summary>
    /// The result comes back through the ref rectangle; size is only read, for the item's height
    /// and width.
    /// </summary>
    internal void TrimRectangleAroundFloats(IMeasurable measurable, SizeF size, ref RectangleF rect)
    {
        Paragraph paragraph = null;
        // Text can arrive directly or wrapped in a FieldWrapper whose mlt() yields a TextRange;
        // OwnerEmptyParagraph is the fallback when OwnerParagraph is null.
        if (measurable is TextRange || (measurable is FieldWrapper && (measurable as FieldWrapper).mlt() is TextRange))
        {
            TextRange textRange;
            if (measurable is TextRange)
            {
                textRange = measurable as TextRange;
            }
            else
            {
                textRange = (measurable as FieldWrapper).mlt() as TextRange;
            }
            if (textRange != null)
            {
                if (textRange.OwnerParagraph != null)
                {
                    paragraph = textRange.OwnerParagraph;
                }
                else
                {
                    paragraph = textRange.OwnerEmptyParagraph;
                }
            }
        }
        else if (measurable is ParagraphBase)
        {
            paragraph = (measurable as ParagraphBase).OwnerParagraph;
        }

        // Work continues only when no paragraph was found or when its FrameVerticalPos is 2.
        if (paragraph != null && paragraph.Format != null && paragraph.Format.FrameVerticalPos != 2)
        {
            return;
        }

        // Without a paragraph, text in an empty paragraph is skipped when its section's identity
        // check returns true.
        if (paragraph == null && measurable is TextRange && (measurable as TextRange).OwnerEmptyParagraph != null)
        {
            Section section = (measurable as TextRange).OwnerEmptyParagraph.adoe();
            if (((IHasIdentity)section).Identity().__n5f9c4ab08cac7457e9111a30())
            {
                return;
            }
        }

        // Nothing is trimmed when no floats are recorded or when gns() returns true.
        if (BodyLayoutPass.oyd.Count <= 0 || (oxc as LayoutContext2).gns())
        {
            return;
        }

        if (paragraph != null && paragraph.Format.IsFrame)
        {
            return;
        }

        RectangleF contentBounds = (oxc as LayoutContext2).gno();
        // The index i reads both oyd and oye, so the two lists are treated as parallel.
        for (int i = 0; i < BodyLayoutPass.oyd.Count; i++)
        {
            RectangleF floating = BodyLayoutPass.oyd[i];
            // Floats more than 16 to either side of the content bounds are ignored; with
            // contentBounds.X = 100 and floating.Right = 80, 100 > 96 skips it.
            if (contentBounds.X > floating.Right + 16f || contentBounds.Right < floating.X - 16f)
            {
                continue;
            }

            // Overlap means the item's top or bottom edge lies in [floating.Y, floating.Bottom);
            // with a float from 50 to 150, rect.Y = 40 and height 20 give a bottom of 60, which
            // overlaps.
            bool overlaps = (rect.Y >= floating.Y && rect.Y < floating.Bottom)
                || (rect.Y + size.Height >= floating.Y && rect.Y + size.Height < floating.Bottom);
            TextWrappingStyle wrapping = BodyLayoutPass.oye[i];

            if (overlaps
                && wrapping != TextWrappingStyle.Inline
                && wrapping != TextWrappingStyle.TopAndBottom
                && wrapping != TextWrappingStyle.InFrontOfText
                && wrapping != TextWrappingStyle.Behind)
            {
                // Walks up the Owner chain to the nearest Paragraph, whose alignment picks the
                // branch below.
                DocumentObject owner = measurable as DocumentObject;
                while (owner != null && !(owner is Paragraph))
                {
                    owner = owner.Owner;
                }

                // The indent comes only from a ParagraphBase's layout info. A negative value
                // becomes its magnitude and any other becomes 0, so -12 gives 12 and 8 gives 0.
                float indent = 0f;
                if (measurable is ParagraphBase)
                {
                    if ((measurable as ParagraphBase).OwnerParagraph != null)
                    {
                        indent = (float)(((IHasIdentity)(measurable as ParagraphBase).OwnerParagraph).Identity() as ParagraphLayoutInfo).__nc6f3ac57944a531490cd3990().ipv();
                    }
                    else if (measurable is TextRange)
                    {
                        Paragraph formatOwner = (measurable as TextRange).CharacterFormat.BaseFormat.OwnerBase as Paragraph;
                        if (formatOwner != null)
                        {
                            indent = (float)(((IHasIdentity)formatOwner).Identity() as ParagraphLayoutInfo).__nc6f3ac57944a531490cd3990().ipv();
                        }
                    }
                    indent = indent < 0f ? Math.Abs(indent) : 0f;
                }

                // A paragraph that is not left-aligned and whose item crosses the float's left
                // edge is moved below the float, not split around it.
                if (owner is Paragraph
                    && (owner as Paragraph).Format.HorizontalAlignment != HorizontalAlignment.Left
                    && rect.X < floating.X
                    && rect.X + size.Width > floating.X)
                {
                    // With rect.Y = 100, height 300 and floating.Bottom = 160, the height becomes
                    // 240 and Y becomes 160, so the bottom stays at 400.
                    rect.Height -= floating.Bottom - rect.Y;
                    rect.Y = floating.Bottom;
                    oxx(rect);
                }
                else if (rect.X >= floating.X && rect.X < floating.Right)
                {
                    // The item starts inside the float's span, so the covered part is cut off.
                    // With X = 50, width 400 and floating.Right = 150, the width becomes 300 minus
                    // the indent.
                    rect.Width = rect.Width - (floating.Right - rect.X) - indent;
                    if (rect.Width < 16f)
                    {
                        // If under 16 remains, the space from the float's right edge to
                        // tmv().Right is tried instead.
                        rect.Width = oxb.tmv().Right - floating.Right - indent;
                        if (rect.Width < 16f)
                        {
                            // The height is reduced by the distance moved before Y is set to the
                            // bottom of the float.
                            rect.Height -= floating.Bottom - rect.Y;
                            rect.Y = floating.Bottom;
                            // Below the float the width is reset to oxb.tmu().Width.
                            rect.Width = oxb.tmu().Width;
                            oxx(rect);
                        }
                        else
                        {
                            rect.X = floating.Right;
                            oxx(rect);
                        }
                    }
                    else
                    {
                        rect.X = floating.Right;
                        oxx(rect);
                    }
                }
                else if (floating.X > rect.X && rect.Right > floating.X)
                {
                    // The float starts inside the item, so only the part left of floating.X is
                    // kept and X is unchanged.
                    rect.Width = floating.X - rect.X - indent;
                    if (rect.Width < 16f)
                    {
                        rect.Width = oxb.tmv().Right - floating.Right - indent;
                        // When neither side leaves 16 points, the line moves below the float. If
                        // the right side fits, the line moves to the right of the float.
                        if (rect.Width < 16f)
                        {
                            rect.Height -= floating.Bottom - rect.Y;
                            rect.Y = floating.Bottom;
                            oxx(rect);
                        }
                        else
                        {
                            rect.X = floating.Right;
                            oxx(rect);
                        }
                    }
                    else
                    {
                        oxx(rect);
                    }
                }
                else if (rect.X > floating.X && rect.X > floating.Right)
                {
                    // An item wholly right of the float is stretched to tmv().Right, minus the
                    // indent.
                    rect.Width = oxb.tmv().Right - rect.X - indent;
                    oxx(rect);
                }
                else if (rect.X > floating.X && rect.X < floating.Right)
                {
                    rect.Width -= floating.Right - rect.X;
                    rect.X = floating.Right;
                    oxx(rect);
                }
            }
            else if (overlaps && wrapping == TextWrappingStyle.TopAndBottom)
            {
                // TopAndBottom always pushes the item below the float, whatever its horizontal
                // position.
                rect.Height -= floating.Bottom - rect.Y;
                rect.Y = floating.Bottom;
                oxx(rect);
            }
        }
    }

    protected override void ResolveFrameFlag()
    {
        FlagState flagState = oxj() as FlagState;
        // The flag is set only when oxj() returns a FlagState whose Position() is above -1.
        bool flag = flagState != null && flagState.Position() > -1;
        if (flag && this.owx != null)
        {
            oxc.__n5feceb66ffc86f38d952786c(this.owx);
        }
    }

    /// <summary>
    /// Widens the rectangle only when the measured width exceeds it and the text's paragraph sits
    /// directly in a TableCell.
    /// </summary>
    private void ExpandWidthForTableCell(IMeasurable measurable, SizeF size, ref RectangleF rect)
    {
        if (!(size.Width > rect.Width))
        {
            return;
        }
        TextRange textRange = measurable as TextRange;
        if (textRange == null || textRange.OwnerParagraph == null)
        {
            return;
        }
        Paragraph ownerParagraph = textRange.OwnerParagraph;
        if (!ownerParagraph.IsInCell || !(ownerParagraph.Owner is TableCell))
        {
            return;
        }
        // The Table is three owners up from the paragraph. Its right padding is added to the
        // width, so width 100 with padding 5 becomes 105.
        float num = (ownerParagraph.Owner.Owner.Owner as Table).TableFormat.Paddings.Right;
        rect = new RectangleF(rect.X, rect.Y, rect.Width + num, rect.Height);
        oxx(rect);
    }
}
