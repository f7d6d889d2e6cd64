internal partial class SheetXmlWriter9
{
    /// <summary>
    /// Writes one element for the worksheet: its attributes first, then child sections in a fixed
    /// order (properties, all items, summary, then optional style entries), then closes it.
    /// Attributes must come before any child content, because an XmlWriter rejects an attribute
    /// once the element has content, so no attribute write may be moved below the call to
    /// WriteSheetProperties2.
    /// </summary>
    private void WriteSheetElements()
    {
        string joinedText;
        string caption;
        ChartFormat format;
        System.Collections.IEnumerator enumerator;
        System.IDisposable disposable;
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
        // A null result from JoinRecordTexts leaves out this attribute entirely rather than
        // writing an empty value.
        joinedText = this.JoinRecordTexts(worksheet);
        if (joinedText != null)
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, joinedText);
        }
        // WriteLayoutBounds returns at once when prv() is null, so a worksheet that has only a
        // Filter() and no prv() reaches this call but gets no size attributes.
        if (worksheet.prv() != null || worksheet.Filter() != null)
        {
            this.WriteLayoutBounds();
        }
        // The whole caption block depends on includeDefaults and then on prv() giving a non-null
        // caption; if either fails, none of the attributes from this block are written.
        if (includeDefaults)
        {
            caption = worksheet.prv().__n4e07408562bedb8b60ce05c1();
            if (caption != null)
            {
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, caption);
                // The three string-reader attributes are added only when ShapeRoot passes
                // IsOperatorKind, and they sit between the caption and the four constant
                // attributes, so their relative order stays fixed.
                if (FormulaReferenceHelper.IsOperatorKind(ShapeRoot))
                {
                    xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, this.ReadNameString());
                    xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, this.ReadTitleString());
                    xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, this.ReadCaptionString());
                }
                // These four attributes have constant values and are written for every non-null
                // caption, whatever the ShapeRoot kind.
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }
        }
        // This attribute is written unconditionally, using the value stored in IdMap under
        // titleKey and cast to string.
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), null, (string) IdMap[this.titleKey]);
        // Child content starts here, and its order matters for the output: sheet properties, then
        // all items, then the summary.
        this.WriteSheetProperties2();
        this.WriteAllItems();
        this.WriteSummary();
        // Style entries are emitted only for a ShapeRoot accepted by IsReferenceOperator;
        // otherwise the element closes right after the summary.
        if (this.IsReferenceOperator(this.ShapeRoot))
        {
            // The Styles() collection is walked with a non-generic enumerator, and the finally
            // block disposes it when it implements IDisposable, as a foreach loop would.
            enumerator = worksheet.Styles().GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    // Each item is cast to ChartFormat, so an item of any other type throws
                    // InvalidCastException and ends the loop; the finally block still runs.
                    format = (ChartFormat) enumerator.Current;
                    // A flipped format writes two optional elements: position with the true flag,
                    // then size with the false flag.
                    if (format.GetFlipped())
                    {
                        this.WriteOptionalElement(true, format.GetPosition());
                        this.WriteOptionalElement(false, format.GetSize());
                    }
                    // This check is independent of the flipped check, so one format can emit the
                    // position/size pair and a style entry, either one, or nothing.
                    if (format.IsResizable())
                    {
                        this.WriteStyleEntry(format.GetBorder());
                    }
                }
            }
            finally
            {
                disposable = enumerator as System.IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }
        // Closes the element opened at the start of this method.
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes four size attributes: two horizontal ones from prv() column values and two vertical
    /// ones from its row values. Each is adjusted by doubled border weights, converted from inches
    /// to centimeters, formatted to two decimals, and given a suffix. Within each pair, the first
    /// value loses only one border, while the second gains both borders and is capped.
    /// </summary>
    private void WriteLayoutBounds()
    {
        double first;
        double second;
        double border;
        if (worksheet.prv() == null)
        {
            return;
        }
        // Worked case: if first is 5 and borderWeights[1][0] is -0.25, border becomes 0.5 and
        // first becomes 4.5. If borderWeights[3][0] is 0.1, border rises to 0.7, so second = 3 +
        // 0.7 = 3.7, then capped at columnWidthUnit.
        first = this.ToColumnWidth(worksheet.prv().__n2c624232cdd221771294dfbb());
        second = this.ToColumnWidthPoints(worksheet.prv().pnk());
        border = 0;
        if (borderWeights[1] != null)
        {
            // The absolute value is taken, so a negative weight still counts as width, and it is
            // doubled so both sides are covered.
            border = border + ((System.Math.Abs(borderWeights[1][0]) * 2));
            // Only borderWeights[1] is taken off the first horizontal value, while
            // borderWeights[3] only adds to the running border total used for second.
            first = first - border;
        }
        if (borderWeights[3] != null)
        {
            border = border + ((System.Math.Abs(borderWeights[3][0]) * 2));
        }
        // Clamps at zero so that a border wider than the value cannot produce a negative size.
        if (first < 0)
        {
            first = 0;
        }
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, FormulaReferenceHelper.FormatTwoDecimals(FormulaReferenceHelper.InchesToCentimeters(first)) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        // The full border total from both entries is added to second only after first has been
        // written, and the result is capped at columnWidthUnit.
        second = second + border;
        if (second > columnWidthUnit)
        {
            second = columnWidthUnit;
        }
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, FormulaReferenceHelper.FormatTwoDecimals(FormulaReferenceHelper.InchesToCentimeters(second)) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        // The vertical pass repeats the horizontal steps, but it reads index 1 of each weight pair
        // instead of index 0 and uses borderWeights[2] and [0] instead of [1] and [3].
        first = this.ToRowHeight(worksheet.prv().pmt());
        second = this.ToRowHeightPoints(worksheet.prv().pnh());
        border = 0;
        // Only borderWeights[2] is subtracted from the first vertical value, while
        // borderWeights[0] only adds to the border used for second.
        if (borderWeights[2] != null)
        {
            border = border + ((System.Math.Abs(borderWeights[2][1]) * 2));
            first = first - border;
        }
        if (borderWeights[0] != null)
        {
            border = border + ((System.Math.Abs(borderWeights[0][1]) * 2));
        }
        if (first < 0)
        {
            first = 0;
        }
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, FormulaReferenceHelper.FormatTwoDecimals(FormulaReferenceHelper.InchesToCentimeters(first)) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
        second = second + border;
        // The second vertical value is capped at rowHeightUnit, matching the horizontal cap at
        // columnWidthUnit.
        if (second > rowHeightUnit)
        {
            second = rowHeightUnit;
        }
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), null, FormulaReferenceHelper.FormatTwoDecimals(FormulaReferenceHelper.InchesToCentimeters(second)) + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
    }
    /// <summary>
    /// Chooses between two layouts based on ShapeRoot. The kinds 35, 36 and 44 through 49 write a
    /// formula element and a default element and then return. Every other kind writes one cell node
    /// for each of five worksheet properties, in this order: top border, bottom border, psb, right
    /// border, left border.
    /// </summary>
    private void WriteSheetProperties2()
    {
        TokenKind3 kind;
        kind = ShapeRoot;
        switch (kind)
        {
            case (TokenKind3) 35:
            case (TokenKind3) 36:
            case (TokenKind3) 44:
            case (TokenKind3) 45:
            case (TokenKind3) 46:
            case (TokenKind3) 47:
            case (TokenKind3) 48:
            case (TokenKind3) 49:
                this.WriteCellFormula();
                this.WriteDefaultElement();
                return;
        }
        // Each WriteCellNode call skips silently when its property is not merged, so any of these
        // five nodes may be missing from the output.
        this.WriteCellNode(worksheet.TopBorder(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        this.WriteCellNode(worksheet.BottomBorder(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        this.WriteCellNode(worksheet.psb(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        this.WriteCellNode(worksheet.RightBorder(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        this.WriteCellNode(worksheet.LeftBorder(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
    }
    /// <summary>
    /// Writes nothing unless the worksheet has at least one cell and TopBorder() is merged.
    /// Otherwise it writes one element with two constant attributes and the NamedRefKey value from
    /// IdMap, and nests a child for the first cell's arlx() text when that text is non-empty.
    /// </summary>
    private void WriteCellFormula()
    {
        string text;
        if (worksheet.Cells().Count < 1)
        {
            return;
        }
        if (worksheet.TopBorder().IsMerged() == false)
        {
            return;
        }
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, (string) IdMap[this.NamedRefKey]);
        if (worksheet.Cells().Count > 0)
        {
            text = worksheet.Cells()[0].arlx();
            // A null or empty text skips the nested child, leaving the outer element with
            // attributes only.
            if (text != null && text != "")
            {
                xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
                // The raw text is passed through ExpandReferenceText before being stored, and the
                // child carries the same NamedRefKey value as its parent.
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, this.ExpandReferenceText(text));
                xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3), null, (string) IdMap[this.NamedRefKey]);
                xmlWriter.WriteEndElement();
            }
        }
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Always writes one element with no children and no conditions: two constant attributes, then
    /// the value stored in IdMap under SextaryRefKey, the same key used by WriteCellNode for kind
    /// 1.
    /// </summary>
    private void WriteDefaultElement()
    {
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9), null, (string) IdMap[this.SextaryRefKey]);
        xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Skips unmerged cells. Otherwise it writes an element named by elementName, adds
    /// kind-specific reference attributes, picks an IdMap key for WriteNamedElement by matching
    /// elementName, and writes the line and outline borders unless their aojb() value is ColorType
    /// 2.
    /// </summary>
    private void WriteCellNode(CellProperties
     cell, string
     elementName)
    {
        string text;
        string name;
        if (cell.IsMerged() == false)
        {
            return;
        }
        xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, elementName);
        // Kind 1 refers to SextaryRefKey, kind 0 to NamedRefKey plus an optional nested child, and
        // kind 2 to ShapeRefKey; any other kind writes no reference attributes at all.
        if (cell.Kind() == ((ValueKind7) 1))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, (string) IdMap[this.SextaryRefKey]);
        }
        else if (cell.Kind() == ((ValueKind7) 0))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, (string) IdMap[this.NamedRefKey]);
            // This mirrors the nested child in WriteCellFormula: the first cell's non-empty arlx()
            // text, expanded, is written together with the NamedRefKey value.
            if (worksheet.Cells().Count > 0)
            {
                text = worksheet.Cells()[0].arlx();
                if (text != null && text != "")
                {
                    xmlWriter.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
                    xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, this.ExpandReferenceText(text));
                    xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, (string) IdMap[this.NamedRefKey]);
                    xmlWriter.WriteEndElement();
                }
            }
        }
        else if (cell.Kind() == ((ValueKind7) 2))
        {
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
            xmlWriter.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8), null, (string) IdMap[this.ShapeRefKey]);
        }
        // String == compares content, so the first matching comparison picks the key. A null name,
        // or a name that matches none of the five values, writes no named element, and the border
        // checks still run.
        name = elementName;
        if (name != null)
        {
            if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            {
                this.WriteNamedElement(cell.ShapeValue(), PrimaryRefKey);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            {
                this.WriteNamedElement(cell.ShapeValue(), SecondaryRefKey);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            {
                this.WriteNamedElement(cell.ShapeValue(), QuinaryRefKey);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            {
                this.WriteNamedElement(cell.ShapeValue(), TertiaryRefKey);
            }
            else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8))
            {
                this.WriteNamedElement(cell.ShapeValue(), QuaternaryRefKey);
            }
        }
        // A border whose aojb() value is ColorType 2 is left out; line and outline are tested
        // separately, so either one can appear alone.
        if (cell.LineBorder().aojb() != ((ColorType) 2))
        {
            this.WriteNamedValue(cell.LineBorder(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        if (cell.OutlineBorder().aojb() != ((ColorType) 2))
        {
            this.WriteNamedValue(cell.OutlineBorder(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        }
        // Closes the cell node element opened for this merged property.
        xmlWriter.WriteEndElement();
    }
}
