internal partial class SheetXmlWriter10
{
    #region Methods

    /// <summary>
    /// Writes one enclosing element and then its child sections in a fixed sequence; the order of
    /// calls below is the order the sections appear in the output, so moving a call moves its
    /// element. Each child writer takes the next value of idCounter for its own id, so the order
    /// also decides which section gets which id.
    /// </summary>
    void WriteWorksheet()
    {
        writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.Diagonal"));

        // The keys returned by WriteEntryTree are kept in fields for later use by other members of
        // this class.
        nodeTypeNameA = WriteEntryTree(sheet.pun().Glow());
        mergeKey = WriteEntryTree(sheet.puo().Glow());

        // selectionKey is assigned only when this check passes; otherwise it keeps whatever value
        // it already held.
        if (sheet.pvz())
        {
            selectionKey = WriteEntryTree(sheet.pur().Glow());
        }

        WriteSheetView();

        // The key passed here is the one under which WriteSheetItem records the generated id, and
        // only if the item has content.
        WriteSheetItem(sheet.pui(), printTitlesKey);

        WriteRowItems();

        WriteChartLegend();

        WriteSheetItems();

        WriteCellContent();

        WriteExtensionList();

        WriteSheetPart();

        writer.WriteEndElement();
    }

    /// <summary>
    /// Always writes one element, with no condition, and records its id under sheetRelationKey.
    /// Color, fill and text settings come from the object returned by sheet.pum().
    /// </summary>
    private void WriteSheetView()
    {
        System.Drawing.Color color = sheet.pum().GetLayer().mxe();
        ElementRecord fillStyle = sheet.pum().GetSurface();
        sheet.pum().GetLayer().mxi().aygw();
        writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.Diagonal"));
        // The pre-increment makes each generated id unique within this writer: if idCounter is 4,
        // the attribute becomes DefaultTexts.Text followed by "5".
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Diagonal"), spr3158.spr1854("BIFF8.Border.Diagonal"), null, DefaultTexts.Text + ++idCounter);
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Diagonal"), spr3158.spr1854("BIFF8.Border.Diagonal"), null, spr3158.spr1854("BIFF8.Border.Diagonal"));

        this.WriteTextProperties(color, fillStyle, sheet.pum().GetLayer().mxi());

        writer.WriteEndElement();

        // Reads idCounter again after the nested writes, so the recorded id is the counter's value
        // at this point, which matches the attribute written above as long as the nested calls
        // leave the counter alone.
        attributeValues.Add(sheetRelationKey, DefaultTexts.Text + idCounter);
    }

    /// <summary>
    /// When HasContent reports no content, nothing is written, idCounter is not advanced and no
    /// entry is added under key. Otherwise the element carries both the text properties and a font
    /// element built from item.BuildDisplay().
    /// </summary>
    private void WriteSheetItem(TextBlock2 item, string key)
    {
        if (this.HasContent(item))
        {
            FontInfo2 font = item.BuildDisplay();
            ElementRecord fillStyle = item.GetSurface();
            System.Drawing.Color color = item.GetLayer().mxe();
            writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.Diagonal"));
            writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Diagonal"), spr3158.spr1854("BIFF8.Border.Diagonal"), null, DefaultTexts.Text + ++idCounter);
            writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Diagonal"), spr3158.spr1854("BIFF8.Border.Diagonal"), null, spr3158.spr1854("BIFF8.Border.Diagonal"));
            this.WriteTextProperties(color, fillStyle, item.GetLayer().mxi());
            this.WriteFontElement(font);
            writer.WriteEndElement();
            attributeValues.Add(key, DefaultTexts.Text + idCounter);
        }
    }

    /// <summary>
    /// Writes nothing and consumes no id when sheet.puz() is false. Otherwise it reads color, fill
    /// and font from the object returned by sheet.put() and records the id under
    /// backgroundRelationKey.
    /// </summary>
    void WriteRowItems()
    {
        BinaryPart font;
        System.Drawing.Color color;
        ElementRecord fillStyle;
        FontInfo2 nativeFont;

        if (!sheet.puz())
        {
            return;
        }

        font = sheet.put();
        color = font.GetLayer().mxe();
        fillStyle = font.GetSurface();
        nativeFont = font.BuildDisplay();

        writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.Footer"));
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Footer"), spr3158.spr1854("BIFF8.Border.Footer"), null, DefaultTexts.Text + ++idCounter);
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Footer"), spr3158.spr1854("BIFF8.Border.Footer"), null, spr3158.spr1854("BIFF8.Border.Footer"));

        // The extra child element, with its single fixed attribute, is written only for an
        // auto-sized object. It comes before the text properties and the font.
        if (sheet.put().GetIsAutoSized())
        {
            writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.Footer"));
            writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.Footer"), spr3158.spr1854("BIFF8.Border.Footer"), null, spr3158.spr1854("BIFF8.Border.Footer"));
            writer.WriteEndElement();
        }

        this.WriteTextProperties(color, fillStyle, font.GetLayer().mxi());
        this.WriteFontElement(nativeFont);
        writer.WriteEndElement();
        attributeValues.Add(backgroundRelationKey, DefaultTexts.Text + idCounter);
    }

