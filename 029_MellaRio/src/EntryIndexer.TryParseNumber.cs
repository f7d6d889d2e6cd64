/*
 * Part of EntryIndexer that turns parsed workbook data (cell values, palette colors, series
 * formulas and drawing-object cell formats) into calls on output writers and layouts. Cell values
 * become display text through number formats resolved from RenderSettings, and date-kind values
 * are first converted to DateTime. Formula argument lists are read into ArrayLists and passed to
 * series as item or value arrays. Styling helpers hand fills and lines to WriteBorder and
 * WriteTextRun, so these methods mostly fan data out to other members of the class.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal partial class EntryIndexer : IDisposable
{
    /// <summary>
    /// Builds display text for a cell. Empty or null values keep their own text, and otherwise a
    /// format string is resolved and applied through ResolveByName.
    /// </summary>
    private string ResolveCellText(CellValue2 cellValue)
    {
        // For kind qyo the value is treated as a serial number and converted to a DateTime before
        // formatting.
        if (cellValue.ValueKind == ValueKind8.qyo)
        {
            if (cellValue.Value == null || cellValue.GetText() == "")
            {
                return cellValue.GetText();
            }
            double num = 0.0;
            // If the boxed value is not a double the cast throws, and the raw cell text is
            // returned unformatted.
            try
            {
                num = (double)cellValue.Value;
            }
            catch
            {
                return cellValue.GetText();
            }
            string text = cellValue.Text;
            // The cell's own format text wins, and the Position lookup is used only when that text
            // is empty and Position is nonzero.
            if ((text == null || text == "") && cellValue.Position != 0)
            {
                text = RenderSettings.Document().Settings().GetFormat(cellValue.Position);
            }
            DateTime value = FormatDetector.ToDateTimeValue(num, Sheet.ptj().jvg().Document().xip());
            // An empty format is passed as null, so ResolveByName never receives an empty string.
            if (text == "")
            {
                text = null;
            }
            StyledText styledText = RenderSettings.Document().Settings().ResolveByName(text, value, false);
            return styledText.Text();
        }
        if (cellValue.Value == null || cellValue.GetText() == "")
        {
            return cellValue.GetText();
        }
        string format = cellValue.Text;
        if ((format == null || format == "") && cellValue.Position != 0)
        {
            format = RenderSettings.Document().Settings().GetFormat(cellValue.Position);
        }
        if (format == "")
        {
            format = null;
        }
        StyledText styled = RenderSettings.Document().Settings().ResolveByName(format, cellValue.Value, false);
        return styled.Text();
    }

    /// <summary>
    /// Reports whether the cell holds a usable number, with the result in number. Kind qyp always
    /// reports true, falling back to 0.0 when conversion throws. Kind qyt reports false. Any kind
    /// not listed reports true with 0.0.
    /// </summary>
    private bool TryParseNumber(CellValue2 cellValue, out double number)
    {
        switch (cellValue.ValueKind)
        {
            case ValueKind8.qyp:
                try
                {
                    number = Convert.ToDouble(cellValue.Value);
                }
                catch
                {
                    number = 0.0;
                }
                return true;
            case ValueKind8.qyo:
            case (ValueKind8)4:
                if (cellValue.GetText() == "")
                {
                    number = 0.0;
                    return false;
                }
                number = Convert.ToDouble(cellValue.Value);
                return true;
            case ValueKind8.qyt:
                number = 0.0;
                return false;
            default:
                number = 0.0;
                return true;
        }
    }

    /// <summary>
    /// Linear reverse lookup: returns the key of the first entry whose value Equals the argument,
    /// or null when none matches.
    /// </summary>
    private object FindKeyByValue(Hashtable table, object value)
    {
        foreach (DictionaryEntry item in table)
        {
            if (!item.Value.Equals(value))
            {
                continue;
            }
            return item.Key;
        }
        return null;
    }

    /// <summary>
    /// When CanRender is set, up to 12 colors are copied from the workbook settings. Any slots
    /// beyond the source length stay as default Color values.
    /// </summary>
    private void FillColorPalette(Workbook2 workbook)
    {
        if (CanRender)
        {
            ColorSetting2[] array = workbook.adai.ayox;
            Color[] array3 = new Color[12];
            for (int k = 0; k < array3.Length && k < array.Length; k++)
            {
                array3[k] = array[k].GetColor();
            }
            Output.SetPalette(array3);
            return;
        }
        SortedList sortedList = workbook.Sheets().rgk().IndexedColors();
        // Entries 0 to 7 are skipped, so the palette has Count minus 8 slots. Entries from 24
        // onward are placed first, then entries 8 to 23.
        Color[] array2 = new Color[sortedList.Count - 8];
        int num = 0;
        for (int i = 24; i < sortedList.Count; i++)
        {
            int num2 = (int)sortedList[i];
            // Each stored int packs red in the low byte, green in the second byte and blue in the
            // third. For example 0x00336699 gives r=0x99, g=0x66, b=0x33.
            int r = num2 & 0xFF;
            int g = (num2 & 0xFF00) >> 8;
            int b = (num2 & 255 << 16) >> 16;
            array2[num++] = Color.FromArgb(r, g, b);
        }
        for (int j = 8; j < 24; j++)
        {
            int num3 = (int)sortedList[j];
            int r2 = num3 & 0xFF;
            int g2 = (num3 & 0xFF00) >> 8;
            int b2 = (num3 & 255 << 16) >> 16;
            array2[num++] = Color.FromArgb(r2, g2, b2);
        }
        Output.SetPalette(array2);
    }

    private void WriteRunProperties(ShapeStyle7 style, IStreamReader reader)
    {
        // Scale is FontSize times rii divided by 72, rounded half up by adding 0.5 before
        // truncating. With FontSize 10 and rii 96 this gives 13.33 + 0.5 = 13.83, which becomes
        // 13.
        if (!style.isValid)
        {
            reader.SetScale((int)(style.FontSize * RenderSettings.Sheets().rii() / 72f + 0.5f));
        }
        reader.SetFormat(Formatter.ToPatternKind(style.Kind));
        ElementRecord fill = style.GetFill();
        if (fill != null)
        {
            WriteBorder(fill, reader.Layout());
        }
        ShapeColorFormat line = style.GetLine();
        if (line != null)
        {
            WriteTextRun(line, reader.Host());
        }
    }

    /// <summary>
    /// The font and fill parts are written only when they already exist, so an absent part produces
    /// no output.
    /// </summary>
    private void WriteNodeChildren(WorkbookPartHost host, ITextLayout layout)
    {
        if (host.ExistingFontPart() != null)
        {
            WriteTextRun(host.FontPart, layout.GetBrushHost());
        }
        if (host.ExistingFillPart() != null)
        {
            WriteBorder(host.FillPart, layout.GetBorderWriter());
        }
    }

    /// <summary>
    /// A single value is repeated once per TextRun entry. For example, one value with TotalCount 5
    /// yields five copies. Otherwise every value is copied in order.
    /// </summary>
    private ArrayList CollectArgumentValues(CellEntry entry, FormulaBase formula)
    {
        bool flag = false;
        ArrayList arrayList = formula.ReadValues(true, HasContent, ref flag);
        ArrayList arrayList2 = new ArrayList();
        if (arrayList.Count == 1)
        {
            int num = entry.TextRun().TotalCount;
            object value = ((CellValue2)arrayList[0]).Value;
            for (int i = 0; i < num; i++)
            {
                arrayList2.Add(value);
            }
            return arrayList2;
        }
        for (int j = 0; j < arrayList.Count; j++)
        {
            object value2 = ((CellValue2)arrayList[j]).Value;
            arrayList2.Add(value2);
        }
        return arrayList2;
    }

    /// <summary>
    /// Bounds, scale and kind are set first. When formulas are processed, the Bounds call here may
    /// later be overwritten with StepKind2 value 1.
    /// </summary>
    private void WriteCellFormat(CellFormulaSettings settings, SeriesBase series)
    {
        series.Bounds(Formatter.ToEdgeKind(settings.Kind));
        series.SetScale(settings.Width);
        series.Kind(Formatter.ToAlignKind(settings.Alignment));
        if (settings.Kind == 0)
        {
            if (settings.Alignment == 0 || settings.Alignment == (ValueKind9)1)
            {
                // A formula with external links is not evaluated. Instead the series bounds are
                // switched to StepKind2 value 1 and no items are set.
                FormulaBase arrayFormula = settings.ArrayFormula;
                if (arrayFormula.HasExternalLinks)
                {
                    series.Bounds((StepKind2)1);
                }
                else
                {
                    ArrayList arrayList = CollectArgumentValues(settings.Sheet, arrayFormula);
                    if (arrayList != null)
                    {
                        series.SetItems(arrayList.ToArray());
                    }
                }
            }
            // The same check then feeds the main Formula into SetValues, while the ArrayFormula
            // above fills SetItems.
            if (settings.Alignment == 0 || settings.Alignment == (ValueKind9)1)
            {
                FormulaBase formula = settings.Formula;
                if (formula.HasExternalLinks)
                {
                    series.Bounds((StepKind2)1);
                }
                else
                {
                    ArrayList arrayList2 = CollectArgumentValues(settings.Sheet, formula);
                    if (arrayList2 != null)
                    {
                        series.SetValues(arrayList2.ToArray());
                    }
                }
            }
        }
        series.IsEmpty(settings.Enabled);
        WriteBorder(settings, series.Border());
    }

    private void WriteDrawingObject(CellFormat3 cell, IWorkbookStream stream, FunctionId function)
    {
        // A locked cell gets an empty caption and returns early, skipping every flag, anchor,
        // layout and text setting below.
        if (cell.Locked())
        {
            stream.SetCaption("");
            return;
        }
        if (!cell.Visible())
        {
            if (cell.Digest() != null)
            {
                stream.SetCaption(cell.Digest());
                if (cell.Children() != null)
                {
                    bool written = false;
                    // With several children, the rich-text runs are written first, and their
                    // result decides whether the first child's font is also applied.
                    if (cell.Children().Count > 1)
                    {
                        written = WriteRichTextRuns(cell.Children(), cell.Digest(), stream.Pages());
                    }
                    if (written || cell.Children().Count == 1)
                    {
                        CellReference cellReference = (CellReference)cell.Children()[0];
                        stream.GetLayout().SetFont(CreateFont(cellReference.Target()));
                        Color empty = cellReference.Target().Color();
                        if (!empty.IsEmpty)
                        {
                            Color y = cellReference.Target().Color();
                            // A color with zero alpha is made opaque by OR-ing 0xFF000000 into its
                            // ARGB value, so the RGB channels are kept and the text does not
                            // vanish.
                            if (y.A != 0)
                            {
                                stream.GetLayout().SetColor(y);
                            }
                            else
                            {
                                ITextLayout textLayout = stream.GetLayout();
                                textLayout.SetColor(Color.FromArgb(y.ToArgb() | (-16777216)));
                            }
                        }
                    }
                }
            }
            else
            {
                stream.SetCaption("");
            }
        }
        stream.SetIsModified(cell.IsLockedResolved());
        stream.SetIsExpanded(cell.IsHoveredResolved());
        stream.SetIsDirty(cell.ReadOnlyEffective());
        stream.SetIsBusy(cell.FrozenEffective());
        stream.SetIsLocked(cell.EnabledEffective());
        stream.SetIsHidden(cell.RequiredEffective());
        stream.SetMode(Formatter.ToLevelKind(cell.Border2()));
        // A cell whose kind is not default maps its own kind to the anchor. Otherwise the anchor
        // comes from classifying the FunctionId.
        if (!cell.kindIsDefault)
        {
            stream.SetAnchor(Formatter.ToShapeKind(cell.Kind()));
        }
        else
        {
            stream.SetAnchor(ClassifyToken(function));
        }
        WriteStyleProperties(cell, stream.GetLayout());
        // With no display and index -1, a cell owned by a TabState borrows font and color from its
        // entry's merge region, if that region has either.
        if (cell.ResolveDisplay() == null && cell.GetIndex() == -1 && cell.Owner3() is TabState)
        {
            TabState tabState = (TabState)cell.Owner3();
            CellEntry cellEntry = tabState.Context();
            if (cellEntry.MergeRegion().ResolveDisplay() != null || cellEntry.MergeRegion().GetIndex() != -1)
            {
                stream.GetLayout().SetFont(CreateFont(cellEntry.MergeRegion().BuildDisplay()));
                Color vjs = cellEntry.MergeRegion().BuildDisplay().Color();
                if (!vjs.IsEmpty)
                {
                    Color color = cellEntry.MergeRegion().BuildDisplay().Color();
                    if (color.A != 0)
                    {
                        stream.GetLayout().SetColor(color);
                    }
                    else
                    {
                        ITextLayout textLayout2 = stream.GetLayout();
                        textLayout2.SetColor(Color.FromArgb(color.ToArgb() | (-16777216)));
                    }
                }
            }
        }
        stream.SetIsActive(cell.AutoSize());
        // A format string is written only for cells that are not auto-sized. A nonzero Position
        // takes precedence over the cell's own text.
        if (!cell.AutoSize())
        {
            if (cell.Position() != 0)
            {
                stream.SetText(RenderSettings.Document().Settings().GetFormat(cell.Position()));
            }
            else if (cell.get_Text() != null && cell.get_Text() != "")
            {
                stream.SetText(cell.get_Text());
            }
        }
        stream.SetIndex(cell.Index2());
        stream.SetHorizontalAlign(Formatter.ToWeightKind(cell.Alignment()));
        stream.SetVerticalAlign(Formatter.ToWeightKind(cell.VerticalAlignment()));
        // Dirty cells write their edge positions with the child-container flag set. Otherwise,
        // cells with a margin write margin values with the flag cleared.
        if (cell.GetIsDirty())
        {
            stream.GetLayout().SetChildContainer(true);
            stream.GetLayout().SetLeft(cell.GetLeft());
            stream.GetLayout().SetTop(cell.GetTop());
            stream.GetLayout().SetBottom(cell.GetBottom());
            stream.GetLayout().SetRight(cell.GetRight());
        }
        else if (cell.GetHasMargin())
        {
            stream.GetLayout().SetChildContainer(false);
            stream.GetLayout().SetLeft(cell.GetMarginLeft());
            stream.GetLayout().SetTop(cell.GetMarginTop());
            stream.GetLayout().SetBottom(cell.GetMarginRight());
            stream.GetLayout().SetRight(cell.GetMarginBottom());
        }
    }
}
