internal partial class FloatingPictureLayout : TableLayoutBase
{
    /// <summary>
    /// Returns true only when the owning text range sits in a table cell whose table is, or is
    /// nested in, a text box, and the width fits within the rectangle from PageGeometry.xne(); a
    /// FloatComparer.aayf result of zero or less counts as fitting.
    /// </summary>
    private bool FitsWithinWidth(System.Drawing.SizeF size)
    {
        WelriTec.Fields.TextRange textRange = null;
        // The text range is taken either from the owner directly or, for a TextPiece owner, from
        // its wvi() result; the same lookup recurs in the methods below.
        if (Owner is WelriTec.Fields.TextRange)
        {
            textRange = Owner as WelriTec.Fields.TextRange;
        }
        else if (Owner is TextPiece && (Owner as TextPiece).wvi() is WelriTec.Fields.TextRange)
        {
            textRange = (Owner as TextPiece).wvi() as WelriTec.Fields.TextRange;
        }

        // A range without an owning paragraph falls back to its OwnerEmptyParagraph.
        WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph != null
            ? textRange.OwnerParagraph
            : textRange.OwnerEmptyParagraph;
        if (paragraph == null || !(paragraph.Owner is WelriTec.TableCell))
        {
            return false;
        }

        WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
        bool inTextBox = cell.OwnerRow != null
            && cell.OwnerRow.OwnerTable != null
            && cell.OwnerRow.OwnerTable.TextBoxFormat != null;
        // A table with its own TextBoxFormat passes directly; otherwise IsNestedInTextBox decides.
        if (!inTextBox && !IsNestedInTextBox(cell.OwnerRow.OwnerTable))
        {
            return false;
        }

        System.Drawing.RectangleF bounds = PageGeometry.xne();
        return FloatComparer.aayf((double)size.Width, (double)bounds.Width) <= 0;
    }

    /// <summary>
    /// Tries three checks in order and stops at the first success: the text-box width test, the
    /// cell test on the given size, and the cell test on a size remeasured without trailing
    /// whitespace.
    /// </summary>
    private bool FitsRemainingSpace(System.Drawing.SizeF size)
    {
        if (FitsWithinWidth(size))
        {
            return true;
        }

        bool fits = CanFitInCell(size);
        if (fits)
        {
            return fits;
        }

        WelriTec.Fields.TextRange textRange = null;
        string text = null;
        if (Owner is WelriTec.Fields.TextRange)
        {
            textRange = Owner as WelriTec.Fields.TextRange;
            text = textRange.Text;
        }
        else if (Owner is TextPiece && (Owner as TextPiece).wvi() is WelriTec.Fields.TextRange)
        {
            textRange = (Owner as TextPiece).wvi() as WelriTec.Fields.TextRange;
            text = (Owner as TextPiece).wvg();
        }

        // With no text range or no text, nothing can be remeasured, so the false result of
        // CanFitInCell stands.
        if (textRange == null || text == null)
        {
            return fits;
        }

        string trimmed = text.TrimEnd();
        System.Drawing.SizeF trimmedSize = size;
        // Only text that actually had trailing whitespace is remeasured; for example "abc  " is
        // measured again as "abc". Text made only of spaces trims to empty and keeps the original
        // size.
        if (text != trimmed && !string.IsNullOrEmpty(trimmed))
        {
            trimmedSize = csn().nvg(textRange, trimmed);
        }

        // When the trimmed text does not match the nnt pattern, a value taken from the owning
        // paragraph's layout box is subtracted from the width before the final check.
        if (!nnt.IsMatch(trimmed))
        {
            LayoutItem paragraph = textRange.OwnerParagraph;
            if (paragraph is WelriTec.Documents.Paragraph)
            {
                trimmedSize.Width = (float)(trimmedSize.Width - paragraph.__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf().qei());
            }
        }

        return CanFitInCell(trimmedSize);
    }

    private bool IsPastRightEdge()
    {
        // For a range inside a cell, the position from iix().ilm() is first compared against the
        // cell format's jvr() plus the csn().nvc value for the owner.
        if (IsNestedInCell())
        {
            WelriTec.TableCell cell = (Owner as WelriTec.Fields.TextRange).OwnerParagraph.OwnerTextBody as WelriTec.TableCell;
            if ((LayoutServices as LayoutContext).iix().ilm() >= (cell.ft as CellFormat3).jvr() + csn().nvc(Owner as WelriTec.DocumentObject))
            {
                return true;
            }
        }

        // Otherwise the same position is compared with the right side of the PageGeometry.xne()
        // rectangle; reaching it exactly already counts as past the edge.
        float position = (LayoutServices as LayoutContext).iix().ilm();
        System.Drawing.RectangleF bounds = PageGeometry.xne();
        return position >= bounds.Right;
    }

