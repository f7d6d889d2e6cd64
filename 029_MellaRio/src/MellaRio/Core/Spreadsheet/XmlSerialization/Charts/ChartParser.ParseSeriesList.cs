/*
 * Reads chart series from an XML chart part and builds ExcelChartType values from layout settings.
 * ParseSeriesList walks sibling nodes and asks ParseChartTypeIgnoreCase for a type for each
 * series. It hands each series element to ParseSeries, appends the result to the caller's list and
 * records the first series through a ref argument. The ParseChartType helpers join a base name and
 * suffixes picked from direction, grouping, shape and the 3D flag, then resolve it with
 * Enum.Parse, which throws when the name matches no member. ParseChartElement and ParseChartBody2
 * check their arguments and the current element, step inside, parse the series, then send matching
 * children to ReadAxisMapping with the shared axisMap.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using System.Xml;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Collects every series element at the current level into series. The loop ends at the
        /// first end tag whose name differs from the series element name, which is normally the
        /// closing tag of the parent.
        /// </summary>
        private void ParseSeriesList(XmlReader reader, string direction, string grouping, string shape, bool is3D, List<XlsChartSerie> series, XlsChart chart, RelationsCollection relations, ref XlsChartSerie firstSerie)
        {
            XlsChartSerie serie = null;
            // The loop passes over end tags of series elements, so consecutive series are all
            // read, and it stops only at a different closing tag.
            while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName == RecordTableEnumerator.b("", 14))
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 14))
                {
                    // The type is computed again for each series from the same four arguments, so
                    // every series in one call gets the same type.
                    ExcelChartType chartType = this.ParseChartTypeIgnoreCase(direction, grouping, shape, is3D);
                    // The loop does not call Read after this, so ParseSeries must leave the reader
                    // past the series element or the same element would be parsed again.
                    serie = ParseSeries(reader, chart, chartType, relations);
                    // Only a null firstSerie is filled, so across several calls the first series
                    // ever parsed is kept.
                    if (firstSerie == null)
                    {
                        firstSerie = serie;
                    }
                    series.Add(serie);
                    continue;
                }
                reader.Read();
            }
        }

        /// <summary>
        /// The name is built in three steps: a base part chosen by is3D and modifier, an extra part
        /// when typeName matches, and then one grouping suffix. It is matched case-sensitively.
        /// </summary>
        private ExcelChartType ParseChartTypeCaseSensitive(string typeName, string grouping, bool is3D, string modifier)
        {
            string attribute;
            if (is3D)
            {
                if (modifier == RecordTableEnumerator.b("", 4))
                {
                    attribute = RecordTableEnumerator.b("", 4);
                }
                else
                {
                    attribute = RecordTableEnumerator.b("", 4);
                }
                if (typeName == RecordTableEnumerator.b("", 4))
                {
                    attribute += RecordTableEnumerator.b("", 4);
                }
            }
            else if (typeName == RecordTableEnumerator.b("", 4))
            {
                attribute = RecordTableEnumerator.b("", 4);
            }
            else
            {
                attribute = RecordTableEnumerator.b("", 4);
            }

            // Three known grouping values each add their own suffix. Any other value, including
            // null, adds a fallback suffix that depends only on is3D.
            if (grouping == RecordTableEnumerator.b("", 4))
            {
                attribute += RecordTableEnumerator.b("", 4);
            }
            else if (grouping == RecordTableEnumerator.b("", 4))
            {
                attribute += RecordTableEnumerator.b("", 4);
            }
            else if (grouping == RecordTableEnumerator.b("", 4))
            {
                attribute += RecordTableEnumerator.b("", 4);
            }
            else if (is3D)
            {
                attribute += RecordTableEnumerator.b("", 4);
            }
            else
            {
                attribute += RecordTableEnumerator.b("", 4);
            }
            return (ExcelChartType)Enum.Parse(typeof(ExcelChartType), attribute, false);
        }

        /// <summary>
        /// The name is built from a base part and a grouping suffix and matched ignoring case.
        /// </summary>
        private ExcelChartType ParseChartTypeIgnoreCase(string direction, string grouping, string shape, bool is3D)
        {
            string attribute = null;
            string[] items = new string[]
            {
                RecordTableEnumerator.b("", 9),
                RecordTableEnumerator.b("", 9),
                RecordTableEnumerator.b("", 9)
            };
            // True only when shape is non-null and equal to one of the three listed names.
            bool knownShape = shape != null && Array.IndexOf<string>(items, shape) != -1;

            // A null or unlisted shape takes its base part from direction. A listed shape leaves
            // attribute null, and because C# concatenates null as empty, the final name is the
            // grouping suffix alone.
            if (shape == null)
            {
                if (direction == RecordTableEnumerator.b("", 9))
                {
                    attribute = RecordTableEnumerator.b("", 9);
                }
                else
                {
                    attribute = RecordTableEnumerator.b("", 9);
                }
            }
            else if (!knownShape)
            {
                if (direction == RecordTableEnumerator.b("", 9))
                {
                    attribute = RecordTableEnumerator.b("", 9);
                }
                else
                {
                    attribute = RecordTableEnumerator.b("", 9);
                }
            }

            // Each known grouping has two suffixes. The first is used when the chart is not 3D or
            // the shape is listed, and the second only for 3D with no listed shape. For example,
            // is3D true with shape null takes the second suffix, while is3D true with a listed
            // shape takes the first.
            if (grouping == RecordTableEnumerator.b("", 9))
            {
                if (!is3D || knownShape)
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
                else
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
            }
            else if (grouping == RecordTableEnumerator.b("", 9))
            {
                if (!is3D || knownShape)
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
                else
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
            }
            else if (grouping == RecordTableEnumerator.b("", 9))
            {
                if (!is3D || knownShape)
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
                else
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
            }
            else if (grouping == RecordTableEnumerator.b("", 9))
            {
                if (!is3D || knownShape)
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
                else
                {
                    attribute += RecordTableEnumerator.b("", 9);
                }
            }
            else if (is3D)
            {
                attribute += RecordTableEnumerator.b("", 9);
            }
            else
            {
                attribute += RecordTableEnumerator.b("", 9);
            }
            return (ExcelChartType)Enum.Parse(typeof(ExcelChartType), attribute, true);
        }

        /// <summary>
        /// The result is the base name, then an optional 3D part, then at most one grouping suffix.
        /// Other grouping values add nothing, so the result falls back to the base or base-plus-3D
        /// name.
        /// </summary>
        private ExcelChartType ParseChartTypeFromName(string grouping, bool is3D)
        {
            string attribute = RecordTableEnumerator.b("", 7);
            if (is3D)
            {
                attribute += RecordTableEnumerator.b("", 7);
            }
            if (grouping == RecordTableEnumerator.b("", 7))
            {
                attribute += RecordTableEnumerator.b("", 7);
            }
            else if (grouping == RecordTableEnumerator.b("", 7))
            {
                attribute += RecordTableEnumerator.b("", 7);
            }
            return (ExcelChartType)Enum.Parse(typeof(ExcelChartType), attribute, false);
        }

        /// <summary>
        /// A 3D chart returns Line3D at once, before grouping is looked at. Otherwise, the base
        /// name gets an optional grouping suffix.
        /// </summary>
        private ExcelChartType ParseChartTypeOrDefault(string grouping, bool is3D)
        {
            string attribute = RecordTableEnumerator.b("", 15);
            if (is3D)
            {
                return ExcelChartType.Line3D;
            }
            if (grouping == RecordTableEnumerator.b("", 15))
            {
                attribute += RecordTableEnumerator.b("", 15);
            }
            else if (grouping == RecordTableEnumerator.b("", 15))
            {
                attribute += RecordTableEnumerator.b("", 15);
            }
            return (ExcelChartType)Enum.Parse(typeof(ExcelChartType), attribute, false);
        }

        /// <summary>
        /// Parses one chart element and fills axisMap through ReadAxisMapping for the series found
        /// in it.
        /// </summary>
        private void ParseChartElement(XmlReader reader, XlsChart chart, RelationsCollection relations, Dictionary<int, int> axisMap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
            }
            if (chart == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
            }
            // The reader must already be on the expected element; otherwise an XmlException is
            // thrown before anything is read.
            if (reader.LocalName != RecordTableEnumerator.b("", 3))
            {
                throw new XmlException(RecordTableEnumerator.b("", 3));
            }
            // Moves from the start tag to the first child, where ParseChartSeries expects to
            // begin.
            reader.Read();
            List<XlsChartSerie> series = new List<XlsChartSerie>();
            this.ParseChartSeries(reader, chart, true, relations, series, true);
            // Runs until this element's end tag. ReadAxisMapping must advance the reader, or the
            // same node would be seen again.
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    if (localName == RecordTableEnumerator.b("", 3))
                    {
                        this.ReadAxisMapping(reader, series, axisMap);
                    }
                    else
                    {
                        // Skip consumes the whole unrecognised subtree, so nested elements with
                        // the mapped name inside it are never passed to ReadAxisMapping.
                        reader.Skip();
                    }
                }
                else
                {
                    reader.Read();
                }
            }
            // Consumes this element's end tag, so the caller continues at the next sibling.
            reader.Read();
        }

        /// <summary>
        /// Follows the same steps as ParseChartElement, but first passes the reader by ref to
        /// CompareAxisIdsAndWrite. It then negates that method's result and passes it as the last
        /// argument to ParseChartSeries, with false as the third argument.
        /// </summary>
        private void ParseChartBody2(XmlReader reader, XlsChart chart, RelationsCollection relations, Dictionary<int, int> axisMap)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
            }
            if (chart == null)
            {
                throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
            }
            if (reader.LocalName != RecordTableEnumerator.b("", 8))
            {
                throw new XmlException(RecordTableEnumerator.b("", 8));
            }
            reader.Read();
            List<XlsChartSerie> series = new List<XlsChartSerie>();
            // The reader is passed by ref, so all later reads use whichever reader
            // CompareAxisIdsAndWrite leaves in the variable.
            bool flag = this.CompareAxisIdsAndWrite(chart, ref reader);
            this.ParseChartSeries(reader, chart, false, relations, series, !flag);
            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.LocalName == RecordTableEnumerator.b("", 8))
                {
                    this.ReadAxisMapping(reader, series, axisMap);
                }
                else
                {
                    reader.Skip();
                }
            }
        }
    }
}
