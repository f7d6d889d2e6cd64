/*
 * Measures how much room is left at the right of a laid-out line, finds the first item that is not
 * blank when walking through a line's children, and trims trailing blank text from a line. ᜋ walks
 * the line's children and keeps the right edge of the last child it counts; it subtracts that edge
 * and a right-hand amount from the line's ᜥ() value. For justified lines it relies on ᜀ, which
 * steps from item to item until ᜁ reports an item that is not blank. ᜉ removes or narrows trailing
 * text children and calls ᜦ() on the line once, after any removal.
 */
using System;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

using WelriTec;
using Fields = WelriTec.Fields;
    internal partial class spr᪼ : RendererBase, IDisposable
    {
        //Get the free space left on the right of the line.
        internal double ᜋ(spr᪃ para)
        {
            ns format = (para.dpy().GetLayoutInfo() as ns);
            double x = 0;
            //the max x position
            float maxSelectPos = 0;
            // The first and last children are flagged before the single-child shortcut, so a line
            // with one child gets both calls on the same item.
            int count = para.ᜈ().Count;
            if (count > 0)
            {
                para.ᜈ().ᜀ(0).ᜄ(true);
                para.ᜈ().ᜀ(count - 1).ᜁ(true);
            }
            // With zero or one child, the line's own rectangle gives the edge. For example, ᜥ() of
            // 500, a right edge of 300 and ᜇ() of 10 leave 190.
            if (count <= 1)
            {
                x = para.ᜥ() - para.dpv().Right - format.ᝪ().ᜇ();
                return x;
            }
            // Each child that reaches the end of the loop body overwrites maxSelectPos, so the
            // last counted child sets the result unless a break ends the loop first.
            for (int i = 0; i < count; i++)
            {
                spr᪃ span = para.ᜈ().ᜀ(i);
                RectangleF innerBounds;

                // Inline text-box tables and inline pictures record their right edge here. They
                // are not in the type list below, so they skip the rest of the loop and keep that
                // value.
                if (span.dpy() is Table)
                {
                    Table table = span.dpy() as Table;
                    if (table.IsTextBox
                        && (table.TextBox as TextBox).ShapeInfo != null
                        && table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline)
                    {
                        innerBounds = span.dpv();
                        maxSelectPos = innerBounds.Right;
                    }
                }

                if (span.dpy() is Fields.DocPicture)
                {
                    if ((span.dpy() as Fields.DocPicture).TextWrappingStyle == TextWrappingStyle.Inline)
                    {
                        innerBounds = span.dpv();
                        maxSelectPos = innerBounds.Right;
                    }
                }

                // Only text ranges, text segments, OLE objects and bookmark markers go on to the
                // alignment and width checks.
                if (!(span.dpy() is Fields.TextRange || span.dpy() is TextSegment || span.dpy() is DocOleObject
                    || span.dpy() is BookmarkStart || span.dpy() is BookmarkEnd))
                {
                    continue;
                }

                if (format.ᝁ() == Spire.Layouting.HorizontalAlignment.Center
                    || format.ᝁ() == Spire.Layouting.HorizontalAlignment.Right)
                {
                    sprᾭ tabStop = span.dpy().GetLayoutInfo() as sprᾭ;
                    if (tabStop != null
                        && (span.dpq() == WelriTec.Documents.TabJustification.Right
                        || span.dpq() == WelriTec.Documents.TabJustification.Centered))
                    {
                        // lastIndex comes from the two-argument ᜀ overload. The tab position is
                        // applied only when that index is the line's last child.
                        int lastIndex = i;
                        if (i < count - 1)
                        {
                            lastIndex = ᜀ(para, i + 1);
                        }

                        float leftPos;
                        // A zero ᜄ() falls back to the tab's ᜂ() position measured from this
                        // child's X.
                        if (tabStop.ᜄ() != 0)
                        {
                            leftPos = tabStop.ᜄ();
                        }
                        else
                        {
                            innerBounds = span.dpv();
                            leftPos = tabStop.cfu.ᜂ() - innerBounds.X;
                        }

                        // For example, a child Left of 100 and a leftPos of 250 give 350. If the
                        // last child ends at 300, the loop stops with 350. If there is no break,
                        // the child's own edge below replaces this value.
                        if (lastIndex == count - 1)
                        {
                            innerBounds = span.dpv();
                            maxSelectPos = innerBounds.Left + leftPos;
                            if (maxSelectPos > para.ᜈ().ᜀ(count - 1).dpv().Right)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (format.ᝁ() == Spire.Layouting.HorizontalAlignment.Justify)
                {
                    // Walking backward from the last child with isOverflowPath false finds the
                    // last child that is not blank. Its right edge is the result, and the loop
                    // ends at the first counted child.
                    int firstSpireTextRange = ᜀ(para.ᜈ(), para.ᜈ().ᜀ(count - 1), false);
                    maxSelectPos = para.ᜈ().ᜀ(firstSpireTextRange).dpv().Right;
                    break;
                }

                innerBounds = span.dpv();
                // A negative width puts Right to the left of Left. For example, X 120 with width
                // -20 gives Right 100, so Left (120) is used.
                if (innerBounds.Width < 0)
                {
                    innerBounds = span.dpv();
                    maxSelectPos = innerBounds.Left;
                }
                else
                {
                    innerBounds = span.dpv();
                    maxSelectPos = innerBounds.Right;
                }
            }

            x = para.ᜥ() - maxSelectPos - format.ᝪ().ᜇ();
            return x;
        }

        //Get index of the first item, walking from the given one, that is not blank.
        internal int ᜀ(gu paraSet, spr᪃ para, bool isOverflowPath)
        {
            // The walk follows dpz() on the overflow path and ᜪ() otherwise, and it stops at the
            // first item that ᜁ does not call blank.
            spr᪃ localParagraph = para;
            while (localParagraph != null && ᜁ(localParagraph, isOverflowPath))
            {
                if (isOverflowPath)
                {
                    localParagraph = localParagraph.dpz();
                }
                else
                {
                    localParagraph = localParagraph.ᜪ();
                }
            }

            // If every item in the chosen direction is blank, the walk runs out and the starting
            // item's index is returned instead.
            if (localParagraph == null)
            {
                localParagraph = para;
            }

            return paraSet.IndexOf(localParagraph);
        }

        //Determine if the item shows no text of its own.
        private bool ᜁ(spr᪃ para, bool isOverflowPath)
        {
            var range = (para.dpy() as Fields.TextRange);
            var textRange = para.dpy() as TextSegment;
            // Only spaces are trimmed, so tabs or other whitespace make an item count as not
            // blank.
            char[] charsToTrim = new char[] { ' ' };

            if (textRange != null)
            {
                string curentsentenceString = textRange.GetText();
                if (curentsentenceString == null)
                {
                    return false;
                }
                // The overflow path ignores leading spaces and the other path ignores trailing
                // ones. "   " trims to "" either way and counts as blank.
                string seToTrim = isOverflowPath
                    ? curentsentenceString.TrimStart(charsToTrim)
                    : curentsentenceString.TrimEnd(charsToTrim);
                return seToTrim.Length <= 0;
            }

            // A text form field counts as blank only when no text range follows it. Otherwise it
            // goes on to the checks below.
            if (para.dpy() is Fields.TextFormField)
            {
                if (para.dpz() == null || !(para.dpz().dpy() is Fields.TextRange))
                {
                    return true;
                }
            }

            if (para.dpy() is Fields.Field)
            {
                return false;
            }

            if (range != null)
            {
                string str1 = range.Text;
                if (str1 == null)
                {
                    return false;
                }
                string sentenceString = isOverflowPath
                    ? str1.TrimStart(charsToTrim)
                    : str1.TrimEnd(charsToTrim);
                return sentenceString.Length <= 0;
            }

            // Shapes placed in front of or behind text take no room on the line, so they count as
            // blank.
            if (para.dpy() is global::ShapeObject)
            {
                global::ShapeObject shape = para.dpy() as global::ShapeObject;
                return shape.TextWrappingStyle == TextWrappingStyle.InFrontOfText
                    || shape.TextWrappingStyle == TextWrappingStyle.Behind;
            }

            // Bookmark markers and breaks count as blank. Any other item counts as not blank.
            return para.dpy() is BookmarkStart || para.dpy() is BookmarkEnd || para.dpy() is Break;
        }

        // Trim the trailing blanks at the end of a line
        private void ᜉ(spr᪃ row)
        {
            if (row == null || row.ᜈ().Count <= 0)
            {
                return;
            }

            bool blank = false;
            // Walking backward lets a removal at index i leave the indices of earlier children
            // unchanged. The walk stops at the first child that is not text.
            for (int i = row.ᜈ().Count - 1; i >= 0; i--)
            {
                spr᪃ span = row.ᜈ().ᜀ(i);
                if (!(span.dpy() is Fields.TextRange) && !(span.dpy() is TextSegment))
                {
                    break;
                }

                string sentString;
                if (span.dpy() is Fields.TextRange)
                {
                    sentString = (span.dpy() as Fields.TextRange).Text;
                }
                else
                {
                    sentString = (span.dpy() as TextSegment).GetText();
                }

                // Text that ends with the string from BookmarkStart.b keeps its child. The
                // trailing spaces are dropped and the rectangle is remeasured to the trimmed
                // width, keeping its location and height.
                if (!string.IsNullOrEmpty(sentString) && sentString.EndsWith(BookmarkStart.b("⨉", 3)))
                {
                    Fields.TextRange range;
                    if (span.dpy() is Fields.TextRange)
                    {
                        range = span.dpy() as Fields.TextRange;
                    }
                    else
                    {
                        range = (span.dpy() as TextSegment).Source as Fields.TextRange;
                    }

                    if (range == null)
                    {
                        // A TextSegment item without a text range behind it cannot be measured, so it is
                        // skipped.
                        continue;
                    }

                    sentString = sentString.TrimEnd(new char[] { ' ' });
                    SizeF actLen = ᜀ(range, sentString);
                    span.ᜁ(new RectangleF(span.dpv().Location, new SizeF(actLen.Width, span.dpv().Height)));

                    // If text is left after trimming, this is the last visible child, so nothing
                    // before it is checked.
                    if (sentString.Length > 0)
                    {
                        break;
                    }

                    // The child is removed only while it is not the only one, so a line never
                    // loses all its children.
                    if (row.ᜈ().Count > 1)
                    {
                        row.ᜈ().ᜁ(span);
                        blank = true;
                    }
                    continue;
                }

                // Non-empty text ends the trim. Empty or null text is removed unless it is the
                // last remaining child.
                if (!string.IsNullOrEmpty(sentString) || row.ᜈ().Count <= 1)
                {
                    break;
                }

                row.ᜈ().ᜁ(span);
                blank = true;
            }
            // ᜦ() runs once after the loop and only when at least one child was removed.
            if (blank)
            {
                row.ᜦ();
            }
        }
    }