    /// <summary>
    /// Always written. The category element is emitted before the text properties, and the id is
    /// stored under RootKey.
    /// </summary>
    void WriteChartLegend()
    {
        ViewNode text = sheet.pul();
        writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.GradientColor"));
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.GradientColor"), spr3158.spr1854("BIFF8.Border.GradientColor"), null, DefaultTexts.Text + ++idCounter);
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.GradientColor"), spr3158.spr1854("BIFF8.Border.GradientColor"), null, spr3158.spr1854("BIFF8.Border.GradientColor"));

        this.WriteCategoryElement();

        this.WriteTextProperties(sheet.pul().GetLayer().mxe(), sheet.pul().GetSurface(), text.GetLayer().mxi());
        writer.WriteEndElement();

        attributeValues.Add(RootKey, DefaultTexts.Text + idCounter);
    }

    /// <summary>
    /// Emits one group of elements per entry, or nothing at all when entries is null. The loop
    /// bound comes from entries.PageListView().Count, but each entry is read from
    /// sheet.puh().aicp(index), so the code needs the second source to hold at least that many
    /// entries.
    /// </summary>
    private void WriteCellContent()
    {
        if (entries != null)
        {
            int count = entries.PageListView().Count;
            int index = 0;
            // These locals are declared once and reassigned on each pass. Each one is read only
            // right after its assignment in the same pass, so no value carries over between
            // entries.
            string dataType = null;
            string functionLabel = null;
            string token = null;
            while (index < count)
            {
                CellEntry rtf = sheet.puh().aicp(index);
                writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, DefaultTexts.Text + ++idCounter);
                writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                // Inner element whose attributes are all optional. Each one is written only when
                // its source value differs from its default.
                writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                // A zero number format index or a zero indent level leaves the attribute out
                // entirely.
                if (rtf.NumberFormatIndex != 0)
                {
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, rtf.NumberFormatIndex.ToString());
                }
                if (rtf.IndentLevel != 0)
                {
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, rtf.IndentLevel.ToString());
                }
                // ToDataTypeText returns null for any alignment it does not map, and in that case
                // no attribute is written.
                dataType = this.ToDataTypeText(rtf.Alignment);
                if (dataType != null)
                {
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, dataType);
                }
                functionLabel = SpreadsheetHelpers.GetFunctionLabel(rtf.FormatProperties().Kind, rtf.IndexOfSelf);
                if (functionLabel != spr3158.spr1854("BIFF8.Border.HeaderFooter"))
                {
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, functionLabel);
                }
                // Size attributes are written only for a kind that is neither Bold nor 0. Both
                // measured values come from PixelsToCentimeters applied to the font size, with a
                // unit suffix appended.
                if (rtf.FormatProperties().Kind != FontWeight.Bold && rtf.FormatProperties().Kind != 0)
                {
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, spr3158.spr1854("BIFF8.Border.HeaderFooter"));

                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null,
                        (SpreadsheetHelpers.PixelsToCentimeters(rtf.FormatProperties().FontSize).ToString() + spr3158.spr1854("Border.Left.Value")));

                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null,
                        (SpreadsheetHelpers.PixelsToCentimeters(rtf.FormatProperties().FontSize).ToString() + spr3158.spr1854("Border.Left.Value")));
                }
                // This gives four cases: enabled and read-only, enabled only, and read-only only
                // each write one attribute, while neither writes nothing.
                if (rtf.MergeRegion().EnabledEffective())
                {
                    if (rtf.MergeRegion().ReadOnlyEffective())
                    {
                        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                    }
                    else
                    {
                        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                    }
                }
                else if (rtf.MergeRegion().ReadOnlyEffective())
                {
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                }
                // A token is looked up only when the kind is explicitly set and known. Even then,
                // a null token from ParseToken adds no attribute.
                if (!rtf.MergeRegion().kindIsDefault && rtf.MergeRegion().Kind() != RecordKind3.Unknown)
                {
                    token = EnumTextConverter2.ParseToken(rtf.MergeRegion().Kind(), rtf.CurrentRecord().Kind());
                    if (token != null)
                    {
                        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooter"), spr3158.spr1854("BIFF8.Border.HeaderFooter"), null, token);
                    }
                }
                // A nonzero border is written as two nested elements around its display name as
                // text.
                if (rtf.MergeRegion().HasBorder() && rtf.MergeRegion().Border() != 0)
                {
                    string text = CellTokenMapper.ToDisplayName(rtf.MergeRegion().Border());
                    writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                    writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HeaderFooter"));
                    writer.WriteString(text);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                // Closes the inner element, so the text properties that follow belong to the
                // entry's outer element.
                writer.WriteEndElement();
                CellItem cellItem = null;
                // The color comes from the matching list item's ErrorBarsRef only when the entry
                // has a formula value and the item is non-null. In every other case it falls back
                // to FormatData().mxe().
                if (rtf.HasFormulaValue)
                {
                    cellItem = entries.PageListView().GetItem(index);
                }
                if (cellItem != null)
                {
                    this.WriteTextProperties(cellItem.ErrorBarsRef().Color, rtf.MaxBound, rtf.FormatData().mxi());
                }
                else
                {
                    this.WriteTextProperties(rtf.FormatData().mxe(), rtf.MaxBound, rtf.FormatData().mxi());
                }
                writer.WriteEndElement();
                // The key appends the loop index to ItemPrefix, so entry 2 is stored under
                // ItemPrefix followed by "2".
                attributeValues.Add(ItemPrefix + index, DefaultTexts.Text + idCounter);
                // Runs are written after the outer element is closed, so they appear as siblings
                // that follow the entry rather than as its children.
                this.WriteRangeList(rtf, index);
                index++;
            }
        }
    }

    /// <summary>
    /// Writes one element per text run whose style differs from the run just before it. A null run
    /// list or a TotalCount below 1 produces no output.
    /// </summary>
    private void WriteRangeList(CellEntry entry, int entryIndex)
    {
        ItemList4 runs = entry.TextRun();
        if (runs != null && runs.TotalCount >= 1)
        {
            int count = runs.TotalCount;
            int index = 0;
            TabState previous = null;
            while (index < count)
            {
                TabState current = runs[index];
                // previous is updated even when a run is skipped, so each run is compared with its
                // immediate predecessor and not with the last run that was written. Whether the
                // first run is written depends on how HasDifferentStyle treats a null previous.
                if (this.HasDifferentStyle(previous, current))
                {
                    writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HeaderFooterFont"));
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooterFont"), spr3158.spr1854("BIFF8.Border.HeaderFooterFont"), null, DefaultTexts.Text + ++idCounter);
                    writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooterFont"), spr3158.spr1854("BIFF8.Border.HeaderFooterFont"), null, spr3158.spr1854("BIFF8.Border.HeaderFooterFont"));
                    // The count child is emitted only for a nonzero ItemCount, which is the only
                    // case in which WriteCellValue is called.
                    if (current.ItemCount() != 0)
                    {
                        this.WriteCellValue(current);
                    }
                    this.WriteTextProperties(current.Anchor().mxe(), current.Bounds(), current.Anchor().mxi());
                    writer.WriteEndElement();
                    // The key combines CellPrefix, the entry index and the run index, so ids
                    // recorded for runs are tied to their parent entry.
                    attributeValues.Add(CellPrefix + entryIndex + index, DefaultTexts.Text + idCounter);
                }
                previous = current;
                index++;
            }
        }
    }

    /// <summary>
    /// Writes a single empty element whose one attribute is the run's ItemCount as an
    /// invariant-culture string.
    /// </summary>
    private void WriteCellValue(TabState run)
    {
        writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HeaderFooterFont"));
        writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HeaderFooterFont"), spr3158.spr1854("BIFF8.Border.HeaderFooterFont"), null, EnumTextConverter2.ToInvariantString(run.ItemCount()));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Head and HeadEnd share one result, and Arrow and ArrowEnd share another. Every other kind
    /// returns null, which callers treat as "omit the attribute".
    /// </summary>
    private string ToDataTypeText(TypeKind kind)
    {
        switch (kind)
        {
            default:
                return null;
            case TypeKind.Head:
            case TypeKind.HeadEnd:
                return spr3158.spr1854("BIFF8.Border.Head");
            case TypeKind.Body:
                return spr3158.spr1854("BIFF8.Border.Body");
            case TypeKind.Arrow:
            case TypeKind.ArrowEnd:
                return spr3158.spr1854("BIFF8.Border.Arrow");
        }
    }

    /// <summary>
    /// Written only when sheet.pvk() is non-null. Color, fill and text settings all come from that
    /// one object, and the id is recorded under HeaderKey.
    /// </summary>
    void WriteExtensionList()
    {
        if (sheet.pvk() != null)
        {
            writer.WriteStartElement(spr3158.spr1854("BIFF8.Border.HorizontalPageBreak"));
            writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HorizontalPageBreak"), spr3158.spr1854("BIFF8.Border.HorizontalPageBreak"), null, DefaultTexts.Text + ++idCounter);
            writer.WriteAttributeString(spr3158.spr1854("BIFF8.Border.HorizontalPageBreak"), spr3158.spr1854("BIFF8.Border.HorizontalPageBreak"), null, spr3158.spr1854("BIFF8.Border.HorizontalPageBreak"));
            this.WriteTextProperties(sheet.pvk().mxe(), sheet.pvk().mxq(), sheet.pvk().mxi());
            writer.WriteEndElement();
            attributeValues.Add(HeaderKey, DefaultTexts.Text + idCounter);
        }
    }

    #endregion
}
