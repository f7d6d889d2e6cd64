/*
 * Layout helpers for an item whose source is a WelriTec TextRange (in one check also an spr᭑ whose
 * Source is a TextRange). They decide whether a measured size may stay where it is and, when it
 * may not, how to split the text in two. The checks read the range's owner paragraph, frame
 * settings, table cell and neighbouring sibling ranges, and several look for the ಀ marker at the
 * ends of adjacent ranges. The split path writes the layout state ejx, the overflow flag eke and
 * the remainder ejy, while the method taking a rectangle and a size clears eka on its exit paths.
 */
using System;

/// <summary>
/// The class specifies a TextRange layout information.
/// </summary>
internal partial class sprᷞ : sprℬ
{
    /// <summary>
    /// Returns true as soon as one of two early size tests passes. Otherwise the result depends on
    /// the range's context: a framed paragraph is tested against the frame rules, a paragraph in an
    /// ordinary table cell is tested against the client bounds, and anything else gives false.
    /// </summary>
    private bool ᜀ(System.Drawing.SizeF size)
    {
        if (ekg().ᜂ() && sprỸ.ᜀ(size.Width, ekc.ᜁ()) <= 0 && sprỸ.ᜀ(size.Height, ekc.ᜍ()) <= 0)
        {
            return true;
        }

        if (sprỸ.ᜀ(((sprΈ)ekd).ᜋ().ᜂ(), (double)Math.Abs(ekc.ᜆ().Right)) > 0)
        {
            return true;
        }

        // When the item is an spr᭑, its Source is unwrapped so that split pieces still reach their
        // TextRange.
        WelriTec.Fields.TextRange textRange = ᜅ() as WelriTec.Fields.TextRange;
        if (textRange == null && ᜅ() is spr᭑)
        {
            textRange = (ᜅ() as spr᭑).Source as WelriTec.Fields.TextRange;
        }
        if (textRange == null)
        {
            return false;
        }

        WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph;
        if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame)
        {
            if (paragraph.Format.FrameHeight > 0)
            {
                return sprỸ.ᜀ(size.Width, ekc.ᜆ().Width) <= 0;
            }

            if (paragraph.Format.FrameHeight >= 0)
            {
                return false;
            }

            if (sprỸ.ᜀ(size.Width, ekc.ᜆ().Width) > 0)
            {
                return false;
            }

            return sprỸ.ᜀ(size.Height, (double)(-ekc.ᜆ().Height)) <= 0;
        }

        if (paragraph == null || !paragraph.IsInCell)
        {
            return false;
        }

        // Three Owner steps lead from the paragraph to its table; text-box and SDT tables are
        // excluded like non-cell paragraphs.
        WelriTec.Table table = paragraph.Owner.Owner.Owner as WelriTec.Table;
        if (table == null || table.IsTextBox || table.IsSDTTable)
        {
            return false;
        }

        var clientContentBounds = ekc.ᜆ();
        if (sprỸ.ᜀ(size.Width, clientContentBounds.Width) > 0)
        {
            return false;
        }

