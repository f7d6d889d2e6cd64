/*
 * Reads a chart's series elements from XML into XlsChartSerie objects. Each of the four parsers
 * adds a new series of the given chart type to chart.Series and lets ReadSerieChildren read the
 * leading children. It then walks the sibling elements up to the enclosing end element, handing
 * known names to helpers for data labels, trend lines, error bars, formula ranges and data points,
 * and skipping the rest. Three of the parsers map element names to switch cases through
 * dictionaries held in LookupTables, which are built on first use and reused by later calls. Every
 * parser ends by reading past the end element, so on return the reader sits just after the series.
 */
namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts {
    using System.Xml;
    using MellaRio.Core;
    using MellaRio.Core.Collections;
    using MellaRio.Core.Spreadsheet.Charts;
    using MellaRio.Core.Spreadsheet;
    using MellaRio.Core.Spreadsheet.Collections;
    using System;
    using System.Collections.Generic;
    using MellaRio.Core.Spreadsheet.Charts.TrendLines;


    public partial class ChartParser {
		/// <summary>
		/// Besides the shared children, this overload walks one extra nested element chain whose
		/// innermost text is a sheet-and-range address. That address links the default data point's
		/// labels to a cell range.
		/// </summary>
		private XlsChartSerie ParseSeries(XmlReader reader, XlsChart chart, ExcelChartType serieType, RelationsCollection relations) {
            if (reader == null) {
                throw new ArgumentNullException("");
            }
            if (chart == null) {
                throw new ArgumentNullException("");
            }
            // The series joins the chart before any content is read, so an exception later in
            // parsing leaves a partly filled series in chart.Series.
            XlsChartSerie serie = chart.Series.Add(serieType);
            ReadSerieChildren(reader, serie, relations);
            // Shared by the label and value cases; every ReadFormulaRange call overwrites it
            // through its out parameter.
            object[] values = null;
            // Each pass must move the reader forward. The switch cases continue straight away, so
            // they rely on the called helper having consumed the element; other paths call Skip or
            // Read themselves.
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName != null) {
                    // The table is filled only when the shared field is still null, so the first
                    // call builds it and every later call reuses it.
                    if (LookupTables.LookupTable107 == null)
                    {
                        LookupTables.LookupTable107 = new Dictionary<string, int>(6) { 
                            { "", 0 },
                            { "", 1 },
                            { "", 2 },
                            { "", 3 },
                            { "", 4 },
                            { "", 5 }
                        };
                    }
                    int index;
                    // Names not found in the table fall through to the manual walk below instead
                    // of being skipped at once.
                    if (LookupTables.LookupTable107.TryGetValue(localName, out index)) {
                        switch (index) {
                            case 0:
                                ParseDataLabels(reader, serie);
                                continue;
                            case 1:
                                ReadTrendLines(reader, serie, relations);
                                continue;
                            case 2:
                                ReadErrorBars(reader, serie, relations);
                                continue;
                            case 3:
                                serie.CategoryLabels = this.ReadFormulaRange(reader, serie, out values);
                                // Category labels always end up with at least one literal. For
                                // example, a null or zero-length cache becomes a single-element
                                // array holding 0d.
                                if (values == null || values.Length <= 0) {
                                    values = new object[] { 0d };
                                }
                                serie.EnteredDirectlyCategoryLabels = values;
                                continue;
                            case 4:
                                serie.Values = this.ReadFormulaRange(reader, serie, out values);
                                // Literal values are kept only when ReadFormulaRange returned no
                                // range, so a series bound to cells keeps its reference and
                                // ignores the cached numbers.
                                if (values != null && serie.Values == null) {
                                    serie.EnteredDirectlyValues = values;
                                }
                                continue;
                            case 5:
                                ReadDataPoint(reader, serie, relations);
                                continue;
                        }
                    }
                }
                // Any element other than the one carrying the nested address is skipped whole,
                // together with its subtree.
                if (reader.LocalName != "") {
                    reader.Skip();
                    continue;
                }
                // Goes down one level with Read. Non-element nodes and siblings with other names
                // are skipped until the loop meets the end of this level.
                while (reader.NodeType != XmlNodeType.EndElement) {
                    if (reader.NodeType != XmlNodeType.Element) {
                        reader.Skip();
                        continue;
                    }
                    reader.Read();
                    if (reader.LocalName != "") {
                        reader.Skip();
                        continue;
                    }
                    // Second level down: looks for the child that wraps the address text and skips
                    // other elements.
                    while (reader.NodeType != XmlNodeType.EndElement) {
                        if (reader.NodeType != XmlNodeType.Element) {
                            reader.Skip();
                            continue;
                        }
                        reader.Read();
                        if (reader.LocalName == "") {
                            reader.Read();
                            if (reader.LocalName == "") {
                                // Reads the text and moves the reader past the element. The Read
                                // after this block then steps past the wrapper that contains it.
                                string address = reader.ReadElementContentAsString();
                                if (address != "") {
                                    // The address is split on '!'. The first piece, after Replace
                                    // and Trim, is looked up as a worksheet name, and the second
                                    // is looked up as a range on that sheet.
                                    string[] array = address.Split(new char[] { '!' });
                                    string text = array[0].Replace("", "").Trim();
                                    string text2 = array[1].Replace("", "").Trim();
                                    // The link is stored on the default data point's labels, so it
                                    // applies to every point that has no labels of its own.
                                    XlsChartDataLabels dataLabels = (XlsChartDataLabels)serie.DataPoints.DefaultDataPoint.DataLabels;
                                    // The link is set only when a worksheet with that name exists;
                                    // otherwise the address is dropped silently.
                                    if (serie.InnerWorkbook.Worksheets[text] != null) {
                                        dataLabels.ValueFromCell = (CellRange)serie.InnerWorkbook.Worksheets[text].Range[text2];
                                    }
                                }
                            }
                            reader.Read();
                        } else if (reader.LocalName != "") {
                            reader.Skip();
                        }
                    }
                    // Steps over the end tag of the level just finished so that the outer loop can
                    // go on with the next sibling.
                    if (reader.LocalName != "") {
                        reader.Read();
                    }
                }
            }
            // Consumes the series' own end element, which stopped the loop.
            reader.Read();
            return serie;
        }

        /// <summary>
        /// A reduced variant that recognises only category labels and values and skips every other
        /// element. It reads no labels, trend lines, error bars or data points.
        /// </summary>
        private XlsChartSerie ParseSeriesData(XmlReader reader, XlsChart chart, ExcelChartType serieType, RelationsCollection relations) {
            if (reader == null) {
                throw new ArgumentNullException("");
            }
            if (chart == null) {
                throw new ArgumentNullException("");
            }
            XlsChartSerie serie = chart.Series.Add(serieType);
            ReadSerieChildren(reader, serie, relations);
            object[] values = null;
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName == "") {
                    serie.CategoryLabels = this.ReadFormulaRange(reader, serie, out values);
                    // Unlike ParseSeries, an empty or missing cache is not padded here; null
                    // leaves the earlier literals in place.
                    if (values != null) {
                        serie.EnteredDirectlyCategoryLabels = values;
                    }
                } else if (localName == "") {
                    serie.Values = this.ReadFormulaRange(reader, serie, out values);
                    // Values read without a range are written to EnteredDirectlyCategoryLabels
                    // here, not to EnteredDirectlyValues.
                    if (values != null && serie.Values == null) {
                        serie.EnteredDirectlyCategoryLabels = values;
                    }
                } else {
                    reader.Skip();
                }
            }
            reader.Read();
            return serie;
        }

        /// <summary>
        /// Like the four-argument ParseSeries, but it also reads an integer percentage into
        /// Format.Percent and does no nested address walk: every name missing from the table is
        /// skipped.
        /// </summary>
        private XlsChartSerie ParseSeriesValues(XmlReader reader, XlsChart chart, ExcelChartType serieType, RelationsCollection relations) {
            if (reader == null) {
                throw new ArgumentNullException("");
            }
            if (chart == null) {
                throw new ArgumentNullException("");
            }
            XlsChartSerie serie = chart.Series.Add(serieType);
            ReadSerieChildren(reader, serie, relations);
            object[] values = null;
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName != null) {
                    if (LookupTables.LookupTable108 == null)
                    {
                        LookupTables.LookupTable108 = new Dictionary<string, int>(7) {
                        { "", 0 },
                        { "", 1 },
                        { "", 2 },
                        { "", 3 },
                        { "", 4 },
                        { "", 5 },
                        { "", 6 },
                    };
                    }
                    int index;
                    if (LookupTables.LookupTable108.TryGetValue(localName, out index)) {
                        switch (index) {
                            case 0:
                                // ReadIntValue reads the element's integer, and the continue
                                // relies on it to move the reader past the element.
                                serie.Format.Percent = ShapeXmlReader.ReadIntValue(reader);
                                continue;
                            case 1:
                                ParseDataLabels(reader, serie);
                                continue;
                            case 2:
                                ReadTrendLines(reader, serie, relations);
                                continue;
                            case 3:
                                ReadErrorBars(reader, serie, relations);
                                continue;
                            case 4:
                                serie.CategoryLabels = this.ReadFormulaRange(reader, serie, out values);
                                if (values != null) {
                                    serie.EnteredDirectlyCategoryLabels = values;
                                }
                                continue;
                            case 5:
                                serie.Values = this.ReadFormulaRange(reader, serie, out values);
                                if (values != null && serie.Values == null) {
                                    serie.EnteredDirectlyCategoryLabels = values;
                                }
                                continue;
                            case 6:
                                ReadDataPoint(reader, serie, relations);
                                continue;
                        }
                    }
                }
                // Reached only when the name is missing from the table or the switch did not
                // continue; the element is skipped along with its children.
                reader.Skip();
            }
            reader.Read();
            return serie;
        }

        /// <summary>
        /// The overload that takes a WorksheetXmlReader adds series shape formatting, a series
        /// format element and the smoothed-line flag to the elements the other parsers handle.
        /// </summary>
        private XlsChartSerie ParseSeries(XmlReader reader, XlsChart chart, ExcelChartType serieType, RelationsCollection relations, WorksheetXmlReader worksheetReader) {
            if (reader == null) {
                throw new ArgumentNullException("");
            }
            if (chart == null) {
                throw new ArgumentNullException("");
            }
            XlsChartSerie serie = chart.Series.Add(serieType);
            ReadSerieChildren(reader, serie, relations);
            // Taken from the series' parent book after ReadSerieChildren. It is then passed to
            // both the shape reader and ReadSerieFormat, which resolve related content through it
            // together with relations.
            WorkbookDataHolder dataHolder = serie.ParentBook.DataHolder;
            object[] values = null;
            while (reader.NodeType != XmlNodeType.EndElement) {
                if (reader.NodeType != XmlNodeType.Element) {
                    reader.Skip();
                    continue;
                }
                string localName = reader.LocalName;
                if (localName != null)
                {
                    if (LookupTables.LookupTable109 == null)
                    {
                        LookupTables.LookupTable109 = new Dictionary<string, int>(9) { 
                            { "", 0 },
                            { "", 1 },
                            { "", 2 },
                            { "", 3 },
                            { "", 4 },
                            { "", 5 },
                            { "", 6 },
                            { "", 7 },
                            { "", 8 }
                        };
                    }
                    int index;
                    if (LookupTables.LookupTable109.TryGetValue(localName, out index)) {
                        switch (index) {
                            case 0:
                                // The snapshot takes the series' own line properties, shadow and
                                // 3D format, with null in its other two slots, as the target that
                                // ReadRelatedContent fills from this element.
                                ChartFormatSnapshot formatSnapshot = new ChartFormatSnapshot(serie.Format.LineProperties, null, null, serie.Format.Shadow, serie.Format.Format3D);
                                ShapeXmlReader.ReadRelatedContent(reader, formatSnapshot, dataHolder, relations);
                                continue;
                            case 1:
                                // The worksheet reader is passed on only here; no other case in
                                // this method uses it.
                                this.ReadSerieFormat(reader, serie, worksheetReader, dataHolder, relations);
                                continue;
                            case 2:
                                ParseDataLabels(reader, serie);
                                continue;
                            case 3:
                                ReadTrendLines(reader, serie, relations);
                                continue;
                            case 4:
                                ReadErrorBars(reader, serie, relations);
                                continue;
                            case 5:
                                serie.CategoryLabels = this.ReadFormulaRange(reader, serie, out values);
                                if (values != null) {
                                    // As in ParseSeriesData, a null cache leaves the labels
                                    // unchanged and an empty one is stored as it is, without the
                                    // 0d padding.
                                    serie.EnteredDirectlyCategoryLabels = values;
                                }
                                continue;
                            case 6:
                                serie.Values = this.ReadFormulaRange(reader, serie, out values);
                                if (values != null && serie.Values == null) {
                                    serie.EnteredDirectlyCategoryLabels = values;
                                }
                                continue;
                            case 7:
                                ReadDataPoint(reader, serie, relations);
                                continue;
                            case 8:
                                bool isSmoothed = ShapeXmlReader.ReadBooleanValue(reader);
                                // The cast requires serie.Format to be an XlsChartSerieDataFormat;
                                // any other type throws InvalidCastException before the flag is
                                // set.
                                XlsChartSerieDataFormat serieFormat = (XlsChartSerieDataFormat)serie.Format;
                                serieFormat.IsSmoothedLine = isSmoothed;
                                continue;
                        }
                    }
                }
                // Unknown elements and recognised names with no case are skipped whole, so the
                // loop always moves forward.
                reader.Skip();
            }
            reader.Read();
            return serie;
        }
    }
}
