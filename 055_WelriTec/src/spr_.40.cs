internal partial class sprᷞ : sprℬ
{
    /// <summary>
    /// Lays out one inline item inside the rectangle A_0 and returns the layout record held in eka,
    /// or null. It measures the item and runs a chain of tests that can only set keepWhole to true.
    /// Depending on that flag, it either places the item and sets ejx to Fitted, Breaked or
    /// NotFitted, or tries a placement around a wrapping object. Several helper calls can end the
    /// method early with a non-null result. After placement it sets flags on eka for a following
    /// line break or an overflowing inline picture.
    /// </summary>
    public override sprἨ ᜀ(System.Drawing.RectangleF A_0)
    {
        base.ᜃ(A_0);
        // The width is saved before A_0 is passed by ref at the calls below, because the placement
        // at the end of the else branch must use the original width rather than the adjusted one.
        float width = A_0.Width;
        sprℒ item = ᜅ();
        System.Drawing.SizeF size = item.ᜀ(eki());
        // A column break is measured as zero width and the full available height, so it takes the
        // rest of the column; for example, A_0.Height 500 gives size (0, 500). The section found
        // for the break, when there is one, gets IsColumnsBreak set.
        if (item is WelriTec.Break && ((object)item as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        {
            size = new System.Drawing.SizeF(0f, A_0.Height);
            WelriTec.Section section = ᜁ((WelriTec.DocumentObject)((object)item as WelriTec.Break));
            if (section != null)
            {
                section.IsColumnsBreak = true;
            }
        }
        // A_0 is passed by ref, so every later test and measurement sees the rectangle as this
        // call left it.
        ᜁ(item, size, ref A_0);
        if (ᜅ() is WelriTec.Fields.TextRange)
        {
            // For text ranges an early result is tried first. When it is non-null it stays in eka
            // and is returned, skipping all of the fitting logic below.
            eka = ᜀ(A_0, size);
            if (eka != null)
            {
                return eka;
            }
        }
        // textRange is either the text range itself or the text range behind an spr᭑ Source, and
        // null for any other item; the frame and first-run width steps depend on it.
        WelriTec.Fields.TextRange textRange;
        if (ᜅ() is WelriTec.Fields.TextRange)
        {
            textRange = (object)ᜅ() as WelriTec.Fields.TextRange;
        }
        else if (ᜅ() is spr᭑ && ((object)ᜅ() as spr᭑).Source is WelriTec.Fields.TextRange)
        {
            textRange = (object)((object)ᜅ() as spr᭑).Source as WelriTec.Fields.TextRange;
        }
        else
        {
            textRange = null;
        }
        // The frame adjustment and the ref adjustment of A_0 and size run only when the owner
        // casts to sprᦕ.
        sprᦕ owner = (object)((e)item).ᜀ() as sprᦕ;
        if (owner != null)
        {
            if (textRange != null)
            {
                WelriTec.Documents.Paragraph paragraph;
                if (textRange.OwnerParagraph != null)
                {
                    paragraph = textRange.OwnerParagraph;
                }
                else if (textRange.OwnerEmptyParagraph != null)
                {
                    paragraph = textRange.OwnerEmptyParagraph;
                }
                else
                {
                    paragraph = null;
                }
                // The paragraph is taken from OwnerParagraph, then from OwnerEmptyParagraph. The
                // frame call runs only for frame paragraphs whose bs.ᜱ() value is not
                // float.MinValue, which this code treats as having no value.
                if (paragraph != null && paragraph.Format.IsFrame && ((object)((WelriTec.DocumentObject)paragraph).ᜀ as bs).ᜱ() != float.MinValue)
                {
                    owner.ᜀ(paragraph, ((object)((WelriTec.DocumentObject)paragraph).ᜀ as bs).ᜱ(), owner);
                }
            }
            ᜀ(ref A_0, ref size);
            if (((object)ekd as sprΈ).ᜌ() || ((object)ekd as sprΈ).ᜁ())
            {
                ((object)item as WelriTec.Fields.TextRange).Text = WelriTec.BookmarkStart.b("", 5);
            }
        }
        if (ekg().ᜂ() && ekc.ᜍ() != 0d)
        {
            ekc.ᜁ();
        }
        // right is where the item's right edge would fall at the current X; for example, X 100 and
        // width 40 give 140. It is compared with owner.bqp.ᜂ() in the tests below.
        float right = A_0.X + size.Width;
        float fontSize = 0f;
        if (item is WelriTec.Fields.TextRange)
        {
            if (size.Height > ekc.ᜈ().Height)
            {
                fontSize = ((object)item as WelriTec.Fields.TextRange).CharacterFormat.FontSize;
            }
        }
        else if (item is WelriTec.Fields.Symbol)
        {
            if (size.Height > ekc.ᜈ().Height)
            {
                fontSize = ((object)item as WelriTec.Fields.Symbol).CharacterFormat.FontSize;
            }
        }
        // lineSize is a copy, so the width added for a paragraph's first run affects only the fit
        // test and not the size used for placement.
        System.Drawing.SizeF lineSize = size;
        if (textRange != null)
        {
            string text = (ᜅ() is WelriTec.Fields.TextRange) ? ((object)ᜅ() as WelriTec.Fields.TextRange).Text : ((object)ᜅ() as spr᭑).GetText();
            WelriTec.Documents.Paragraph ownerParagraph = textRange.OwnerParagraph;
            // The extra width is added only when the run starts at position 0, is non-empty, and
            // holds the whole range text rather than a split part, and when an owner paragraph
            // exists.
            if (textRange.StartPos == 0 && !string.IsNullOrEmpty(text) && text == textRange.Text && ownerParagraph != null)
            {
                WelriTec.Documents.Paragraph.mi format = (object)((e)ownerParagraph).ᜀ() as WelriTec.Documents.Paragraph.mi;
                lineSize.Width += format.ᜥ();
            }
        }
        // If ᜅ(lineSize) returns false, keepWhole is true at once. Otherwise it becomes true when
        // the right edge is within the owner limit and the height fits, or when a tall item's font
        // size is below the line height. The last case applies to symbols only.
        bool fits = ᜅ(lineSize);
        bool keepWhole;
        if (!fits)
        {
            keepWhole = true;
        }
        else if (owner != null && right <= owner.bqp.ᜂ() && size.Height <= ekc.ᜈ().Height)
        {
            keepWhole = true;
        }
        else if (owner != null && right <= owner.bqp.ᜂ() && size.Height > ekc.ᜈ().Height && fontSize != 0f && fontSize < ekc.ᜈ().Height)
        {
            keepWhole = true;
        }
        else if (size.Width < ekc.ᜈ().Width && size.Height > ekc.ᜈ().Height && fontSize != 0f && fontSize < ekc.ᜈ().Height)
        {
            keepWhole = true;
        }
        else
        {
            keepWhole = item is WelriTec.Fields.Symbol && size.Width < ekc.ᜈ().Width && size.Height > ekc.ᜈ().Height && fontSize != 0f && fontSize < ekc.ᜈ().Height;
        }
        // Each test from here on runs only while keepWhole is still false, and each can only set
        // it to true.
        System.Drawing.RectangleF area = ekc.ᜆ();
        // When ekc.ᜆ() has no width left, the item is kept whole if it is a page or page-count
        // field or sits right before one. It is also kept whole if it is a text range placed
        // between a field mark whose type value is 0 and a FieldEnd mark.
        if (area.Width <= 0f && !keepWhole)
        {
            WelriTec.Fields.TextRange currentRange = (object)item as WelriTec.Fields.TextRange;
            WelriTec.Fields.Field currentField = (object)item as WelriTec.Fields.Field;
            WelriTec.Fields.Field nextField = (currentRange != null) ? ((object)currentRange.NextSibling as WelriTec.Fields.Field) : null;
            if (nextField != null && nextField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                && (nextField.Type == WelriTec.FieldType.FieldPage || nextField.Type == WelriTec.FieldType.FieldNumPages))
            {
                keepWhole = true;
            }
            else if (currentField != null && currentField.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Field
                && (currentField.Type == WelriTec.FieldType.FieldPage || currentField.Type == WelriTec.FieldType.FieldNumPages))
            {
                keepWhole = true;
            }
            else if (currentRange != null)
            {
                WelriTec.Fields.FieldMark nextMark = (object)currentRange.NextSibling as WelriTec.Fields.FieldMark;
                if (nextMark != null && nextMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd)
                {
                    WelriTec.Fields.FieldMark previousMark = (object)currentRange.PreviousSibling as WelriTec.Fields.FieldMark;
                    if (previousMark != null && (int)previousMark.Type == 0)
                    {
                        keepWhole = true;
                    }
                }
            }
        }
        if (!keepWhole && item is WelriTec.Fields.TextRange)
        {
            WelriTec.Documents.Paragraph emptyOwner = ((object)item as WelriTec.Fields.TextRange).OwnerEmptyParagraph;
            // A run in an empty cell paragraph is kept whole when A_0 has positive height and the
            // paragraph is the only item in its cell body (Count of 1 or less).
            if (emptyOwner != null && emptyOwner.IsInCell && A_0.Height > 0f && emptyOwner.OwnerTextBody != null && emptyOwner.OwnerTextBody.Items.Count <= 1)
            {
                keepWhole = true;
            }
        }
        // When A_0 is under 1 unit high, text in a cell paragraph is kept whole if the table three
        // owners up is a frame; this step casts the paragraph's third owner to Table.
        if (!keepWhole && A_0.Height < 1f)
        {
            WelriTec.Documents.Paragraph cellParagraph = null;
            if (item is WelriTec.Fields.TextRange || (item is spr᭑ && ((object)item as spr᭑).Source is WelriTec.Fields.TextRange))
            {
                WelriTec.Fields.TextRange range = (item is WelriTec.Fields.TextRange) ? ((object)item as WelriTec.Fields.TextRange) : ((object)((object)item as spr᭑).Source as WelriTec.Fields.TextRange);
                if (range.OwnerParagraph != null)
                {
                    cellParagraph = range.OwnerParagraph;
                }
                else if (range.OwnerEmptyParagraph != null)
                {
                    cellParagraph = range.OwnerEmptyParagraph;
                }
            }
            if (cellParagraph != null && cellParagraph.IsInCell && ((object)cellParagraph.Owner.Owner.Owner as WelriTec.Table).IsFrame)
            {
                keepWhole = true;
            }
        }
        if (!keepWhole && item is WelriTec.Fields.TextRange)
        {
            string text = ((object)item as WelriTec.Fields.TextRange).Text;
            // Single-character text is kept whole when eki().ᜆ accepts the character and ᜇ rejects
            // it. Longer text ending in such a character is kept whole when the text without it
            // fits A_0 and the paragraph allows OverflowPunc.
            if (text.Length == 1 && eki().ᜆ(text[0]) && !eki().ᜇ(text[0]))
            {
                keepWhole = true;
            }
            else if (text.Length > 1 && eki().ᜆ(text[text.Length - 1]) && !eki().ᜇ(text[text.Length - 1]))
            {
                System.Drawing.SizeF trimmedSize = eki().ᜀ((object)item as WelriTec.Fields.TextRange, text.Substring(0, text.Length - 1));
                WelriTec.Documents.Paragraph ownerParagraph = ((object)item as WelriTec.Fields.TextRange).OwnerParagraph;
                if (trimmedSize.Width <= A_0.Width && trimmedSize.Height <= A_0.Height && ownerParagraph != null && ownerParagraph.Format.OverflowPunc)
                {
                    keepWhole = true;
                }
            }
        }
        if (!keepWhole && (item is WelriTec.Fields.TextRange || item is spr᭑))
        {
            string end = (item is WelriTec.Fields.TextRange) ? ((object)item as WelriTec.Fields.TextRange).Text : ((object)item as spr᭑).GetText();
            WelriTec.Fields.TextRange range = (item is WelriTec.Fields.TextRange) ? ((object)item as WelriTec.Fields.TextRange) : ((object)((object)item as spr᭑).Source as WelriTec.Fields.TextRange);
            if (!string.IsNullOrEmpty(end) && !end.Contains(WelriTec.BookmarkStart.b("", 5)) && range != null)
            {
                // Trailing spaces are trimmed before measuring. If the trimmed text fits A_0 in
                // both width and height, the item is kept whole. An all-space text (trimmed length
                // 0) counts as fitting when A_0 has height and the measured height fits.
                end = end.TrimEnd(new char[1]
                {
                    ' '
                });
                System.Drawing.SizeF textSize = eki().ᜀ(range, end);
                bool fitsArea;
                if (end.Length > 0 && A_0.Width > 0f && A_0.Height > 0f && textSize.Width <= A_0.Width && textSize.Height <= A_0.Height)
                {
                    fitsArea = true;
                }
                else
                {
                    fitsArea = end.Length <= 0 && A_0.Height > 0f && textSize.Height <= A_0.Height;
                }
                if (fitsArea && !end.Contains(WelriTec.BookmarkStart.b("", 5)) && !end.Contains(WelriTec.BookmarkStart.b("", 5)))
                {
                    keepWhole = true;
                }
            }
        }
        if (keepWhole)
        {
            // This first tries placement with the remaining area width. Otherwise the item is
            // recorded through ᜀ(size, item), and any wrapping object is looked up from eka's
            // bounds and source.
            sprἨ result = ᜀ(ᜅ(), size, A_0, ekc.ᜆ().Width);
            if (result != null)
            {
                return result;
            }
            ᜀ(size, (e)item);
            bw wrapItem = eki().ᜡ().ᜀ(eka.ᜏ(), eka.ᜐ());
            // When the placed text overlaps a wrapping object that is not Inline, Behind or
            // InFrontOfText, it is placed only if the height fits or one of the exceptions holds.
            // The line bounds are then cut at the object's bottom; for example, a line bottom of
            // 120, an object bottom of 100 and a height of 30 give 10.
            if ((eka.ᜐ() is WelriTec.Fields.TextRange || eka.ᜐ() is spr᭑)
                && !wrapItem.ᜇ().IsEmpty
                && wrapItem.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Inline
                && wrapItem.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Behind
                && wrapItem.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
            {
                sprᨰ key = (object)ᜅ() as sprᨰ;
                if (key != null && (size.Height <= ekc.ᜈ().Height || ᜂ() || (fontSize != 0f && fontSize < ekc.ᜈ().Height)))
                {
                    ᜀ(key, ekc.ᜆ().Width);
                    System.Drawing.RectangleF lineBounds = eka.ᜏ();
                    if (lineBounds.Bottom > wrapItem.ᜇ().Bottom)
                    {
                        float height = lineBounds.Height - (lineBounds.Bottom - wrapItem.ᜇ().Bottom);
                        eka.ᜀ(new System.Drawing.RectangleF(lineBounds.Location, new System.Drawing.SizeF(lineBounds.Width, height)));
                    }
                }
                else
                {
                    // eke records whether the failure came from height, as opposed to the other
                    // exceptions failing.
                    ejx = global::LayoutState.NotFitted;
                    this.eke = size.Height > ekc.ᜈ().Height;
                }
            }
            else
            {
                // Without a wrapping conflict the item is Fitted, unless the container's ckq() is
                // true and ekg().ᜉ() is false, in which case the item is Breaked.
                bs container = (object)ekg() as bs;
                bool isFloating = (container != null) ? container.ckq() : false;
                if (!isFloating || ekg().ᜉ())
                {
                    ejx = global::LayoutState.Fitted;
                }
                else
                {
                    ejx = global::LayoutState.Breaked;
                }
            }
        }
        else
        {
            WelriTec.Interface.IDocumentObject previous = null;
            if (ᜅ() is WelriTec.Fields.TextRange && ((object)ᜅ() as WelriTec.Fields.TextRange).PreviousSibling != null)
            {
                previous = ((object)ᜅ() as WelriTec.Fields.TextRange).PreviousSibling;
            }
            string previousText = (previous is WelriTec.Fields.TextRange) ? ((object)previous as WelriTec.Fields.TextRange).Text : string.Empty;
            string currentText = (ᜅ() is WelriTec.Fields.TextRange) ? ((object)ᜅ() as WelriTec.Fields.TextRange).Text : string.Empty;
            // A placement around a wrapping object is tried only when the current text does not
            // start with punctuation and the previous sibling's text does not end with it; neither
            // may start or end with the fixed string.
            if (!string.IsNullOrEmpty(currentText) && !currentText.StartsWith(WelriTec.BookmarkStart.b("", 5)) && currentText.Length > 0 && !char.IsPunctuation(currentText, 0)
                && !string.IsNullOrEmpty(previousText) && !previousText.EndsWith(WelriTec.BookmarkStart.b("", 5)) && previousText.Length > 0 && !char.IsPunctuation(previousText, previousText.Length - 1))
            {
                float offset = 0f;
                System.Drawing.RectangleF itemBounds = new System.Drawing.RectangleF(A_0.Location, size);
                bw wrapItem = eki().ᜡ().ᜀ(itemBounds, (e)ᜅ());
                if (ᜅ() is WelriTec.Fields.TextRange
                    && !wrapItem.ᜇ().IsEmpty
                    && wrapItem.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Inline
                    && wrapItem.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.Behind
                    && wrapItem.ᜋ().ᜁ() != WelriTec.Documents.TextWrappingStyle.InFrontOfText)
                {
                    // The offset is the gap from X to the object's left edge when the item starts
                    // left of it. Otherwise it is the space right of the object; for example, an
                    // area right of 500 and an object right of 400 give 100.
                    if (A_0.X < wrapItem.ᜇ().X)
                    {
                        offset = wrapItem.ᜇ().X - A_0.X;
                    }
                    else
                    {
                        offset = ekc.ᜆ().Right - wrapItem.ᜇ().Right;
                    }
                    sprἨ wrapped = ᜀ(ᜅ(), size, A_0, offset);
                    if (wrapped != null)
                    {
                        return wrapped;
                    }
                }
            }
            sprᨰ line = (object)ᜅ() as sprᨰ;
            // inTable lets a tall text item be placed whenever the line has positive height.
            bool inTable = (ᜅ() is WelriTec.Fields.TextRange || ᜅ() is spr᭑) && ((e)ᜅ()).ᜀ().ᜂ();
            if (line != null && (size.Height <= ekc.ᜈ().Height || ᜂ() || (fontSize != 0f && fontSize < ekc.ᜈ().Height) || (inTable && ekc.ᜈ().Height > 0f)))
            {
                // Placement uses the width saved before A_0 was adjusted.
                ᜀ(line, width);
            }
            else
            {
                ejx = global::LayoutState.NotFitted;
                this.eke = size.Height > ekc.ᜈ().Height;
            }
        }
        // ᜈ() runs before eka is checked, and a null eka is returned unchanged.
        ᜈ();
        if (eka == null)
        {
            return eka;
        }
        // eka is flagged when the text, directly or through an spr᭑ Source, is followed by a line
        // break sibling.
        if ((item is WelriTec.Fields.TextRange
                && ((object)item as WelriTec.Fields.TextRange).NextSibling is WelriTec.Break
                && ((object)((object)item as WelriTec.Fields.TextRange).NextSibling as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak)
            || (item is spr᭑
                && ((object)item as spr᭑).Source is WelriTec.Fields.TextRange
                && ((object)((object)item as spr᭑).Source as WelriTec.Fields.TextRange).NextSibling is WelriTec.Break
                && ((object)((object)((object)item as spr᭑).Source as WelriTec.Fields.TextRange).NextSibling as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.LineBreak))
        {
            eka.ᜂ(true);
        }
        // An inline picture whose right edge passes the page width is flagged when eki().ᜊ()
        // holds.
        if (eki().ᜊ() && eka.ᜐ() is WelriTec.Fields.DocPicture
            && ((object)eka.ᜐ() as WelriTec.Fields.DocPicture).TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline
            && eka.ᜏ().Right > eki().ᜡ().ᜋ().PageSize.Width)
        {
            eka.ᜆ(true);
        }
        // A column break ends with a zero-size rectangle at its location, so it takes no space in
        // the final layout even though it was measured at full height.
        if (item is WelriTec.Break && ((object)item as WelriTec.Break).BreakType == WelriTec.Documents.BreakType.ColumnBreak)
        {
            eka.ᜀ(new System.Drawing.RectangleF(eka.ᜏ().Location, default(System.Drawing.SizeF)));
        }
        return eka;
    }
}
