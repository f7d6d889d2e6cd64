/*
 * Serializes cell settings through an XmlTextWriter. WriteCell writes a cell's value element and
 * formats numbers and dates with FormatValue. WriteCellDetails adds the shape, rows, extension
 * links, merge settings, fill, pattern, line style and font. WriteWorkbookInfo and WriteCellPair
 * each open an element, write a cell through WriteCell and WriteCellDetails, append the settings
 * of a second CellProperties (the bottom border or the limit), then close the element. Every start
 * element is matched by an end element in the same method, and WriteCellDetails and
 * WriteWorkbookInfo read the shared chart field.
 */
using System;
using System.Xml;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes the value element of a cell.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="cell">The cell.</param>
    /// <param name="scaled">if set to <c>true</c> numbers are written as percentages.</param>
    private void WriteCell(XmlTextWriter writer, CellProperties cell, bool scaled)
    {
        string v = "v";
        if (cell.IsHidden())
            v = "v";

        writer.WriteStartElement("v");

        // The tolerance is written only when the cell reports one, so cells without it produce no
        // tolerance entry.
        if (cell.HasTolerance())
            WriteAttributeElement(writer, "v", CellTokenMapper.ToInvariantString(cell.Tolerance()));

        WriteAttributeElement(writer, "v", v);

        // The second value is written before the primary value. Each is written only when
        // non-empty, so FormatValue is never handed an empty value from here.
        if (!cell.IsSecondValueEmpty())
        {
            string r = FormatValue(cell.ReadSecondValue(), scaled);
            WriteAttributeElement(writer, "v", r);
        }

        if (!cell.IsValueEmpty())
        {
            string x = FormatValue(cell.ReadValue(), scaled);
            WriteAttributeElement(writer, "v", x);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Serializes the value to a string.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="scaled">if set to <c>true</c> numbers are divided by one hundred.</param>
    /// <returns>The text of the value.</returns>
    private string FormatValue(object value, bool scaled)
    {
        string y;

        // With scaled set, a double is multiplied by 0.01 before formatting, so 45 is written as
        // 0.45.
        if (value is double)
        {
            double x = (double)value;
            if (scaled)
                x *= 0.01;
            y = CellTokenMapper.ToInvariantString(x);
        }
        else if (value is DateTime)
        {
            // Dates become OLE Automation dates, counted in days from 30 December 1899, so noon on
            // 31 December 1899 is written as 1.5.
            DateTime dateTime = (DateTime)value;
            y = CellTokenMapper.ToInvariantString(dateTime.ToOADate());
        }
        else
        {
            // Any other type falls back to ToString, so a null value throws NullReferenceException
            // here and callers must pass a non-null value.
            y = value.ToString();
        }

        return y;
    }

    /// <summary>
    /// Writes the format.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="cell">The cell.</param>
    private void WriteCellDetails(XmlTextWriter writer, CellProperties cell)
    {
        FontFormat v;
        string f;
        string d;

        if (cell.Shape() != null)
            WriteNode(writer, cell.Shape(), false);

        // The rows block is written when the line border exists and is visible, and also under a
        // legacy chart layout even when there is no visible border.
        if ((cell.LineBorderValue() != null && cell.LineBorder().Visible) || CellTokenMapper.IsLegacyLayout(chart.Layout))
        {
            writer.WriteStartElement("c11");
            WriteRows(writer, cell.RowList());
            writer.WriteEndElement();
        }

        if (cell.OutlineBorderValue() != null && cell.OutlineBorder().Visible)
        {
            writer.WriteStartElement("z");
            WriteExtensionLink(writer, cell.FilterListValue());
            writer.WriteEndElement();
        }

        // For merged cells, the text format's enabled state decides which pair of attributes goes
        // on the nested element. Unmerged cells get a single plain entry instead.
        if (cell.IsMerged())
        {
            WriteAttributeElement(writer, "s", "s");
            writer.WriteStartElement("s53ed");

            if (cell.TextFormat().IsEnabled())
            {
                string c = GetCellValueText(cell.TextFormat());
                // The attributes are written straight after WriteStartElement and before any
                // content, which XmlTextWriter requires.
                writer.WriteAttributeString("fe", c);
                writer.WriteAttributeString("fe", "rg");
            }
            else
            {
                string b = GetCellValueText(cell.TextFormat());
                writer.WriteAttributeString("afg", b);
                writer.WriteAttributeString("afg", "fd");
            }

            writer.WriteEndElement();
        }
        else
        {
            WriteAttributeElement(writer, "dh", "dh");
        }

        // The variable f is reused: it holds the fill name first and then the pattern name, and
        // each is written before it is overwritten.
        f = CellTokenMapper.FillPatternToName(cell.Fill());
        WriteAttributeElement(writer, "f", f);
        f = CellTokenMapper.ToDisplayName(cell.Pattern());
        WriteAttributeElement(writer, "f", f);

        d = CellTokenMapper.ToDisplayName(cell.LineStyleValue());
        // Under a legacy layout, a cell of kind 0 whose chart has a non-default first item gets a
        // fixed line-style text in place of the mapped name.
        if (CellTokenMapper.IsLegacyLayout(chart.Layout) && cell.Kind() == 0 && chart.Items.Count > 0 && !chart.Items[0].IsDefault())
            d = "dg";

        WriteAttributeElement(writer, "ddd", d);
        WriteExtensionLink(writer, cell.ConditionListValue());

        // No font is written when the chart filter's resolved content equals the cell's primary
        // font and the font index is 0. This return comes after every other detail has already
        // been written.
        if (AreEquivalentValues(chart.Filter().ResolveContent(), cell.TextFormat().PrimaryFont()) && cell.TextFormat().FontIndex() == 0)
            return;

        // When the primary font is null and the font index is non-zero, the secondary font is
        // used. With index 0, a null primary font is passed through unchanged.
        v = cell.TextFormat().PrimaryFont();
        if (v == null && cell.TextFormat().FontIndex() != 0)
            v = cell.TextFormat().SecondaryFont();

        WriteElementNode(writer, v, cell.TextFormat().IsInherited(), cell.TextFormat().FontIndex(), null);
    }

    /// <summary>
    /// Writes the default cell settings of the workbook.
    /// </summary>
    /// <param name="writer">The writer.</param>
    private void WriteWorkbookInfo(XmlTextWriter writer)
    {
        // The default cell is written through WriteCell unscaled, and its details are written
        // through WriteCellDetails.
        CellProperties sg = chart.DefaultCell();

        writer.WriteStartElement("q");
        WriteAttributeElement(writer, "q", CellTokenMapper.ToInvariantString(sg.GetHashCode()));
        WriteCell(writer, sg, false);

        string a5 = "wc";
        WriteAttributeElement(writer, "wc", a5);

        WriteCellDetails(writer, sg);

        CellProperties dk = chart.BottomBorder();
        WriteAttributeElement(writer, "share", CellTokenMapper.ToInvariantString(dk.GetHashCode()));

        // A percent-kind bottom border writes its scale as is, with no 0.01 factor. Other kinds
        // write their display name instead.
        if (dk.ValueKind() == ValueKind5.Percent)
        {
            double g = dk.Scale();
            string g1 = CellTokenMapper.ToInvariantString(g);
            WriteAttributeElement(writer, "sq", g1);
        }
        else
        {
            string n = CellTokenMapper.ToDisplayName(dk.ValueKind());
            WriteAttributeElement(writer, "n", n);
        }

        WriteAttributeElement(writer, "q", CellTokenMapper.ToInvariantString(sg.Priority()));
        WriteAttributeElement(writer, "q", CellTokenMapper.ToInvariantString(sg.Index()));

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a cell together with its limit.
    /// </summary>
    /// <param name="writer">The writer.</param>
    /// <param name="cell">The cell.</param>
    /// <param name="limit">The limit.</param>
    /// <param name="scaled">if set to <c>true</c> the scale is written as a percentage.</param>
    /// <param name="alternate">if set to <c>true</c> the alternate value text is used.</param>
    private void WriteCellPair(XmlTextWriter writer, CellProperties cell, CellProperties limit, bool scaled, bool alternate)
    {
        // The element name depends only on whether Validation is Center, and the same test later
        // picks which attribute set is written.
        if (cell.Validation() != AlignmentKind2.Center)
            writer.WriteStartElement("p");
        else
            writer.WriteStartElement("Low");

        string t = CellTokenMapper.ToInvariantString(cell.GetHashCode());
        WriteAttributeElement(writer, "t", t);
        // The cell's own values are always written unscaled. The scaled flag affects only the
        // limit's scale below.
        WriteCell(writer, cell, false);

        // Because checkKind is false, the resolved text depends only on alternate and on whether
        // the limit is hidden.
        string value = ResolveCellValue(cell, limit, false, alternate);
        WriteAttributeElement(writer, "p", value);

        WriteCellDetails(writer, cell);

        WriteAttributeElement(writer, "p", CellTokenMapper.ToInvariantString(limit.GetHashCode()));

        // For a percent limit with scaled set, a scale of 25 is written as 0.25. Without scaled it
        // is written as 25.
        if (limit.ValueKind() == ValueKind5.Percent)
        {
            double l = limit.Scale();
            if (scaled)
                l *= 0.01;
            WriteAttributeElement(writer, "l0", CellTokenMapper.ToInvariantString(l));
        }
        else
        {
            string lp = CellTokenMapper.ToDisplayName(limit.ValueKind());
            WriteAttributeElement(writer, "p", lp);
        }

        // Active cells get one of two marker entries, chosen by whether Validation is non-zero.
        if (cell.IsActive)
        {
            if (cell.Validation() != 0)
                WriteAttributeElement(writer, "w", "q");
            else
                WriteAttributeElement(writer, "v", "v");
        }

        if (cell.Validation() == AlignmentKind2.Center)
        {
            // Each brush, foreground and background entry is written only when that part of the
            // cell is non-empty. Foreground and background each write their kind before their
            // brush.
            if (!cell.IsBrushEmpty())
            {
                string brush = CellTokenMapper.ToDisplayName(cell.Brush());
                WriteAttributeElement(writer, "p", brush);
            }

            if (!cell.IsForegroundEmpty())
            {
                WriteAttributeElement(writer, "p", CellTokenMapper.ToDisplayName(cell.ForegroundKind()));
                string lx = CellTokenMapper.ToDisplayName(cell.ForegroundBrushValue());
                WriteAttributeElement(writer, "p", lx);
            }

            if (!cell.IsBackgroundEmpty())
            {
                WriteAttributeElement(writer, "p", CellTokenMapper.ToDisplayName(cell.BackgroundKind()));
                string lx = CellTokenMapper.ToDisplayName(cell.BackgroundBrushValue());
                WriteAttributeElement(writer, "p", lx);
            }
        }
        else
        {
            WriteAttributeElement(writer, "p", CellTokenMapper.ToInvariantString(cell.TextFormat().FormatIndex()));

            // Priority is written only when it is not the default, and Index only when it is not
            // 1, so common values are left out.
            if (!cell.IsPriorityDefault())
                WriteAttributeElement(writer, "p", CellTokenMapper.ToInvariantString(cell.Priority()));

            if (cell.Index() != 1)
                WriteAttributeElement(writer, "p", CellTokenMapper.ToInvariantString(cell.Index()));
        }

        // The flag entry is always written, with one of two fixed texts.
        string flag = cell.IsFlagged() ? "q" : "v";
        WriteAttributeElement(writer, "p", flag);

        writer.WriteEndElement();
    }

    /// <summary>
    /// Resolves the value text of a cell.
    /// </summary>
    /// <param name="first">The first cell.</param>
    /// <param name="second">The second cell.</param>
    /// <param name="checkKind">if set to <c>true</c> the kind of the first cell is taken into account.</param>
    /// <param name="alternate">if set to <c>true</c> the alternate text is used.</param>
    /// <returns>
    /// The value text.
    /// </returns>
    private string ResolveCellValue(CellProperties first, CellProperties second, bool checkKind, bool alternate)
    {
        string f = null;

        // Only with checkKind does the first cell matter. Kind 0 ignores alternate, and any other
        // kind picks from a second pair chosen by alternate.
        if (checkKind)
        {
            if (first.Kind() == 0)
                f = second.IsHidden() ? "f5" : "gfd";
            else if (alternate)
                f = second.IsHidden() ? "5fd" : "gf";
            else
                f = second.IsHidden() ? "ggf" : "g54f";
        }
        else if (alternate)
        {
            // Without checkKind, alternate picks the pair, and the second cell's hidden state
            // picks the text within it.
            f = second.IsHidden() ? "g5rf" : "g43f";
        }
        else
        {
            f = second.IsHidden() ? "res" : "ghg";
        }

        return f;
    }
}
