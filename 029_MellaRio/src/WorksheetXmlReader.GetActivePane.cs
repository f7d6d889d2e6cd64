/*
 * Reads parts of a spreadsheet package's XML into worksheet and chart objects. ReadChartSheet
 * walks a chartsheet element and hands each child element to a reader for that element.
 * ReadChartPart follows a relation id to a related part and then to the chart part, through
 * ReadChartRelations, which parses the chart with ChartParser. Each relation used is removed from
 * its collection once it has been read. The column and sheet-format readers copy attributes of the
 * current element onto the sheet and leave the reader back on that element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.XmlSerialization.Charts;

internal partial class WorksheetXmlReader
{
    /// <summary>
    /// Looks up the pane kind by its XML name in ActivePaneKind.ByName.
    /// </summary>
    private ActivePaneKind.ActivePane GetActivePane(string value)
    {
        return ActivePaneKind.ByName[value];
    }

    /// <summary>
    /// Maps the pane state string onto the window's two freeze flags: "frozen" sets both true,
    /// "frozenSplit" sets only IsFrozen, and "split" clears both. Any other string throws
    /// XmlException.
    /// </summary>
    private void ApplySheetLock(IWindowTwoRecord window, string value)
    {
        if (window == null)
            throw new ArgumentNullException("window");
        if (value == null)
            throw new ArgumentNullException("value");
        switch (value)
        {
            case "frozen":
                window.IsFrozen = true;
                window.IsFrozenNoSplit = true;
                break;
            case "frozenSplit":
                window.IsFrozen = true;
                window.IsFrozenNoSplit = false;
                break;
            case "split":
                window.IsFrozen = false;
                window.IsFrozenNoSplit = false;
                break;
            default:
                throw new XmlException();
        }
    }

    /// <summary>
    /// Reads a chartsheet element into the given chart, dispatching each child element by its local
    /// name and skipping any it does not handle.
    /// </summary>
    public void ReadChartSheet(XmlReader reader, XlsChart chart)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (chart == null)
            throw new ArgumentNullException("chart");

        // Skips leading nodes such as the XML declaration and whitespace, so the name check below
        // sees the root element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "chartsheet")
            throw new XmlException("Unexpected xml tag.");

        reader.Read();
        XlsPageSetupBase pageSetup = chart.PageSetupBase;
        // Marked as not valid before the children are read. The pageSetUpPr and headerFooter
        // branches save and restore this flag, so only the other readers can change it.
        pageSetup.IsSettingsNotValid = true;
        bool invalidate;

        // The loop ends at the first EndElement at this level, which is the chartsheet's closing
        // tag. The loop relies on each called reader moving past the element it reads.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    switch (reader.LocalName)
                    {
                        case "sheetPr":
                            ReadSheetProperties(reader, chart);
                            break;
                        case "sheetView":
                            ReadSheetViews(reader, chart);
                            break;
                        case "pageSetUpPr":
                            invalidate = pageSetup.IsSettingsNotValid;
                            ReadPageMargins(reader, (IPageSetupBase)chart.PageSetup, (IPageSetupTarget)new EmptyRelationSource());
                            pageSetup.IsSettingsNotValid = invalidate;
                            break;
                        case "pageSetup":
                            ReadPageSetup(reader, chart.PageSetupBase);
                            break;
                        case "headerFooter":
                            invalidate = pageSetup.IsSettingsNotValid;
                            ReadHeaderFooter(reader, chart.PageSetupBase);
                            pageSetup.IsSettingsNotValid = invalidate;
                            break;
                        case "chartPr":
                            ReadChartPart(reader, chart);
                            break;
                        case "legacyDrawing":
                            ReadInnerShapes(reader, chart);
                            break;
                        case "legacyDrawingHF":
                            ReadHeaderFooterShapes(reader, chart, null);
                            break;
                        case "picture":
                            ReadBackgroundImage(reader, chart, "picture");
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }
    }

    /// <summary>
    /// Resolves the chartPr relation id to a related part, reads the chart size from its xfrm
    /// element, then stops at the chart node and passes that reader on.
    /// </summary>
    private void ReadChartPart(XmlReader reader, XlsChart chart)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (chart == null)
            throw new ArgumentNullException("chart");
        if (reader.LocalName != "chartPr")
            throw new XmlException("Unexpected xml tag.");
        if (!reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
            throw new XmlException();

        string id = reader.Value;
        // The id is removed from the chart's relations before the null check, so a missing
        // relation is dropped and then raises XmlException.
        NamedFlag relation = chart.DataHolder.GetRelations()[id];
        chart.DataHolder.GetRelations().Remove(id);
        if (relation == null)
            throw new XmlException();

        relation.GetKey();
        WorkbookDataHolder dataHolder = chart.DataHolder.GetContext();
        string path = chart.DataHolder.GetPart().Name;
        string folder;
        // The folder of the chart's own part is the base used to resolve the relation's target.
        WorkbookDataHolder.SplitPath(path, out folder);
        XmlReader xmlReader = dataHolder.CreateRelationReader(relation, folder, out path);
        string relationsPath = WorkbookDataHolder.GetRelationsPath(path);
        RelationsCollection relationsCollection = dataHolder.LoadRelations(relationsPath);

        // Advances node by node until a node named "chart" is reached. An xfrm element found on
        // the way sets Width and Height from its ext child.
        while (xmlReader.LocalName != "chart")
        {
            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == "xfrm")
            {
                Size chartSize = ReadSize(xmlReader);
                chart.Width = chartSize.Width;
                chart.Height = chartSize.Height;
            }
            else
            {
                xmlReader.Read();
            }
        }
        ReadChartRelations(xmlReader, chart, relationsCollection, dataHolder, path);
    }

    /// <summary>
    /// Moves forward to the next node named "ext" and reads its offset size there.
    /// </summary>
    private Size ReadSize(XmlReader reader)
    {
        while (reader.LocalName != "ext")
        {
            reader.Read();
        }
        return ReadOffsetSize(reader);
    }

    /// <summary>
    /// Expects the reader to sit on the chart element. It takes that element's relation id, opens
    /// the chart part relative to itemPath's folder, and parses it.
    /// </summary>
    private void ReadChartRelations(XmlReader reader, XlsChart chart, RelationsCollection relations, WorkbookDataHolder dataHolder, string itemPath)
    {
        if (!reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
            throw new XmlException();

        string referenceId = reader.Value;
        NamedFlag relation = relations[referenceId];
        string folder;
        WorkbookDataHolder.SplitPath(itemPath, out folder);
        string file;
        XmlReader xmlReader = dataHolder.CreateRelationReader(relation, folder, out file);
        string relationsPath = WorkbookDataHolder.GetRelationsPath(file);
        RelationsCollection chartRelations = dataHolder.LoadRelations(relationsPath);

        // The chart part's relations are copied into chart.Relations, together with their
        // ItemPath, only when that part has a relations file.
        if (chartRelations != null)
        {
            foreach (KeyValuePair<string, NamedFlag> pair in chartRelations)
            {
                chart.Relations[pair.Key] = pair.Value;
            }
            chart.Relations.ItemPath = chartRelations.ItemPath;
        }

        ChartParser parser = new ChartParser(aprt);
        parser.ParseChart(xmlReader, chart, chartRelations);
        // Records itemPath as processed, with a null value, then drops the used id from the
        // relations passed in.
        dataHolder.GetProcessedItems()[itemPath] = null;
        relations.Remove(referenceId);
    }

    /// <summary>
    /// Copies the sheet format attributes of the current element onto the sheet.
    /// </summary>
    private void ReadColumnInfo(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (reader.MoveToAttribute("defaultRowHeight"))
        {
            sheet.DefaultRowHeight = XmlConvert.ToDouble(reader.Value);
        }
        // Reset first, so a missing customHeight attribute leaves the sheet at false rather than
        // at an earlier value.
        sheet.CustomHeight = false;
        if (reader.MoveToAttribute("customHeight"))
        {
            sheet.CustomHeight = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("outlineLevelCol"))
        {
            sheet.OutlineLevelColumn = XmlConvert.ToByte(reader.Value);
        }
        if (reader.MoveToAttribute("outlineLevelRow"))
        {
            sheet.OutlineLevelRow = XmlConvert.ToByte(reader.Value);
        }
        if (reader.MoveToAttribute("baseColWidth"))
        {
            sheet.BaseColumnWidth = XmlConvert.ToInt16(reader.Value);
            // A nonzero base width is also turned into a default column width. It is scaled to
            // 1/256 units, passed through FileWidthToColumnWidth, and scaled back. For example, 8
            // becomes 2048 before the conversion.
            if (sheet.BaseColumnWidth != 0)
            {
                double baseWidth = XmlConvert.ToDouble(reader.Value);
                int width = (int)Math.Round(baseWidth * 256d);
                width = sheet.FileWidthToColumnWidth(width);
                sheet.DefaultColumnWidth = width / 256d;
            }
        }
        // Read after baseColWidth, so an explicit defaultColWidth overrides the width derived
        // above. For example, 8.43 × 256 = 2158.08, which rounds to 2158 before the conversion.
        if (reader.MoveToAttribute("defaultColWidth"))
        {
            double defaultWidth = XmlConvert.ToDouble(reader.Value);
            int width = (int)Math.Round(defaultWidth * 256d);
            width = sheet.FileWidthToColumnWidth(width);
            sheet.DefaultColumnWidth = width / 256d;
        }
        if (reader.MoveToAttribute("thickBottom"))
        {
            sheet.IsThickBottom = XmlConvert.ToBoolean(reader.Value);
        }
        if (reader.MoveToAttribute("thickTop"))
        {
            sheet.IsThickTop = XmlConvert.ToBoolean(reader.Value);
        }
        // Returns the reader from the last attribute to the element, so the caller can continue
        // reading from there.
        reader.MoveToElement();
    }

    private void ReadSheetFormat(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        // When the element has a zeroHeight attribute, the sheet takes its value and
        // DefaultRowHeightFlag is cleared on the page setup.
        if (reader.MoveToAttribute("zeroHeight"))
        {
            sheet.IsZeroHeight = XmlConvert.ToBoolean(reader.Value);
            (sheet.PageSetup as XlsPageSetup).DefaultRowHeightFlag = false;
        }
        reader.MoveToElement();
    }

    /// <summary>
    /// Does nothing unless the reader is on a cols element. Otherwise it passes each child element
    /// to ReadMergedRange and steps over other nodes.
    /// </summary>
    public void ReadColumns(XmlReader reader, XlsWorksheet sheet)
    {
        if (reader == null)
            throw new ArgumentNullException("reader");
        if (sheet == null)
            throw new ArgumentNullException("sheet");

        if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "cols")
            return;

        reader.Read();
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            switch (reader.NodeType)
            {
                case XmlNodeType.Element:
                    ReadMergedRange(reader, sheet);
                    break;
                default:
                    reader.Read();
                    break;
            }
        }
        // Consumes the closing cols tag, so the caller resumes at the next sibling.
        reader.Read();
    }
}