    /// <summary>
    /// Decides fit in stages: a quick test against PageGeometry.xmu and xmv or a position beyond
    /// the page's right edge, then rules for framed paragraphs, then rules for cells of ordinary
    /// tables.
    /// </summary>
    private bool CanFitInCell(System.Drawing.SizeF size)
    {
        bool fits = false;
        if (csl().__n5feceb66ffc86f38d952786c()
            && FloatComparer.aayf((double)size.Width, PageGeometry.xmu()) <= 0
            && FloatComparer.aayf((double)size.Height, PageGeometry.xmv(), false) <= 0)
        {
            fits = true;
        }
        else
        {
            double position = (LayoutServices as LayoutContext).iix().ilm();
            System.Drawing.RectangleF pageBounds = PageGeometry.xne();
            // Math.Abs is applied to the right edge, so a negative right coordinate is compared by
            // its magnitude.
            if (FloatComparer.aayf(position, (double)System.Math.Abs(pageBounds.Right)) > 0)
            {
                fits = true;
            }
        }

        // From here on fits is false, so every branch that returns fits reports no fit.
        if (fits)
        {
            return fits;
        }

        WelriTec.Fields.TextRange textRange = null;
        if (Owner is WelriTec.Fields.TextRange)
        {
            textRange = Owner as WelriTec.Fields.TextRange;
        }
        else if (Owner is TextPiece && (Owner as TextPiece).wvi() is WelriTec.Fields.TextRange)
        {
            textRange = (Owner as TextPiece).wvi() as WelriTec.Fields.TextRange;
        }

        if (textRange == null)
        {
            return fits;
        }

        WelriTec.Documents.Paragraph paragraph = textRange.OwnerParagraph;
        if (paragraph != null && paragraph.Format != null && paragraph.Format.IsFrame)
        {
            // A positive frame height means only the width is checked.
            if (paragraph.Format.FrameHeight > 0)
            {
                System.Drawing.RectangleF frameBounds = PageGeometry.xne();
                return FloatComparer.aayf((double)size.Width, (double)frameBounds.Width) <= 0;
            }

            // A frame height of exactly zero reaches this return and so reports no fit.
            if (paragraph.Format.FrameHeight >= 0)
            {
                return fits;
            }

            // A negative frame height checks the width first, then compares the height against the
            // negated rectangle height.
            System.Drawing.RectangleF widthBounds = PageGeometry.xne();
            if (FloatComparer.aayf((double)size.Width, (double)widthBounds.Width) > 0)
            {
                return false;
            }

            System.Drawing.RectangleF heightBounds = PageGeometry.xne();
            return FloatComparer.aayf((double)size.Height, (double)(-heightBounds.Height), false) <= 0;
        }

        // Paragraphs outside a cell, and text-box or SDT tables below, report no fit.
        if (paragraph == null || !paragraph.IsInCell)
        {
            return fits;
        }

        WelriTec.TableCell cell = paragraph.Owner as WelriTec.TableCell;
        WelriTec.Table table = cell.OwnerRow.OwnerTable;
        if (table == null || table.IsTextBox || table.IsSDTTable)
        {
            return fits;
        }

        System.Drawing.RectangleF cellBounds = PageGeometry.xne();
        if (textRange is WelriTec.Fields.CheckBoxFormField)
        {
            // Check boxes get a tolerance of 2 against the cell width through aayg.
            if (FloatComparer.aayg(size.Width, cellBounds.Width, 2d) <= 0)
            {
                return true;
            }

            // A check box wider than both the cell and the csn().nvc value is also accepted.
            if (FloatComparer.aayf(size.Width, cellBounds.Width, 0.001f) > 0
                && FloatComparer.aayf(size.Width, csn().nvc((WelriTec.DocumentObject)textRange), 0.001f) > 0)
            {
                return true;
            }
        }

        // In a row of exact height, content taller than the cell is accepted rather than rejected.
        if (cell != null
            && cell.OwnerRow != null
            && cell.OwnerRow.HeightType == WelriTec.Documents.TableRowHeightType.Exactly
            && FloatComparer.aayf((double)size.Height, (double)cellBounds.Height, false) > 0)
        {
            return true;
        }

        // The general case needs both width and height to be within the cell rectangle.
        if (FloatComparer.aayf((double)size.Width, (double)cellBounds.Width) > 0)
        {
            return false;
        }

        return FloatComparer.aayf((double)size.Height, (double)cellBounds.Height, false) <= 0;
    }

    /// <summary>
    /// Always returns null; its only effect is clearing crz, and both parameters are ignored.
    /// </summary>
    internal LayoutBox3 ResetSplitState(System.Drawing.RectangleF rect, System.Drawing.SizeF size)
    {
        LayoutBox3 result = null;
        crz = null;
        return result;
    }