        return sprỸ.ᜀ(size.Height, clientContentBounds.Height) <= 0;
    }

    internal sprἨ ᜀ(System.Drawing.RectangleF contentBounds, System.Drawing.SizeF size)
    {
        WelriTec.Fields.TextRange textRange = ᜅ() as WelriTec.Fields.TextRange;
        if (size.Width == 0f || textRange == null)
        {
            eka = null;
            return null;
        }

        if (ᜆ() && textRange.OwnerParagraph != null)
        {
            eka = null;
            return null;
        }

        if (!ᜀ(textRange))
        {
            eka = null;
            return null;
        }

        if (ᜁ())
            return null;

        // Text with any character above 255 stops here, as does a size that the marker-aware fit
        // test rejects.
        if (ᜃ(textRange.Text) || !ᜀ(size, contentBounds))
        {
            eka = null;
            return null;
        }

        WelriTec.Fields.TextRange nextTextRange = textRange.NextSibling as WelriTec.Fields.TextRange;
        string strText = nextTextRange.Text;
        System.Drawing.SizeF nextSize = eki().ᜀ(nextTextRange, nextTextRange.Text);
        if (strText.StartsWith(WelriTec.BookmarkStart.b("", 8))
            || textRange.Text.EndsWith(WelriTec.BookmarkStart.b("", 8))
            || ((e)nextTextRange).ᜀ() is sprᦕ)
        {
            eka = null;
            return null;
        }

        // Walks forward over consecutive TextRange siblings, adding each measured size and text
        // while the combined width stays below the content width. It stops at a range containing
        // the b("", 8) string or one whose ᜀ() is an sprᦕ.
        while (ᜀ(nextTextRange))
        {
            System.Drawing.SizeF tSize = size + nextSize;
            if (!(tSize.Width < contentBounds.Width))
                break;
            nextTextRange = nextTextRange.NextSibling as WelriTec.Fields.TextRange;
            if (nextTextRange.Text.Contains(WelriTec.BookmarkStart.b("", 8)) || ((e)nextTextRange).ᜀ() is sprᦕ)
                break;
            nextSize += eki().ᜀ(nextTextRange, nextTextRange.Text);
            strText += nextTextRange.Text;
        }

        eka = null;
        return null;
    }

    /// <summary>
    /// True only when the item is a TextRange whose owner paragraph sits in a table cell.
    /// </summary>
    internal bool ᜆ()
    {
        if ((ᜅ() as WelriTec.Fields.TextRange) != null)
        {
            if ((ᜅ() as WelriTec.Fields.TextRange).OwnerParagraph != null)
            {
                if ((ᜅ() as WelriTec.Fields.TextRange).OwnerParagraph.IsInCell)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True only when the next sibling exists and is itself a TextRange.
    /// </summary>
    internal bool ᜀ(WelriTec.Fields.TextRange textRange)
    {
        bool isFit = false;
        if (textRange.NextSibling != null)
        {
            if (textRange.NextSibling is WelriTec.Fields.TextRange)
            {
                isFit = true;
            }
        }
        return isFit;
    }

    /// <summary>
    /// A null measurement or a height above ekc.ᜈ().Height marks the item NotFitted, and eke
    /// records whether the height was the cause.
    /// </summary>
    internal void ᜀ(sprᨰ measureResult, System.Drawing.SizeF size)
    {
        if (measureResult == null || !(size.Height <= ekc.ᜈ().Height))
        {
            ejx = global::LayoutState.NotFitted;
            eke = size.Height > ekc.ᜈ().Height;
            return;
        }

        sprᨰ[] measureResults;
        WelriTec.Fields.TextRange textRangeItem = ᜅ() as WelriTec.Fields.TextRange;
        // The available width starts as the content width minus values read from the paragraph
        // layout info. The cks() term is subtracted only when ᜰ() is true, and a cell paragraph
        // replaces the whole result with eki().ᜃ.
        float tWIdth = ((sprΈ)ekd).ᜍ().Width;
        if (textRangeItem.OwnerParagraph != null)
        {
            bs paragraphLayoutInfo = ((e)textRangeItem.OwnerParagraph).ᜀ() as bs;
            System.Drawing.RectangleF contentRectangle = ((sprΈ)ekd).ᜍ();
            if (paragraphLayoutInfo.ᜰ())
            {
                tWIdth = contentRectangle.Width - (float)(paragraphLayoutInfo.__ne2b4ca2484e9486a5fed8934().ᜃ() + paragraphLayoutInfo.__ne2b4ca2484e9486a5fed8934().ᜂ() + paragraphLayoutInfo.cks() + paragraphLayoutInfo.ᜯ());
            }
            else
            {
                tWIdth = contentRectangle.Width - (float)(paragraphLayoutInfo.__ne2b4ca2484e9486a5fed8934().ᜃ() + paragraphLayoutInfo.__ne2b4ca2484e9486a5fed8934().ᜂ() + paragraphLayoutInfo.ᜯ());
            }

            if (textRangeItem.OwnerParagraph.IsInCell)
            {
                tWIdth = eki().ᜃ((WelriTec.DocumentObject)textRangeItem);
            }
        }

        // For an sprᦕ the same measurement fills both halves of the split.
        if (ekg() is sprᦕ)
        {
            measureResults = new sprᨰ[2];
            measureResults[0] = measureResult;
            measureResults[1] = measureResult;
        }
        else
        {
            sprṬ owner = ᜅ() as sprṬ;
            string str = "";
            // Splits on spaces. A single word wider than the available width becomes the whole
            // first part with an empty remainder. Otherwise every word but the last is joined with
            // the b("", 18) string after each: "one two three" gives "one"+s+"two"+s and the
            // remainder "three". A single word that fits leaves the first part empty and the word
            // as the remainder.
            var textSplints = textRangeItem.Text.Split(' ');
            measureResults = new sprᨰ[2];
            if (textSplints.Length == 1 && size.Width > tWIdth)
            {
                measureResults[0] = new spr᭑(owner, textSplints[0]);
                measureResults[1] = new spr᭑(owner, str.TrimStart());
            }
            else
            {
                for (int index = 0; index < textSplints.Length - 1; index++)
                {
                    str += textSplints[index] + WelriTec.BookmarkStart.b("", 18);
                }
                measureResults[0] = new spr᭑(owner, str);
                measureResults[1] = new spr᭑(owner, textSplints[textSplints.Length - 1].TrimStart());
            }
        }

        // ejx is NotFitted while the first part is re-measured and applied, and becomes Splitted
        // only after ejy holds the remainder.
        ejx = global::LayoutState.NotFitted;
        size = ((sprℒ)measureResults[0]).ᜀ(eki());
        // When ekc.ᜀ rejects the new size, its width is clamped to ekc.ᜈ().Width.
        if (!ekc.ᜀ(size))
        {
            size.Width = ekc.ᜈ().Width;
        }
        ᜀ(size, (e)measureResults[0]);
        ejy = measureResults[1];
        ejx = global::LayoutState.Splitted;
    }

    /// <summary>
    /// True when any character code exceeds 255. For example, "aé" (233) gives false, while "a中"
    /// gives true; null or empty text gives false.
    /// </summary>
    internal bool ᜃ(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            char[] charArray = text.ToCharArray();
            bool check = false;
            for (int i = 0; i < charArray.Length; i++)
            {
                if (charArray[i] > 255)
                {
                    check = true;
                }
            }
            return check;
        }
        return false;
    }
    /// <summary>
    /// Falls back to the ᜇ() result unless the previous range (when present) ends with ಀ and both
    /// this and the next range start and end with ಀ. The next range must also contain the b("", 14)
    /// string.
    /// </summary>
    internal bool ᜀ(System.Drawing.SizeF size, System.Drawing.RectangleF contentRectangle)
    {
        bool isFitted = ᜇ();
        WelriTec.Fields.TextRange textRange = ᜅ() as WelriTec.Fields.TextRange;

        if (textRange.PreviousSibling != null)
        {
            WelriTec.Fields.TextRange previousTextRange = textRange.PreviousSibling as WelriTec.Fields.TextRange;
            if (previousTextRange == null || !previousTextRange.Text.EndsWith("ಀ"))
            {
                return isFitted;
            }
        }

        if (!textRange.Text.StartsWith("ಀ") || !textRange.Text.EndsWith("ಀ"))
        {
            return isFitted;
        }

        WelriTec.Fields.TextRange nextTextRange = textRange.NextSibling as WelriTec.Fields.TextRange;
        if (!nextTextRange.Text.StartsWith("ಀ") || !nextTextRange.Text.EndsWith("ಀ"))
        {
            return isFitted;
        }

        if (nextTextRange.Text.IndexOf(WelriTec.BookmarkStart.b("", 14)) == -1)
        {
            return isFitted;
        }

        // A zero font size on the next range is overwritten with this range's size before
        // measuring, so the change persists on that range.
        if (nextTextRange.CharacterFormat.FontSize == 0f)
        {
            nextTextRange.CharacterFormat.FontSize = textRange.CharacterFormat.FontSize;
        }

        // Measures the next range's text up to and including the first b("", 14) occurrence.
        System.Drawing.SizeF textHeightSize = eki().ᜁ(nextTextRange.Text.Substring(0, nextTextRange.Text.IndexOf(WelriTec.BookmarkStart.b("", 14)) + 1), eki().ᜃ(nextTextRange), (System.Drawing.StringFormat)null);
        // A size already wider than the content gives false. Otherwise the answer is whether the
        // width plus the measured prefix overflows: 80 plus 30 against a content width of 100
        // gives true.
        if (size.Width > contentRectangle.Width)
        {
            return false;
        }

        System.Drawing.SizeF tSize = size + textHeightSize;
        return tSize.Width > contentRectangle.Width;
    }

    /// <summary>
    /// Returns false when this text ends, or the next text starts, with the b("", 6) string. Then a
    /// missing or non-TextRange previous sibling, or a missing ಀ on the previous end or on either
    /// end of this text, gives true. Only then do the next range's ends decide.
    /// </summary>
    internal bool ᜇ()
    {
        WelriTec.Fields.TextRange textRange = ᜅ() as WelriTec.Fields.TextRange;
        if (textRange.Text.EndsWith(WelriTec.BookmarkStart.b("", 6)))
        {
            return false;
        }

        if (textRange.Text.EndsWith(WelriTec.BookmarkStart.b("", 6)))
        {
            return false;
        }

        if (textRange.Text.EndsWith(WelriTec.BookmarkStart.b("", 6)))
        {
            return false;
        }

        WelriTec.Fields.TextRange nextTextRange = textRange.NextSibling as WelriTec.Fields.TextRange;
        if (nextTextRange.Text.StartsWith(WelriTec.BookmarkStart.b("", 6)))
        {
            return false;
        }

        if (nextTextRange.Text.StartsWith(WelriTec.BookmarkStart.b("", 6)))
        {
            return false;
        }

        if (nextTextRange.Text.StartsWith(WelriTec.BookmarkStart.b("", 6)))
        {
            return false;
        }

        if (textRange.PreviousSibling == null)
        {
            return true;
        }

        if (!(textRange.PreviousSibling is WelriTec.Fields.TextRange))
        {
            return true;
        }

        if (!(textRange.PreviousSibling as WelriTec.Fields.TextRange).Text.EndsWith("ಀ"))
        {
            return true;
        }

        if (!textRange.Text.StartsWith("ಀ"))
        {
            return true;
        }

        if (!textRange.Text.EndsWith("ಀ"))
        {
            return true;
        }

        if (!nextTextRange.Text.StartsWith("ಀ"))
        {
            return false;
        }

        return nextTextRange.Text.EndsWith("ಀ");
    }
}
