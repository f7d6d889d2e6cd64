/*
 * Reads the children of chart-series XML elements into an XlsChartSerie. ReadSerieChildren handles
 * the series element's leading children and hands the name child to ReadSerieName. ReadDataPoint
 * applies marker, explosion and shape settings to one data point, chosen by an index child.
 * ReadFormulaRange collects a reference formula and its cached values, parses the formula and
 * resolves its first token to a range, which it tags with the kind of reference found. Every
 * method checks its arguments first and walks the children with the same XmlReader, so each call
 * depends on where the previous one left the reader.
 */
using System;
using System.Linq;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Reads consecutive child elements of the series element the reader is on. It stops at the
        /// first element name it does not recognise and leaves the reader on that element
        /// unconsumed, so the caller can go on reading the remaining children.
        /// </summary>
        private void ReadSerieChildren(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, RelationsCollection relations)
        {
            // Cleared only in the final else branch, which ends the loop before the reader reaches
            // the end tag.
            bool isLoop = default(bool);
            string strLocalName = default(string);
            string st;
            string so;
            int rn = 11;
            if (reader == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("\u0001\u0000\n/\u0000)\u0000)9\u0001.\t94", rn));

            if (serie == null)
                throw new ArgumentNullException(RecordTableEnumerator.b(">\u0007)\u0013\u001c\u0001\u001d\u0001\u001d", rn));

            // The reader must already be on the expected series element; any other element name
            // raises XmlException.
            if (reader.LocalName != RecordTableEnumerator.b("%\u0014\u0001$\u0000\u001d\u0001\b\u0012.", rn))
                throw new XmlException(RecordTableEnumerator.b("", rn));

            // Moves past the start tag to the first child node.
            reader.Read();
            isLoop = true;

            while (reader.NodeType != XmlNodeType.EndElement && isLoop)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Whitespace, comments and other non-element nodes are passed over without
                    // being inspected.
                    reader.Skip();
                    continue;
                }

                strLocalName = reader.LocalName;

                if (strLocalName == RecordTableEnumerator.b(">\u0007\b\u001d\t", rn))
                {
                    so = ShapeXmlReader.ReadStringValue(reader);
                    // int.Parse throws FormatException on non-integer text; for example, a value
                    // of "3" sets Index to 3.
                    serie.Index = int.Parse(so);
                }

                else if (strLocalName == RecordTableEnumerator.b("\u0002\u001c\b\u0014\u0011", rn))
                {
                    st = ShapeXmlReader.ReadStringValue(reader);
                    // Same parsing rule as Index: "0" gives Order 0, and non-numeric text throws.
                    serie.Order = int.Parse(st);
                }

                else if (strLocalName == "tx")
                {
                    // The "tx" child holds the series name, which ReadSerieName reads as literal
                    // text or as a formula.
                    ReadSerieName(reader, serie);
                }

                else if (strLocalName == RecordTableEnumerator.b("", rn))
                {
                    ParseSeriesDataFormat(reader, serie, relations);
                }

                else if (strLocalName == RecordTableEnumerator.b("\u0006&\u0017)3\u001e)2", rn))
                {
                    // Only the attribute decides the flag. XmlConvert.ToBoolean accepts "true",
                    // "false", "1" and "0" and throws on anything else. When the attribute is
                    // missing, the whole element is skipped.
                    if (reader.MoveToAttribute(RecordTableEnumerator.b("", rn)))
                        serie.InvertNegaColor = System.Xml.XmlConvert.ToBoolean(reader.Value);
                    else
                        reader.Skip();
                }

                else
                    isLoop = false;
            }
        }

        /// <summary>
        /// Sets the series name from the first recognised child, either a literal text child or a
        /// formula child. Children are only examined while serie.IsDefaultName is true, so a series
        /// that no longer reports a default name keeps its current name.
        /// </summary>
        private void ReadSerieName(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie)
        {
            string strLocalName = default(string);
            int rn = 3;
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (serie == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", rn));

            if (reader.LocalName != RecordTableEnumerator.b("\u0013(\u0003%\b\u0011-\t", rn))
                throw new XmlException(RecordTableEnumerator.b("", rn));

            // An empty element has no children and no end tag, so only the final Read below runs.
            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    // Once the series no longer reports a default name, every remaining child is
                    // skipped, as is every non-element node.
                    if (!serie.IsDefaultName || reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    strLocalName = reader.LocalName;

                    if (strLocalName == RecordTableEnumerator.b("", rn))
                    {
                        // ReadElementContentAsString returns the text and moves the reader past
                        // that child's end tag.
                        serie.Name = reader.ReadElementContentAsString();
                    }
                    else if (strLocalName == RecordTableEnumerator.b("7\u0006*\u00178\u0019~4\u000f*\u001e*\t)", rn))
                    {
                        // The formula text from ReadFormulaText is stored behind a fixed prefix
                        // rather than as plain text.
                        serie.Name = RecordTableEnumerator.b("3\b\u001d*#", rn) + ReadFormulaText(reader);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
            }

            // Moves past the end tag, or past the empty element itself.
            reader.Read();
        }

        /// <summary>
        /// Applies the children of a data-point element to one point of the series. The index child
        /// must come before the others, because it selects the point that the later branches
        /// change.
        /// </summary>
        private void ReadDataPoint(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, RelationsCollection relations)
        {
            WorkbookDataHolder holder = null;
            IChartDataPoint point = null;
            string strLocalName = default(string);
            int rn = 17;
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (serie == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", rn));

            if (reader.LocalName != RecordTableEnumerator.b("%\u0014\u001c$6\u001c)2\u00114\u000e\u000169", rn))
                throw new XmlException();

            if (!reader.IsEmptyElement)
            {
                // The workbook's data holder supplies the worksheet reader and is passed along to
                // the marker and shape readers.
                holder = serie.ParentChart.ParentWorkbook.DataHolder;
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        // Non-element nodes here are stepped over with Read rather than Skip.
                        reader.Read();
                        continue;
                    }

                    strLocalName = reader.LocalName;

                    if (strLocalName == RecordTableEnumerator.b(">\u0007\b\u001d", rn))
                    {
                        string rPh = ShapeXmlReader.ReadStringValue(reader);
                        int idx = int.Parse(rPh);
                        // The parsed index picks the point: for example, "2" gives idx 2 and
                        // selects serie.DataPoints[2]. The continue then restarts the loop without
                        // reaching the final skip.
                        point = serie.DataPoints[idx];
                        continue;
                    }

                    if (strLocalName == RecordTableEnumerator.b("9*\u0011#\u0000.*", rn))
                    {
                        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat serieFormat
                            = point.DataFormat as MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat;
                        // Copies the series default marker style and size first, so marker
                        // settings that the XML leaves out keep the series defaults.
                        serieFormat.MarkerStyle = serie.DataPoints.DefaultDataPoint.DataFormat.MarkerStyle;
                        serieFormat.MarkerSize = serie.DataPoints.DefaultDataPoint.DataFormat.MarkerSize;

                        ReadMarker(reader, serieFormat, holder.GetWorksheetReader()
                            , holder, relations);
                    }
                    else if (strLocalName == RecordTableEnumerator.b("\u00074\u00118\u000b,", rn))
                    {
                        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat serieFormat
                            = point.DataFormat as MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat;
                        // Sets the explosion flag, then stores the element's integer value as the
                        // point's Percent.
                        serieFormat.Has_dPtPieExplosion = true;
                        point.DataFormat.Percent = ShapeXmlReader.ReadIntValue(reader);
                    }
                    else if (strLocalName == RecordTableEnumerator.b("\n2\n0\u0015", rn))
                    {
                        // A shape-properties child that comes before any index child has no point
                        // to apply to, so it is rejected.
                        if (point == null)
                            throw new XmlException();

                        MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat serieFormat
                            = point.DataFormat as MellaRio.Core.Spreadsheet.Charts.XlsChartSerieDataFormat;
                        // Both flags are set before the snapshot is built from the format's line,
                        // interior, fill, shadow and 3-D objects, which ReadRelatedContent then
                        // fills from the XML.
                        serieFormat.HasLineProperties = true;
                        serieFormat.HasInterior = true;

                        ChartFormatSnapshot format = new ChartFormatSnapshot(serieFormat.LineProperties
                            , serieFormat.Interior as MellaRio.Core.Spreadsheet.Charts.XlsChartInterior
                            , serieFormat.Fill as FillFormat4
                            , serieFormat.Shadow, serieFormat.Format3D);

                        ShapeXmlReader.ReadRelatedContent(reader, format, holder, relations);
                        continue;
                    }
                    else
                        reader.Skip();
                }
            }

            // Moves the reader on to the next content node after the data-point element.
            WorksheetXmlReader.AdvanceToContent(reader);
        }

        /// <summary>
        /// Reads the children of a reference element and returns the range that its formula
        /// resolves to, or null if no formula child is present. Cached values from the value
        /// children are passed out through values.
        /// </summary>
        private IXLSRange ReadFormulaRange(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.Charts.XlsChartSerie serie, out object[] values)
        {
            string strCacheFormula = null;
            bool isNumReference = false;
            bool isStrReference = false;
            bool isMultiReference = false;
            IXLSRange range = null;
            string strLocalName = default(string);
            int rt = 19;
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (serie == null)
                throw new ArgumentNullException(RecordTableEnumerator.b("", rt));

            reader.Read();
            // values stays null unless one of the value or cache children is read.
            values = null;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                strLocalName = reader.LocalName;

                if (strLocalName == RecordTableEnumerator.b("0\u00019\u00028\f)3", rt))
                {
                    isNumReference = true;
                    strCacheFormula = ReadSerieText(reader, out values);

                    // A formula containing commas refers to several areas. For example,
                    // "(Sheet1!$A$1,Sheet1!$A$3)" splits into two parts, so it is kept whole on
                    // NumRefFormula, parentheses included.
                    if (strCacheFormula.Split(',').Length > 1)
                    {
                        serie.NumRefFormula = strCacheFormula;
                    }
                }

                else if (strLocalName == RecordTableEnumerator.b("\f8\u00116\n->", rt))
                {
                    isStrReference = true;
                    strCacheFormula = ReadFormulaText(reader);

                    if (strCacheFormula.Split(',').Length > 1)
                    {
                        // Same rule as for number references, but the formula is stored on
                        // StrRefFormula.
                        serie.StrRefFormula = strCacheFormula;
                    }
                }

                else if (strLocalName == RecordTableEnumerator.b("6\u00040\u0006(", rt))
                {
                    isMultiReference = true;
                    // For this kind of reference only the formula text is read, and values are not
                    // set by this branch.
                    strCacheFormula = ReadNumberFormulaText(reader);
                }

                else if (strLocalName == RecordTableEnumerator.b("3\u001b(\u00138", rt))
                {
                    values = ParseValueArray(reader);
                }

                else if (strLocalName == RecordTableEnumerator.b("7\u0019)\t/", rt))
                {
                    // Both value branches write to the same out parameter, so whichever child is
                    // read last decides the result.
                    values = ParseValueArray(reader);
                }
                else
                {
                    reader.Skip();
                    continue;
                }
            }

            // Moves past the end tag of the parent element.
            reader.Read();

            if (strCacheFormula != null)
            {
                if (strCacheFormula.StartsWith("(") && strCacheFormula.EndsWith(")"))
                {
                    // Strips one pair of enclosing parentheses. For example,
                    // "(Sheet1!$A$1,Sheet1!$A$3)" becomes "Sheet1!$A$1,Sheet1!$A$3" before
                    // parsing.
                    strCacheFormula = strCacheFormula.Substring(1, strCacheFormula.Length - 2);
                }
            }

            if (strCacheFormula == null)
                return range;

            XlsWorkbook book = serie.ParentBook;
            FormulaUtil formulaUtil = book.DataHolder.GetWorksheetReader().GetFormulaUtility();
            // Only the first parsed token is resolved, with the workbook and its first worksheet
            // passed as the context.
            Ptg[] tokens = formulaUtil.ParseFormulaString(strCacheFormula);
            IRangeResolver resolver = tokens[0] as IRangeResolver;
            range = resolver.GetRange(book, book.Worksheets[0]);

            // The three flags record which reference child supplied the formula. A range of any
            // other type is returned without them.
            if (range is XlsRange)
            {
                (range as XlsRange).IsNumReference = isNumReference;
                (range as XlsRange).IsStringReference = isStrReference;
                (range as XlsRange).IsMultiReference = isMultiReference;
            }
            else if (range is ExternalRange)
            {
                (range as ExternalRange).IsNumReference = isNumReference;
                (range as ExternalRange).IsStringReference = isStrReference;
                (range as ExternalRange).IsMultiReference = isMultiReference;
            }
            else if (range is XlsName)
            {
                (range as XlsName).IsNumReference = isNumReference;
                (range as XlsName).IsStringReference = isStrReference;
                (range as XlsName).IsMultiReference = isMultiReference;
            }

            return range;
        }
    }
}