    /// <summary>
    /// True only when the owner is a TextRange itself with an owning paragraph inside a cell;
    /// TextPiece owners never count.
    /// </summary>
    internal bool IsNestedInCell()
    {
        bool nested = false;
        if (Owner is WelriTec.Fields.TextRange
            && (Owner as WelriTec.Fields.TextRange).OwnerParagraph != null
            && (Owner as WelriTec.Fields.TextRange).OwnerParagraph.IsInCell)
        {
            nested = true;
        }

        return nested;
    }

    /// <summary>
    /// Only the immediate next sibling is checked, and only for being a TextRange.
    /// </summary>
    internal bool HasTextSibling(WelriTec.Fields.TextRange textRange)
    {
        bool result = false;
        if (textRange.NextSibling != null && textRange.NextSibling is WelriTec.Fields.TextRange)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Splits the owner's text into two pieces, lays out the first with nnx and keeps the second in
    /// crx, ending in the Splitted state; a null source or a size taller than PageGeometry.xnc()
    /// ends in NotFitted.
    /// </summary>
    internal void LayoutElement(ITextSource source, System.Drawing.SizeF size)
    {
        // The negated comparison also rejects a NaN height; csf records whether the height
        // exceeded the page.
        if (source == null || !(size.Height <= PageGeometry.xnc().Height))
        {
            crw = global::LayoutState.NotFitted;
            System.Drawing.RectangleF pageBounds = PageGeometry.xnc();
            csf = size.Height > pageBounds.Height;
            return;
        }

        ITextSource[] pieces = null;
        System.Drawing.RectangleF clientBounds = (LayoutServices as LayoutContext).iit();
        float availableWidth = clientBounds.Width;
        WelriTec.Fields.TextRange textRange = Owner as WelriTec.Fields.TextRange;

        // The available width is the client width minus the paragraph box's qed, qei and ipt
        // values, plus ioo when ipm() is true; a cell paragraph uses csn().nvc instead.
        if (textRange.OwnerParagraph != null)
        {
            LayoutBox box = ((LayoutItem)textRange.OwnerParagraph).__n6b86b273ff34fce19d6b804e() as LayoutBox;
            System.Drawing.RectangleF areaBounds = (LayoutServices as LayoutContext).iit();
            if (!box.ipm())
            {
                availableWidth = areaBounds.Width - (float)(box.__n535fa30d7e25dd8a49f15367().qed() + box.__n535fa30d7e25dd8a49f15367().qei() + box.ipt());
            }
            else
            {
                availableWidth = areaBounds.Width - (float)(box.__n535fa30d7e25dd8a49f15367().qed() + box.__n535fa30d7e25dd8a49f15367().qei() + box.ioo() + box.ipt());
            }

            if (textRange.OwnerParagraph.IsInCell)
            {
                availableWidth = csn().nvc((WelriTec.DocumentObject)textRange);
            }
        }

        // For an owner of type LayoutBreak, both pieces are the same source.
        if (csl() is LayoutBreak)
        {
            pieces = new ITextSource[] { source, source };
        }
        else
        {
            ITextShape shape = Owner as ITextShape;
            string head = "";
            string[] words = textRange.Text.Split(new char[] { ' ' });
            ITextSource[] parts = new ITextSource[2];
            // A single word wider than the available width goes whole into the first piece, and
            // the second piece is empty because head is still empty.
            if (words.Length == 1 && size.Width > availableWidth)
            {
                parts[0] = new TextPiece(shape, words[0]);
                parts[1] = new TextPiece(shape, head.TrimStart());
            }
            else
            {
                // Otherwise every word except the last is joined with a separator from
                // ColumnCollection.b; for example "one two three" gives a head holding "one" and
                // "two" and a tail of "three".
                for (int i = 0; i < words.Length - 1; i++)
                {
                    head = string.Concat(head, words[i], WelriTec.Collections.ColumnCollection.b("", 2));
                }

                parts[0] = new TextPiece(shape, head);
                parts[1] = new TextPiece(shape, words[words.Length - 1].TrimStart());
            }

            pieces = parts;
        }

        // The state is set to NotFitted before the null check, so it stays NotFitted if no pieces
        // exist.
        crw = global::LayoutState.NotFitted;
        if (pieces == null)
        {
            return;
        }

        // The first piece is remeasured, and its width is replaced by the page width when xmt
        // rejects the size.
        size = pieces[0].__nd4735e3a265e16eee03f5971(csn());
        if (!PageGeometry.xmt(size))
        {
            System.Drawing.RectangleF pageBounds = PageGeometry.xnc();
            size.Width = pageBounds.Width;
        }

        nnx(size, (LayoutItem)pieces[0]);
        crx = pieces[1];
        crw = global::LayoutState.Splitted;
    }

    /// <summary>
    /// Returns true as soon as any character has a code above 255; empty or null text and text of
    /// only codes up to 255 give false.
    /// </summary>
    internal bool IsLatinText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        bool result = false;
        char[] chars = text.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] > 255)
            {
                result = true;
                break;
            }
        }

        return result;
    }
}
