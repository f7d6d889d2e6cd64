/*
 * Writes paragraph items into an output built through nzz, choosing a writer by each item's
 * DocumentObjectType. The dispatcher ᜈ first writes a header watermark once, then hands the item
 * to a type-specific overload. Ruby items are written as properties, base and text, in that order.
 * Watermarks go to a text or picture writer. The writers share state fields: oda, odd, odf, ocw,
 * ocx, ocp and the odc lookup, and most of them balance each opening nzz call with a later
 * parameterless nzz.ᜁ().
 */
using System;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class sprᬶ : IDisposable
{
    #region
    /// <summary>
    /// Writes the document item.
    /// </summary>
    /// <param name="item">The item.</param>
    internal void ᜈ(ParagraphBase item)
    {
        // The watermark is written before the item itself, and only while oda is false, the item
        // passes ᜇ and its owner paragraph is the one held in odd.
        if (item is WatermarkBase && ᜇ(item) && !oda && odd == item.OwnerParagraph)
        {
            ᜀ(item as WatermarkBase);
            // Setting oda keeps later items from writing the watermark again.
            oda = true;
        }
        // When ᜄ accepts the item, nothing is written for it and ᜁ(item) is never called, so no
        // closing nzz.ᜁ() is needed at the end.
        if (ᜄ(item))
            return;
        // The result decides whether one parameterless nzz.ᜁ() call follows the item's own output
        // at the end of this method.
        bool second = ᜁ(item);
        DocumentObjectType type = item.DocumentObjectType;
        switch (type)
        {
            case DocumentObjectType.StructureDocumentTagInline:
                ᜀ(item as StructureDocumentTagInline);
                break;

            case DocumentObjectType.Picture:
                ᜍ(item as DocPicture);
                break;

            case DocumentObjectType.Field:
                // The field is pushed onto what oec() returns before ᜉ writes it, so it is already
                // there while the field's content is written.
                oec().Push(item as Field);
                ᜉ(item as Field);
                break;

            case DocumentObjectType.FieldMark:
                ᜀ(item as FieldMark);
                break;

            case DocumentObjectType.MergeField:
                ᜄ(item as MergeField);
                break;

            case DocumentObjectType.SeqField:
                ᜁ(item as SequenceField);
                break;

            case DocumentObjectType.TextFormField:
                ᜁ(item as TextFormField);
                break;

            case DocumentObjectType.DropDownFormField:
                ᜀ(item as DropDownFormField);
                break;

            case DocumentObjectType.CheckBox:
                ᜀ(item as CheckBoxFormField);
                break;

            case DocumentObjectType.BookmarkStart:
                // Bookmark starts and ends are both dropped while odf is set, so the pairs stay
                // matched.
                if (!odf)
                    ᜀ(item as BookmarkStart);
                break;

            case DocumentObjectType.BookmarkEnd:
                if (!odf)
                    ᜀ(item as BookmarkEnd);
                break;

            case DocumentObjectType.Shape:
                DocumentObject owner = item.OwnerParagraph;
                // ocw and ocx are set only for shapes whose owner paragraph resolves through ᜁ to
                // a HeaderFooter, so ᜂ can read the header or footer type.
                if (owner != null && ᜁ(owner) is HeaderFooter)
                {
                    ocw = (ᜁ(owner) as HeaderFooter).Type;
                    ocx = true;
                }
                ᜂ(item as ShapeObject);
                // ocx is cleared after the call so only this shape sees it; ocw is left holding
                // the last type.
                ocx = false;
                break;

            case DocumentObjectType.ShapeGroup:
                ᜀ(item as ux);
                break;

            case DocumentObjectType.Comment:
                ᜀ(item as Comment);
                break;

            case DocumentObjectType.Footnote:
                ᜀ(item as Footnote);
                break;

            case DocumentObjectType.TextBox:
                ᜅ(item as TextBox);
                break;

            case DocumentObjectType.Break:
                Break _break = item as Break;
                // Non-page breaks are always written; a page break is skipped when ᜀ reports true
                // for it, for example a page break that ᜀ rejects produces no output.
                if (_break.BreakType != BreakType.PageBreak || !ᜀ((DocumentObject)item))
                    ᜀ(_break);
                break;

            case DocumentObjectType.Symbol:
                ᜀ(item as Symbol);
                break;

            case DocumentObjectType.TOC:
                ᜀ(item as TableOfContent);
                break;

            case DocumentObjectType.XmlParaItem:
                ᜁ(item as sprᵯ);
                break;

            case DocumentObjectType.CommentMark:
                ᜀ(item as CommentMark);
                break;

            case DocumentObjectType.OleObject:
                ᜄ(item as DocOleObject);
                break;

            case DocumentObjectType.Ruby:
                ᜂ(item as sprᥞ);
                break;

            default:
                // Every type without its own case, including plain runs, falls through to the
                // ParagraphBase writer.
                ᜂ(item);
                break;
        }
        if (second)
            nzz.ᜁ();
    }
    /// <summary>
    /// Writes the ruby.
    /// </summary>
    /// <param name="r">The ruby.</param>
    private void ᜂ(sprᥞ r)
    {
        int kw = 12;
        // A null ruby writes nothing, so no nzz calls are left unbalanced.
        if (r == null)
            return;
        nzz.ᜂ(ColumnCollection.b("", kw), ColumnCollection.b("", kw),
                odc[ColumnCollection.b("", kw)]);
        nzz.ᜃ(ColumnCollection.b("", kw), odc[ColumnCollection.b("", kw)]);
        // Properties come first, then the base, then the ruby text, which is the same object
        // passed as a TextRange.
        ᜁ(r);
        ᜀ(r);
        ᜀ((TextRange)r);
        // These two calls match the three-argument nzz.ᜂ and the nzz.ᜃ at the start.
        nzz.ᜁ();
        nzz.ᜁ();
    }
    /// <summary>
    /// Writes the ruby.
    /// </summary>
    /// <param name="r">The ruby.</param>
    private void ᜁ(sprᥞ r)
    {
        int s3 = 7;
        if (r == null)
            return;
        nzz.ᜃ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)]);
        nzz.ᜃ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)]);
        // The alignment is turned into a string by ᜀ(RubyAlign) before it is written.
        nzz.ᜁ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)],
            ᜀ(r.ᜅ()));
        nzz.ᜁ();
        nzz.ᜃ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)]);
        // Each of the three numeric values is doubled before it is written, so a value of 12 is
        // written as 24.
        nzz.ᜁ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)],
            (r.ᜆ() * 2).ToString());
        nzz.ᜁ();

        nzz.ᜃ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)]);
        nzz.ᜁ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)],
            (r.ᜂ() * 2).ToString());
        nzz.ᜁ();

        nzz.ᜃ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)]);
        nzz.ᜁ(ColumnCollection.b("", s3), odc[ColumnCollection.b("", s3)],
            (r.ᜄ() * 2).ToString());
        nzz.ᜁ();
        // This call matches the first nzz.ᜃ; the other four each close their own value.
        nzz.ᜁ();
    }
    /// <summary>
    /// Maps each RubyAlign member to a string; any value outside the listed members gets the
    /// default string.
    /// </summary>
    private string ᜀ(RubyAlign align)
    {
        int s11 = 11;
        switch (align)
        {
            case RubyAlign.Center:
                return ColumnCollection.b("", s11);

            case RubyAlign.DistributeLetter:
                return ColumnCollection.b("", s11);

            case RubyAlign.DistributeSpace:
                return ColumnCollection.b("", s11);

            case RubyAlign.Left:
                return ColumnCollection.b("", s11);

            case RubyAlign.Right:
                return ColumnCollection.b("", s11);

            case RubyAlign.RightVertical:
                return ColumnCollection.b("", s11);
            default:
                return ColumnCollection.b("", s11);
        }
    }
    /// <summary>
    /// Writes the ruby base.
    /// </summary>
    /// <param name="r">The ruby.</param>
    private void ᜀ(sprᥞ r)
    {
        int krk = 0;
        if (r == null)
            return;
        nzz.ᜃ(ColumnCollection.b("", krk), odc[ColumnCollection.b("", krk)]);
        // The cast sends the base to the ParagraphBase overload of ᜂ, not to the ruby writer.
        ᜂ((ParagraphBase)r.ᜁ());
        nzz.ᜁ();
    }
    /// <summary>
    /// Writes the ruby text.
    /// </summary>
    /// <param name="run">The ruby text.</param>
    private void ᜀ(TextRange run)
    {
        int s13 = 13;
        if (run == null)
            return;
        nzz.ᜃ(ColumnCollection.b("", s13), odc[ColumnCollection.b("", s13)]);
        // Writes the ruby text through the general ParagraphBase writer inside its own nzz.ᜃ and
        // nzz.ᜁ() pair.
        ᜂ((ParagraphBase)run);
        nzz.ᜁ();
    }
    /// <summary>
    /// Determines whether [is watermark para].
    /// </summary>
    /// <param name="pr">The paragraph.</param>
    /// <returns></returns>
    private bool ᜇ(ParagraphBase pr)
    {
        #region
        // An item with no owner paragraph can never be a watermark anchor.
        if (pr.OwnerParagraph == null)
            return false;
        HeaderFooter hf = null;
        switch (pr.OwnerParagraph.OwnerTextBody)
        {
            // Through a cell, only the table's own text body is checked, so a table nested inside
            // another table's cell never yields a header.
            case TableCell _cell:
                hf = _cell.OwnerRow.OwnerTable.OwnerTextBody as HeaderFooter;
                break;

            default:
                hf = pr.OwnerParagraph.OwnerTextBody as HeaderFooter;
                break;
        }
        if (hf != null)
        {
            Section s = hf.Owner as Section;
            // The three footer types are rejected, so only a header can hold the watermark.
            if (s.HeadersFooters[HeaderFooterType.FooterOdd] == hf)
            {
                return false;
            }
            if (s.HeadersFooters[HeaderFooterType.FooterEven] == hf) { return false; }
            if (s.HeadersFooters[HeaderFooterType.FooterFirstPage] == hf) { return false; }
            // Only the first item in its paragraph qualifies, for example the second run in a
            // header paragraph returns false.
            return pr.PreviousSibling == null;
        }
        return false;
        #endregion
    }
    /// <summary>
    /// Writes the watermark.
    /// </summary>
    /// <param name="o">The watermark.</param>
    private void ᜀ(WatermarkBase o)
    {
        // Only TextWatermark goes to the text writer; every other type goes to the picture writer.
        if (o.Type == WatermarkType.TextWatermark)
        {
            ᜁ(o as TextWatermark);
        }
        else
        {
            ᜁ(o as PictureWatermark);
        }
    }
    /// <summary>
    /// Writes the text watermark.
    /// </summary>
    /// <param name="tw">The text watermark.</param>
    private void ᜁ(TextWatermark tw)
    {
        int s1 = 11;
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        // A new Guid makes the written identifier differ for each watermark written.
        nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1) + Guid.NewGuid().ToString());
        nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1));
        nzz.ᜁ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)],
            ColumnCollection.b("", s1));
        string placeHolder = ᜀ(tw);
        nzz.ᜂ(ColumnCollection.b("", s1), placeHolder);
        StringBuilder sbStyle = new StringBuilder();
        nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1) + ᜀ(tw.Color));
        nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1));

        // The semitransparent setting adds one more nested element that is closed right away.
        if (tw.Semitransparent == true)
        {
            nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
            nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1));
            nzz.ᜁ();
        }

        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        // sbStyle is newly created, so the style text is built from the font name, size and the
        // fixed pieces alone.
        sbStyle.Remove(0, sbStyle.Length);
        sbStyle.Append(ColumnCollection.b("", s1) + nzu);
        // Any nzv text is removed from the font name before it goes between the two nzu strings.
        sbStyle.Append(tw.FontName.Replace(nzv, string.Empty));
        sbStyle.Append(nzu);
        // Sizes 36 and 144 each get a fixed string; any other size is written as the number
        // between two strings, for example 48 appears as 48.
        if (tw.FontSize == 36)
        {
            sbStyle.Append(ColumnCollection.b("", s1));
        }
        else if (tw.FontSize == 144)
        {
            sbStyle.Append(ColumnCollection.b("", s1));
        }
        else
        {
            sbStyle.Append(ColumnCollection.b("", s1));
            sbStyle.Append(tw.FontSize);
            sbStyle.Append(ColumnCollection.b("", s1));
        }
        nzz.ᜂ(ColumnCollection.b("", s1), sbStyle.ToString());
        // The watermark text gets the same nzv removal as the font name.
        nzz.ᜂ(ColumnCollection.b("", s1), tw.Text.Replace(nzv, string.Empty));
        // These four calls close the four nzz.ᜃ calls opened outside the semitransparent branch.
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Writes the picture watermark.
    /// </summary>
    /// <param name="pw">The picture watermark.</param>
    private void ᜁ(PictureWatermark pw)
    {
        int s1 = 1;
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1) + Guid.NewGuid().ToString());
        nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1));
        nzz.ᜁ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)],
            ColumnCollection.b("", s1));
        // The relationship id from ᜀ(pw) is written as a value on the element.
        string reliD = ᜀ(pw);
        nzz.ᜂ(ColumnCollection.b("", s1), reliD);
        nzz.ᜃ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)]);
        // ocp is computed by ᜆ() only the first time, while it is still empty, and the same value
        // is reused for later picture watermarks.
        if (ocp == string.Empty)
        {
            ocp = ᜆ();
        }
        nzz.ᜁ(ColumnCollection.b("", s1), odc[ColumnCollection.b("", s1)], ocp);
        // A washout picture gets two more values written on the open element.
        if (pw.IsWashout == true)
        {
            nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1));
            nzz.ᜂ(ColumnCollection.b("", s1), ColumnCollection.b("", s1));
        }
        // These four calls close the four nzz.ᜃ calls opened above.
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
        nzz.ᜁ();
    }
    #endregion
}
