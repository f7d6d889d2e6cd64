/*
 * Writes one sheet cell and the records attached to it as XML through an XmlTextWriter.
 * WriteElement is the main path: it sorts the cell's value kind into flags, and those flags decide
 * which attributes, nested point entries, styles and formula parts are written. Along the way it
 * calls WriteCellValue for protection settings and WriteFormulaElement for the display formula.
 * WriteArrayItems writes the display formula of the first chart cell that has no text.
 * BuildFormulaText writes nothing; it turns a formula's title into output text. Every start call
 * in these methods is matched by an end call in the same method.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Xml;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes the cell's element, then its index and the given priority, before any flag-gated
    /// content.
    /// </summary>
    private void WriteElement(XmlTextWriter writer, SheetCell cell, int priority)
    {
        // The value kind is read once, and every later branch tests one or more of these flags
        // rather than the kind itself.
        TokenKind3 kind = cell.CellValue().Kind();
        bool flag = SegmentCollection2.IsSpacingKind(kind) || SegmentCollection2.IsHiddenKind(kind);
        bool flag2 = SegmentCollection2.IsFilterKind(kind) || SegmentCollection2.IsVisibleKind(kind);
        bool flag3 = SegmentCollection2.IsBorderKind(kind) || SegmentCollection2.IsFormatKind(kind);
        bool flag4 = SegmentCollection2.IsDefaultKind(kind);
        bool flag5 = SegmentCollection2.IsLinkKind(kind);
        bool flag6 = CellTokenMapper.IsExtendedKind(kind);
        bool flag7 = SegmentCollection2.IsPrintKind(kind);
        bool flag8 = SegmentCollection2.IsNumericCode(kind);
        SegmentCollection2.IsHighKind(kind);
        writer.WriteStartElement(RecordTableEnumerator.b("", 17));
        this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(cell.Index()));
        this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(priority));
        this.WriteFormulaCell(writer, cell);
        // For group start and end kinds, the event binding is reloaded from its target so that
        // WriteExtensionLink reads its current state.
        if (kind == TokenKind3.GroupStart || kind == TokenKind3.GroupEnd)
        {
            cell.EventBinding().LoadFromTarget();
        }
        this.WriteExtensionLink(writer, cell.EventBinding());
        if (flag3)
        {
            this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(cell.RowSpan()));
        }
        // Spacing, hidden and print kinds write an identifier chosen by whether the chart element
        // is enabled.
        if (flag || flag7)
        {
            string id;
            if (cell.ChartElement().IsEnabled())
            {
                id = RecordTableEnumerator.b("", 17);
            }
            else
            {
                id = RecordTableEnumerator.b("", 17);
            }
            this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), id);
            // Raw annotation XML is written unescaped, and only when the chart element is enabled
            // and the markup is non-null.
            if (cell.ChartElement().IsEnabled() && cell.annotations.RawXml != null)
            {
                writer.WriteRaw(cell.annotations.RawXml);
            }
        }
        // WriteCellValue may still write nothing, because it returns early unless the protection
        // conditions hold.
        if (flag || flag4)
        {
            this.WriteCellValue(writer, cell);
        }
        // The resolved format only gates this call; the cell's own CellFormat is what gets
        // written.
        if ((flag2 || flag5 || flag6) && cell.ResolvedCellFormat() != null)
        {
            this.WriteProperty(writer, cell.CellFormat(), cell.IsShrunk(), cell);
        }
        // Validation items are visited only when ExistingValidation is non-null. Each item that is
        // not skipped gets its own nested element, and skipped items produce no output.
        if (cell.ExistingValidation() != null)
        {
            NodeList items = cell.Validation();
            int r = 0;
            while (r < items.ItemCount())
            {
                SeriesPoint s = items.ItemAt(r);
                if (!s.IsSkipped())
                {
                    writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                    this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(s.yso));
                    // A point's row span is written only when it differs from the cell's. For
                    // example, with a cell span of 2, a point span of 2 is omitted and a point
                    // span of 3 is written.
                    if (flag3 && s.RowSpan() != cell.RowSpan())
                    {
                        this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), CellTokenMapper.ToInvariantString(s.RowSpan()));
                    }
                    if (flag)
                    {
                        string @is;
                        if (s.yth().IsEnabled())
                        {
                            @is = RecordTableEnumerator.b("", 17);
                        }
                        else
                        {
                            @is = RecordTableEnumerator.b("", 17);
                        }
                        this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), @is);
                    }
                    this.WriteExtensionLink(writer, s.ytw());
                    if ((flag2 || flag5 || flag6) && s.ResolvedCellFormat() != null)
                    {
                        this.WriteProperty(writer, s.CellFormat(), s.yta(), s);
                    }
                    writer.WriteEndElement();
                }
                r++;
            }
        }
        this.WriteRowContent(writer, cell);
        // Borders are written only for kinds outside the border/format and extended groups, and
        // only when the collection exists and is non-empty.
        if (!flag3 && !flag6 && cell.BordersOrNull() != null && cell.Borders().Count > 0)
        {
            this.WriteRowElements(writer, cell.Borders());
        }
        // A style whose direction is None counts as absent and is not written.
        if (!flag3 && !flag6 && cell.SecondaryStyleOrNull() != null && cell.SecondaryStyle().Direction() != ErrorBarSide.None)
        {
            this.WriteFillRecord(writer, cell.SecondaryStyle());
        }
        if (flag5 && cell.PrimaryStyleOrNull() != null && cell.PrimaryStyle().Direction() != ErrorBarSide.None)
        {
            this.WriteFillRecord(writer, cell.PrimaryStyle());
        }
        // Link and print kinds write the display and formula objects directly, each in its own
        // element. All other kinds use WriteFormulaElement and WriteSection instead.
        if (flag5 || flag7)
        {
            if (cell.DisplayFormulaObject() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                this.WriteCell(writer, cell.DisplayFormulaObject(), true, false);
                writer.WriteEndElement();
            }
            if (cell.FormulaObject() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                this.WriteCell(writer, cell.FormulaObject(), false, false);
                writer.WriteEndElement();
            }
        }
        else
        {
            this.WriteFormulaElement(writer, cell);
            this.WriteSection(writer, cell);
        }
        // Print kinds also write the array formula and, when the cell is filled, a fixed
        // attribute.
        if (flag7)
        {
            if (cell.ArrayFormulaObject() != null)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 17));
                this.WriteCell(writer, cell.ArrayFormulaObject(), false, false);
                writer.WriteEndElement();
            }
            if (cell.IsFilled())
            {
                this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            }
        }
        // Filter, visible and link kinds always write this attribute, with one of two values
        // chosen by IsWrapped.
        if (flag2 || flag5)
        {
            if (cell.IsWrapped())
            {
                this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            }
            else
            {
                this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            }
        }
        // The alignment is written only when the name lookup returns non-null.
        if (flag && flag8)
        {
            string t = CellTokenMapper.GetAlignmentName(cell.Alignment());
            if (t != null)
            {
                this.WriteAttributeElement(writer, RecordTableEnumerator.b("", 17), t);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes protection settings only when the chart element exists, is locked, has protected
    /// access, and uses a password encryptor rather than a certificate. Any failed check returns
    /// before anything is written.
    /// </summary>
    private void WriteCellValue(XmlTextWriter writer, SheetCell cell)
    {
        if (cell.ChartElementOrNull() == null)
        {
            return;
        }
        if (cell.ChartElement().GetLockState() != LockState.Locked || cell.ChartElement().Settings().GetAccessMode() != AccessMode.Protected)
        {
            return;
        }
        DocumentProtection protection = cell.ChartElement().Settings().Protection();
        if (protection.IsCertificateEncryptor())
        {
            return;
        }
        CellFormat4 encryptor = protection.GetPasswordEncryptor();
        writer.WriteStartElement(RecordTableEnumerator.b("", 12));
        // Each of these three children is written when its property is false, not when it is true.
        if (!encryptor.IsItalic)
        {
            WriteQualifiedElement(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (!encryptor.IsLocked)
        {
            WriteQualifiedElement(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        if (!encryptor.IsWrapped)
        {
            WriteQualifiedElement(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
        }
        string @is = CellTokenMapper.ToDisplayString(encryptor.Fill);
        WriteQualifiedElement(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), @is);
        if (encryptor.Fill == FormulaKind.Custom)
        {
            // The scale is written only for the Custom fill kind.
            WriteQualifiedElement(writer, RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12), CellTokenMapper.ToInvariantString(encryptor.Scale));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the display formula of the first cell with no text. The loop stops at that cell, so
    /// if its formula is null nothing is written, even when later cells have one.
    /// </summary>
    private void WriteArrayItems(XmlTextWriter writer)
    {
        IRecordProperties formula = null;
        foreach (SheetCell current in this.chart.Cells())
        {
            if (!current.HasText())
            {
                formula = current.DisplayFormulaObject();
                break;
            }
        }
        if (formula != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17));
            this.WriteCell(writer, formula, true, false);
            writer.WriteEndElement();
        }
    }

    private void WriteFormulaElement(XmlTextWriter writer, SheetCell cell)
    {
        IRecordProperties formula = cell.DisplayFormulaObject();
        if (formula != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 18));
            // The workbook match result is passed to WriteCell as its last argument.
            bool flag = SheetValueHelpers.ContainsMatch(formula, this.chart.Workbook);
            this.WriteCell(writer, formula, true, flag);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Returns null when the formula has no title; otherwise builds the output text in three steps:
    /// prefix, normalize, wrap.
    /// </summary>
    private string BuildFormulaText(IRecordProperties formula)
    {
        string text = formula.Title();
        if (text == null)
        {
            return null;
        }
        // Formula-owned text without a '!' gets a prefix: a leading '=' is replaced by it, and any
        // other text has it prepended. For example, "=A1" and "A1" give the same result, while
        // "Sheet1!A1" is left as it is.
        if (formula.Owner() == ValueKind4.Formula && text.IndexOf('!') == -1)
        {
            if (text.Length > 0 && text[0] == '=')
            {
                text = RecordTableEnumerator.b("", 6) + text.Substring(1);
            }
            else
            {
                text = RecordTableEnumerator.b("", 6) + text;
            }
        }
        text = CellTokenMapper.NormalizeFormula(text);
        if (formula.Owner() == ValueKind4.List || formula.Owner() == ValueKind4.Array)
        {
            // The length check guards text[0] on empty text. For List and Array owners,
            // comma-separated text that does not start with '(' or '{' is wrapped on both sides:
            // "1,2,3" is wrapped, but "(1,2)" and "{1,2}" are not.
            if (text.Length > 0 && text[0] != '(' && text.IndexOf(',') != -1 && text[0] != '{')
            {
                text = RecordTableEnumerator.b("", 6) + text + RecordTableEnumerator.b("", 6);
            }
        }
        return text;
    }
}
