/*
 * Reads parts of a chart's XML into an XlsChart: the field button flags, print settings, the pivot
 * source reference, the chart body and its 3D view. Most readers first check that the reader is on
 * their expected start element, step into its children and pick a handler by local name. Unknown
 * nodes are read past or skipped, and the closing tag is consumed at the end. The pivot source
 * reader finds the referenced pivot table by parsing the sheet and table name out of the
 * reference, then turns the button flags off. The chart body reader keeps the 3D settings in a
 * record during its loop and applies them to the chart only after the element is finished.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Sets one of five button flags to true for each recognized child that carries an
        /// attribute of the same name. The attribute's value is never inspected, so its presence
        /// alone turns the flag on.
        /// </summary>
        private void ReadChartButtons(XmlReader reader, XlsChart chart)
        {
            string name;
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            if (reader.LocalName != ("General"))
                throw new XmlException("Unexpected xml tag.");
            // Steps from the start tag to its first child; the loop then runs until an end tag is
            // current.
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                    continue;
                }
                if ((name = reader.LocalName) == null)
                {
                    reader.Read();
                    continue;
                }
                if (name == ("subtotalHiddenItems"))
                {
                    // MoveToAttribute leaves the reader on an attribute node, so the next pass
                    // takes the non-element branch and its Read moves on from the element. A child
                    // without the attribute is read past directly.
                    if (reader.MoveToAttribute(("subtotalHiddenItems")))
                        chart.DisplayAxisFieldButtons = true;
                    else
                        reader.Read();
                    continue;
                }
                if (name == ("showMeasureInDataHeaders"))
                {
                    if (reader.MoveToAttribute(("showMeasureInDataHeaders")))
                        chart.DisplayValueFieldButtons = true;
                    else
                        reader.Read();
                    continue;
                }
                if (name == ("dispNameHeader"))
                {
                    if (reader.MoveToAttribute(("dispNameHeader")))
                        chart.ShowReportFilterFieldButtons = true;
                    else
                        reader.Read();
                    continue;
                }
                if (name == ("showSeriesDropDown"))
                {
                    if (reader.MoveToAttribute(("showSeriesDropDown")))
                        chart.DisplayLegendFieldButtons = true;
                    else
                        reader.Read();
                    continue;
                }
                if (name == ("showDataDropDown"))
                {
                    if (reader.MoveToAttribute(("showDataDropDown")))
                        chart.DisplayEntireFieldButtons = true;
                    else
                        reader.Read();
                    continue;
                }
                reader.Read();
            }
            // Consumes the closing tag only when its local name matches, and otherwise leaves the
            // position unchanged.
            if (reader.LocalName == ("General"))
                reader.Read();
        }

        /// <summary>
        /// Hands each child of the print settings element to the worksheet reader routines, so
        /// charts and worksheets share page setup parsing. The chart's PageSetup is fetched once,
        /// and it must be an XlsPageSetupBase for the page setup and header/footer children, or the
        /// cast throws InvalidCastException.
        /// </summary>
        private void ReadChartPageSetup(XmlReader reader, XlsChart chart, RelationsCollection relations)
        {
            NullWriteContext context;
            IPageSetupBase pageSetup;
            string name;
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            if (reader.LocalName != ("printSettings"))
                throw new XmlException();
            // A write context that produces no output is passed to margin reading.
            context = new NullWriteContext();
            // An empty element has no children and no end tag, so returning here leaves the reader
            // on the element itself and the caller must advance.
            if (reader.IsEmptyElement)
                return;
            reader.Read();
            pageSetup = chart.PageSetup;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Skip moves past the whole node including its subtree, unlike Read, so
                    // unknown elements are never descended into.
                    reader.Skip();
                    continue;
                }
                if ((name = reader.LocalName) == null)
                {
                    reader.Skip();
                    continue;
                }
                if (name == ("printOptions"))
                    WorksheetXmlReader.ReadPrintOptions(reader, pageSetup);
                else if (name == ("pageMargins"))
                    WorksheetXmlReader.ReadPageMargins(reader, pageSetup, context);
                else if (name == ("pageSetup"))
                    WorksheetXmlReader.ReadPageSetup(reader, (XlsPageSetupBase)pageSetup);
                else if (name == ("headerFooter"))
                    WorksheetXmlReader.ReadHeaderFooter(reader, (XlsPageSetupBase)pageSetup);
                else if (name == ("legacyDrawingHF"))
                    WorksheetXmlReader.ReadHeaderFooterShapes(reader, chart, relations);
                else
                    reader.Skip();
            }
            // Consumes the end tag of the print settings element.
            reader.Read();
        }

        /// <summary>
        /// Only the pivotSource child is used. Its text is used to look up the pivot table and is
        /// also kept verbatim on the chart, so it is preserved even when the lookup returns null.
        /// </summary>
        private void ReadPivotTableSource(XmlReader reader, XlsChart chart)
        {
            string source, name;
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            if (reader.LocalName != ("pivotSourceRef"))
                throw new XmlException("Unexpected xml tag.");
            reader.Read();
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                if ((name = reader.LocalName) == null)
                {
                    reader.Skip();
                    continue;
                }
                if (name != ("pivotSource"))
                {
                    reader.Skip();
                    continue;
                }
                // ReadElementContentAsString reads the text and advances past the end tag, so the
                // loop needs no extra Read here.
                source = reader.ReadElementContentAsString();
                chart.PivotTable = FindPivotTable(chart.Workbook, source);
                chart.PreservedPivotSource = source;
                // A chart with a pivot source gets all five field button flags turned off,
                // overriding any values set before this point.
                if (source != null)
                {
                    chart.DisplayEntireFieldButtons = false;
                    chart.DisplayAxisFieldButtons = false;
                    chart.DisplayLegendFieldButtons = false;
                    chart.ShowReportFilterFieldButtons = false;
                    chart.DisplayValueFieldButtons = false;
                }
            }
            reader.Read();
        }

        /// <summary>
        /// Parses a reference of the form "[book]sheet!table". The part after the last '!' is the
        /// table name, and the part between the first ']' and that '!' is the sheet name. For
        /// "[Book1.xlsx]Data!Pivot1" this gives sheet "Data" and table "Pivot1". Returns null when
        /// either separator is absent or the workbook has no such sheet.
        /// </summary>
        private PivotTable FindPivotTable(IWorkbook book, string source)
        {
            string tableName;
            string sheetName;
            int bracket;
            // LastIndexOf is used so that a '!' inside the sheet part does not cut the table name
            // short.
            int separator = source.LastIndexOf('!');
            if (separator < 0)
                return null;
            tableName = source.Substring(separator + 1);
            source = source.Substring(0, separator);
            bracket = source.IndexOf(']');
            if (bracket < 0)
                return null;
            sheetName = source.Substring(bracket + 1);
            if (book.Worksheets[sheetName] == null)
                return null;
            return (PivotTable)book.Worksheets[sheetName].PivotTables[tableName];
        }

        /// <summary>
        /// Reads the unqualified "id" attribute, looks up that relation in the collection and
        /// passes it to the data holder together with a new empty dictionary. The reader is left on
        /// the attribute.
        /// </summary>
        private void ReadChartDataHolder(XmlReader reader, XlsChart chart, RelationsCollection relations)
        {
            reader.MoveToAttribute("id", "");
            string id = reader.Value;
            Dictionary<string, object> data = new Dictionary<string, object>();
            NamedFlag relation = relations[id];
            chart.DataHolder.WriteRelationPart(chart, relation, data);
        }

        /// <summary>
        /// Reads the chart body element. Each child name is mapped through a shared lookup table to
        /// an index, and the switch calls the reader for that index; names not in the table are
        /// skipped.
        /// </summary>
        private void ReadChartContent(XmlReader reader, XlsChart chart, RelationsCollection relations)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            if (reader.LocalName != ("chart"))
                throw new XmlException("Unexpected xml tag.");
            reader.Read();
            // The holder context is fetched once and shared by the wall, floor and area readers
            // below.
            WorksheetPartWriter dataHolder = chart.DataHolder;
            WorkbookDataHolder holder = dataHolder.GetContext();
            Chart3DRecord view3D = null;
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }
                string name;
                if ((name = reader.LocalName) == null)
                {
                    reader.Skip();
                    continue;
                }
                // The name-to-index table is built on first use and stored statically, so later
                // charts reuse it.
                if (LookupTables.LookupTable093 == null)
                {
                    Dictionary<string, int> d = new Dictionary<string, int>(9)
                    {
                        {
                            "layout",
                            0
                        },
                        {
                            "autoTitleDeleted",
                            1
                        },
                        {
                            "pivotFmts",
                            2
                        },
                        {
                            "view3D",
                            3
                        },
                        {
                            "floor",
                            4
                        },
                        {
                            "sideWall",
                            5
                        },
                        {
                            "backWall",
                            6
                        },
                        {
                            "plotArea",
                            7
                        },
                        {
                            "legend",
                            8
                        }
                    };
                    LookupTables.LookupTable093 = d;
                }
                int index;
                if (!LookupTables.LookupTable093.TryGetValue(name, out index))
                {
                    reader.Skip();
                    continue;
                }
                switch (index)
                {
                    case 0:
                        // The 3D record is only kept here and is applied after the loop.
                        view3D = ReadChart3D(reader, chart);
                        break;
                    case 1:
                        ReadChart(reader, chart, relations, holder.GetWorksheetReader());
                        break;
                    case 2:
                        // HasLegend is switched on before the legend object is read into.
                        chart.HasLegend = true;
                        this.ReadLegend(reader, chart.Legend, chart, relations);
                        break;
                    case 3:
                        this.ReadWallOrFloor(reader, chart.Floor, holder, relations);
                        break;
                    case 4:
                        this.ReadWallOrFloor(reader, chart.Walls, holder, relations);
                        break;
                    case 5:
                        this.ReadWallOrFloor(reader, chart.Walls, holder, relations);
                        break;
                    case 6:
                        {
                            IChartTextAreaExtended titleArea = chart.ChartTitleArea as IChartTextAreaExtended;
                            // SetWorkbook is called before ReadAreaElement so the shape reader
                            // works against this parser's workbook.
                            ShapeXmlReader.SetWorkbook(m_book);
                            ShapeXmlReader.ReadAreaElement(reader, titleArea, holder, relations, 18f);
                        }
                        break;
                    case 7:
                        ReadPivotFormatsStream(reader, chart);
                        break;
                    case 8:
                        {
                            string value = ShapeXmlReader.ReadStringValue(reader);
                            // Only the exact string "0" turns PlotVisibleOnly off; any other value
                            // turns it on.
                            if (value == ("0"))
                                chart.PlotVisibleOnly = false;
                            else
                                chart.PlotVisibleOnly = true;
                        }
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            // Consumes the end tag. The 3D settings are applied only after the whole element is
            // read, so any series read inside it count toward the series check in ReadView3D.
            reader.Read();
            this.ReadView3D(chart, view3D);
        }

        /// <summary>
        /// Stores the pivot formats element on the chart as a raw stream rather than parsing it
        /// into objects.
        /// </summary>
        private void ReadPivotFormatsStream(XmlReader reader, XlsChart chart)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            chart.PivotFormatsStream = ShapeParser.ReadNodeAsStream(reader);
        }

        /// <summary>
        /// Copies the 3D settings onto the chart, and applies nothing when no record was read or
        /// the chart has no series. Elevation and rotation are copied only when their dirty flags
        /// are clear, while the other five values are always copied.
        /// </summary>
        private void ReadView3D(XlsChart chart, Chart3DRecord view3D)
        {
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));
            // IsSameAs with null is the check for a missing 3D record.
            if (Chart3DRecord.IsSameAs(view3D, null))
                return;
            if (chart.Series.Count == 0)
                return;
            if (!view3D.ElevationDirty)
                chart.Elevation = view3D.Elevation;
            chart.AutoScaling = view3D.ClusterLayout;
            chart.HeightPercent = view3D.Height;
            if (!view3D.RotationDirty)
                chart.Rotation = view3D.Rotation;
            chart.DepthPercent = view3D.Depth;
            chart.RightAngleAxes = view3D.RightAngleAxes;
            chart.Perspective = view3D.Perspective;
        }
    }
}
