/*
 * Reads WordprocessingML paragraph-format revisions, border sets and paragraph spacing from an
 * XmlReader into the document model. A paragraph property change gets a new ParagraphFormat
 * wrapped in a RevisionInfo, and that format is then filled by ReadParagraphProperties. Borders go
 * either to an object's live format or to its revision format, chosen by converter flags such as
 * fieldOpen, inRevisionRow, InRevision and inHeading, or by the paragraph's IsChangedFormat. The
 * spacing readers treat float.MaxValue from the attribute helpers as an absent attribute, so only
 * attributes that are present overwrite the format.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class OpenDocxConvert : IDisposable
{
    /// <summary>
    /// Marks the live format as changed and attaches a new, empty ParagraphFormat as its
    /// FormatRevision, stamped with the w:author and w:date attribute values. The owner's
    /// ListFormat gets a matching revision with the same author and date. Child properties are read
    /// into the revision format, not into paragraphFormat.
    /// </summary>
    private void ReadParagraphFormat(XmlReader reader, ParagraphFormat paragraphFormat)
    {
        paragraphFormat.IsChangedFormat = true;
        ParagraphFormat prf = new ParagraphFormat(this.document);
        string author = reader.GetAttribute("w:author", this.namespaceUris["w"]);
        DateTime date = XmlToModel.ParseInvariantDateTime(reader.GetAttribute("w:date", this.namespaceUris["w"]));
        RevisionInfo fr = new RevisionInfo(prf, author, date);
        paragraphFormat.FormatRevision = fr;
        ListFormat lf = null;
        // Only Paragraph and ParagraphStyle owners get a list-format revision; for any other owner
        // lf stays null and no list revision is recorded.
        if (paragraphFormat.OwnerBase is Paragraph)
        {
            lf = new ListFormat((paragraphFormat.OwnerBase as Paragraph));
            (paragraphFormat.OwnerBase as Paragraph).ListFormat.IsChangedFormat = true;
            (paragraphFormat.OwnerBase as Paragraph).ListFormat.FormatRevision = new RevisionInfo(lf, author, date);
        }
        else if (paragraphFormat.OwnerBase is ParagraphStyle)
        {
            lf = new ListFormat(this.document, (paragraphFormat.OwnerBase as ParagraphStyle));
            (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat.IsChangedFormat = true;
            (paragraphFormat.OwnerBase as ParagraphStyle).ListFormat.FormatRevision = new RevisionInfo(lf, author, date);
        }

        // The revision format is given the live format's owner before any of its properties are
        // read.
        prf.SetOwner(paragraphFormat.OwnerBase);
        // A self-closing element carries only attributes, so the revision format keeps its
        // defaults. Otherwise SkipToElement repositions the reader before ReadParagraphProperties
        // fills prf.
        if (!reader.IsEmptyElement)
        {
            this.SkipToElement(reader);
            this.ReadParagraphProperties(reader, prf);
        }
    }

    /// <summary>
    /// Only the revision on top of revisionStack is considered. A deletion or insertion sets the
    /// matching flag on the paragraph and stores that revision on its CharacterFormat. A null or
    /// empty stack, or any other revision type, leaves the paragraph unchanged.
    /// </summary>
    private void ApplyRevisionMarks(ParagraphBase paragraph)
    {
        if (this.revisionStack == null || this.revisionStack.Count <= 0)
        {
            return;
        }

        if (this.revisionStack.Peek().GetRevisionType() == EditRevisionType.Deletion)
        {
            paragraph.SetIsDeleteRevision(true);
            paragraph.CharacterFormat.DeleteRevision = this.revisionStack.Peek();
        }
        else if (this.revisionStack.Peek().GetRevisionType() == EditRevisionType.Insertion)
        {
            paragraph.SetIsInsertRevision(true);
            paragraph.CharacterFormat.InsertRevision = this.revisionStack.Peek();
        }
    }

    /// <summary>
    /// Chooses which Borders instance receives the element. The live format is used unless the
    /// matching state applies: fieldOpen for tables, inRevisionRow or fieldOpen for rows,
    /// InRevision for cells, inHeading for sections, and IsChangedFormat for paragraphs. In those
    /// cases the borders of the revision's format are used instead.
    /// </summary>
    private void ReadObjectBorders(XmlReader reader, IDocumentObject ido)
    {
        Borders bs = null;
        if (ido is Table)
        {
            if (!this.fieldOpen)
            {
                bs = (ido as Table).TableFormat.Borders;
            }
            else
            {
                bs = ((ido as Table).TableFormat.FormatRevision.GetFormat() as RowFormat).Borders;
            }
        }
        else if (ido is TableRow)
        {
            if (!this.inRevisionRow && !this.fieldOpen)
            {
                bs = (ido as TableRow).RowFormat.Borders;
            }
            else
            {
                bs = ((ido as TableRow).RowFormat.FormatRevision.GetFormat() as RowFormat).Borders;
            }
        }
        else if (ido is TableCell)
        {
            if (!this.InRevision)
            {
                bs = (ido as TableCell).CellFormat.Borders;
            }
            else
            {
                bs = ((ido as TableCell).CellFormat.FormatRevision.GetFormat() as CellFormat).Borders;
            }
        }
        else if (ido is Section)
        {
            if (!this.inHeading)
            {
                bs = (ido as Section).PageSetup.Borders;
            }
            else
            {
                bs = ((ido as Section).SectPr.FormatRevision.GetFormat() as SectionFormat).GetBorders();
            }
        }
        else if (ido is Paragraph)
        {
            if (!(ido as Paragraph).Format.IsChangedFormat)
            {
                bs = (ido as Paragraph).Format.Borders;
            }
            else
            {
                bs = ((ido as Paragraph).Format.FormatRevision.GetFormat() as ParagraphFormat).Borders;
            }
        }

        // Object types not listed above leave bs null, and the element is not read here.
        if (bs == null)
        {
            return;
        }

        this.ReadBordersForObject(reader, bs, ido);
    }

    /// <summary>
    /// Walks the child elements of the current border container until the reader reaches a node
    /// whose local name equals the container's, which is its end tag. For example, with pBdr
    /// containing top and bottom, top fills borders.Top, bottom fills borders.Bottom, and the loop
    /// stops at the closing pBdr.
    /// </summary>
    private void ReadBorders(XmlReader reader, Borders borders)
    {
        if (borders == null)
        {
            throw new ArgumentException("borders");
        }
        // A self-closing container has no side elements, so borders is left untouched.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string startElem = reader.LocalName;
        string localName;
        int match;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != startElem)
        {
            // Stops at the end of the stream so that a missing end tag cannot keep the loop
            // running.
            if (reader.EOF)
            {
                return;
            }

            if (reader.NodeType == XmlNodeType.Element && (localName = reader.LocalName) != null)
            {
                // The name table is static and built on first use, then shared by every later
                // call.
                if (KeywordTables.TokenTable100 == null)
                {
                    KeywordTables.TokenTable100 = new Dictionary<string, int>(10)
                    {
                        { "top", 0 },
                        { "left", 1 },
                        { "bottom", 2 },
                        { "right", 3 },
                        { "insideH", 4 },
                        { "between", 5 },
                        { "insideV", 6 },
                        { "bar", 7 },
                        { "tl2br", 8 },
                        { "tr2bl", 9 }
                    };
                }

                if (KeywordTables.TokenTable100.TryGetValue(localName, out match))
                {
                    // Both insideH and between map to Horizontal, and both insideV and bar map to
                    // Vertical; tl2br maps to DiagonalDown and tr2bl to DiagonalUp. Names not in
                    // the table are passed over.
                    switch (match)
                    {
                        case 0:
                            this.ReadBorder(reader, borders.Top);
                            break;
                        case 1:
                            this.ReadBorder(reader, borders.Left);
                            break;
                        case 2:
                            this.ReadBorder(reader, borders.Bottom);
                            break;
                        case 3:
                            this.ReadBorder(reader, borders.Right);
                            break;
                        case 4:
                        case 5:
                            this.ReadBorder(reader, borders.Horizontal);
                            break;
                        case 6:
                        case 7:
                            this.ReadBorder(reader, borders.Vertical);
                            break;
                        case 8:
                            this.ReadBorder(reader, borders.DiagonalDown);
                            break;
                        case 9:
                            this.ReadBorder(reader, borders.DiagonalUp);
                            break;
                    }
                }
            }

            // Advances past the current node so the next iteration sees the following element or
            // the container's end tag.
            reader.Read();
            this.SkipToElement(reader);
        }
    }

    /// <summary>
    /// Works like ReadBorders, with a larger table that also accepts start and end. Case 2 maps
    /// start to Left and case 5 maps end to Right, so both naming styles fill the same sides.
    /// </summary>
    private void ReadBordersForObject(XmlReader reader, Borders borders, IDocumentObject ido)
    {
        if (borders == null)
        {
            throw new ArgumentException("borders");
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string startElem = reader.LocalName;
        string localName;
        int match;
        reader.Read();
        this.SkipToElement(reader);
        while (reader.LocalName != startElem)
        {
            if (reader.EOF)
            {
                return;
            }

            if (reader.NodeType == XmlNodeType.Element && (localName = reader.LocalName) != null)
            {
                if (KeywordTables.TokenTable101 == null)
                {
                    // Capacity 12 matches the twelve names added below.
                    KeywordTables.TokenTable101 = new Dictionary<string, int>(12)
                    {
                        { "top", 0 },
                        { "left", 1 },
                        { "start", 2 },
                        { "bottom", 3 },
                        { "right", 4 },
                        { "end", 5 },
                        { "insideH", 6 },
                        { "between", 7 },
                        { "insideV", 8 },
                        { "bar", 9 },
                        { "tl2br", 10 },
                        { "tr2bl", 11 }
                    };
                }

                if (KeywordTables.TokenTable101.TryGetValue(localName, out match))
                {
                    switch (match)
                    {
                        case 0:
                            this.ReadBorder(reader, borders.Top);
                            break;
                        case 1:
                        case 2:
                            this.ReadBorder(reader, borders.Left);
                            break;
                        case 3:
                            this.ReadBorder(reader, borders.Bottom);
                            break;
                        case 4:
                        case 5:
                            this.ReadBorder(reader, borders.Right);
                            break;
                        case 6:
                        case 7:
                            this.ReadBorder(reader, borders.Horizontal);
                            break;
                        case 8:
                        case 9:
                            this.ReadBorder(reader, borders.Vertical);
                            break;
                        case 10:
                            this.ReadBorder(reader, borders.DiagonalDown);
                            break;
                        case 11:
                            this.ReadBorder(reader, borders.DiagonalUp);
                            break;
                    }
                }
            }

            reader.Read();
            this.SkipToElement(reader);
        }
    }

    /// <summary>
    /// Reads the spacing element's attributes. before and after go through ReadTwipsAttribute, and
    /// beforeLines and afterLines go through ReadHundredthsAttribute. The two autospacing flags are
    /// applied through tmpPp, which refers to the same object as paraFormat. Line spacing is read
    /// last from the same element.
    /// </summary>
    private void ReadParagraphSpacing(XmlReader reader, ParagraphFormat paraFormat)
    {
        float spacingval = float.MaxValue;
        string ARIA_SPACE_BEFORE = null;
        ParagraphFormat tmpPp = paraFormat;

        string ARIA_SPACE_AFTER = null;

        // With no attributes the method returns at once, so line spacing is not read either.
        if (reader.AttributeCount == 0)
        {
            return;
        }

        spacingval = this.ReadTwipsAttribute(reader, "w:before", namespaceUris["w"]);
        if (spacingval != float.MaxValue)
        {
            paraFormat.BeforeSpacing = spacingval;
        }

        spacingval = this.ReadTwipsAttribute(reader, "w:after", namespaceUris["w"]);
        if (spacingval != float.MaxValue)
        {
            paraFormat.AfterSpacing = spacingval;
        }

        ARIA_SPACE_BEFORE = reader.GetAttribute("w:beforeAutospacing", namespaceUris["w"]);
        if (ARIA_SPACE_BEFORE != null)
        {
            // Only the exact string "1" turns autospacing on; any other value, such as "0" or
            // "true", sets it to false.
            tmpPp.BeforeAutoSpacing = ARIA_SPACE_BEFORE == "1";
        }

        ARIA_SPACE_AFTER = reader.GetAttribute("w:afterAutospacing", namespaceUris["w"]);
        if (ARIA_SPACE_AFTER != null)
        {
            tmpPp.AfterAutoSpacing = ARIA_SPACE_AFTER == "1";
        }

        spacingval = this.ReadHundredthsAttribute(reader, "w:beforeLines", namespaceUris["w"]);
        if (spacingval != float.MaxValue)
        {
            paraFormat.SpacingBeforeChar = spacingval;
        }

        spacingval = this.ReadHundredthsAttribute(reader, "w:afterLines", namespaceUris["w"]);
        if (spacingval != float.MaxValue)
        {
            paraFormat.SpacingAfterChar = spacingval;
        }
        // w:line and w:lineRule live on the same spacing element, so it is handed on without
        // moving the reader.
        ReadLineSpacing(reader, paraFormat);
    }

    /// <summary>
    /// Without a w:line attribute the method returns, and the existing spacing and rule stay as
    /// they were. When w:line is present, the value is set first and the rule is applied only if
    /// w:lineRule is also present.
    /// </summary>
    private void ReadLineSpacing(XmlReader reader, ParagraphFormat paraFormat)
    {
        float spacingval = float.MaxValue;
        spacingval = this.ReadTwipsAttribute(reader, "w:line", namespaceUris["w"]);
        if (spacingval == float.MaxValue)
        {
            return;
        }

        paraFormat.LineSpacing = 0.0f;
        paraFormat.LineSpacing = spacingval;

        string lineSpacingRule = reader.GetAttribute("w:lineRule", namespaceUris["w"]);
        if (lineSpacingRule == null)
        {
            return;
        }

        // "atLeast" maps to AtLeast and "exact" to Exactly. Any other present value, for example
        // "auto", falls through to Multiple.
        if (lineSpacingRule == "atLeast")
        {
            paraFormat.LineSpacingRule = LineSpacingRule.AtLeast;
        }
        else if (lineSpacingRule == "exact")
        {
            paraFormat.LineSpacingRule = LineSpacingRule.Exactly;
        }
        else
        {
            paraFormat.LineSpacingRule = LineSpacingRule.Multiple;
        }
    }
}
