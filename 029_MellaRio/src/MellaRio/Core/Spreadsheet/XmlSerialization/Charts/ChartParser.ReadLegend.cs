/*
 * Reads the legend, legend entries, 3D view and error bars of a chart from an XmlReader positioned
 * on the matching start tag, and writes the parsed values into the chart model. Each reader method
 * checks its arguments and the current tag, then steps inside the element. It then loops over the
 * child elements, choosing a branch by local name and skipping unknown or non-element nodes. It
 * finishes by reading past the closing tag so the caller resumes at the next sibling. ReadLegend
 * hands each legend entry to ReadLegendEntry, and ReadChart3D is the only one that returns a new
 * record instead of filling objects passed in.
 */
using MellaRio.Core.Spreadsheet;
using System;
using System.Linq;
using System.Security;
using System.Xml;

using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Styles;
using MellaRio.Core.Spreadsheet.Dialogs;
using MellaRio.Core.Spreadsheet.Drawings;
using MellaRio.Base;
using MellaRio.Core.Exceptions;

namespace MellaRio.Core.Spreadsheet.XmlSerialization.Charts
{
    public partial class ChartParser
    {
        /// <summary>
        /// Requires the reader on a legend element. chart is not null-checked but is dereferenced
        /// before any child is read, and chartLegend must be an XlsChartLegend for the spPr and
        /// layout branches.
        /// </summary>
        private void ReadLegend(XmlReader reader, IChartLegend chartLegend, XlsChart chart, RelationsCollection relations)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (chartLegend == null)
                throw new ArgumentNullException("chartLegend");
            if (reader.LocalName != ChartStringConstant.strLegend)
                throw new XmlException("Unexpected xml tag.");

            // The flag is captured before Read because afterwards the reader describes the next
            // node; an empty legend has no children or closing tag, so the child loop is skipped.
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read(); // <c:legend>

            // Fetched once and shared by legend-entry and text-property parsing below.
            WorksheetXmlReader worksheetReader = chart.ParentWorkbook.DataHolder.GetWorksheetReader();

            ChartManualLayout layoutDataHolder = null;
            // Arial is set before any children are read, so a txPr child can still override it.
            chartLegend.TextArea.FontName = ChartStringConstant.strArialName;

            if (!isEmptyElement)
            {
                // Whitespace, comments and other non-element nodes are skipped so only child
                // elements reach the switch; the loop stops at the legend's own end element.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    switch (reader.LocalName)
                    {
                        case ChartStringConstant.strLegendPos:
                            string legendPostion = ShapeXmlReader.ReadStringValue(reader);
                            // The name is parsed case-sensitively into XLSXLegendPosition and then
                            // cast numerically to LegendPositionType, so the two enums must share
                            // underlying values; an unknown name makes Enum.Parse throw.
                            chartLegend.Position = (LegendPositionType)(XLSXLegendPosition)Enum.Parse(typeof(XLSXLegendPosition), legendPostion, false);
                            break;

                        case ChartStringConstant.strLegendEntry:
                            ReadLegendEntry(reader, chartLegend, worksheetReader);
                            break;

                        case ChartStringConstant.strTxPr:
                            IChartTextAreaExtended legendTextArea = chartLegend.TextArea as IChartTextAreaExtended;
                            ParseTextProperties(reader, legendTextArea, worksheetReader);
                            break;

                        case ChartStringConstant.strSpPr:
                            // The border, interior, fill, shadow and 3D parts of the legend frame
                            // are wrapped in one snapshot so ReadRelatedContent writes shape
                            // properties straight into them.
                            IChartFrameFormat frameFormat = (chartLegend as XlsChartLegend).FrameFormat;

                            ChartFormatSnapshot shapeFill = new ChartFormatSnapshot((frameFormat.Border as XlsChartBorder),
                                (frameFormat.Interior as XlsChartInterior),
                                (frameFormat.Fill as FillFormat4),
                                frameFormat.Shadow,
                                frameFormat.Format3D);

                            WorkbookDataHolder holder = chart.ParentWorkbook.DataHolder;
                            ShapeXmlReader.ReadRelatedContent(reader, shapeFill, holder, relations);
                            break;

                        case ChartStringConstant.strLayout:
                            layoutDataHolder = new ChartManualLayout();
                            ShapeXmlReader.ReadScene3D(reader, layoutDataHolder, chart.ParentWorkbook.DataHolder);

                            XlsChartLegend legend = chartLegend as XlsChartLegend;
                            // Layout fractions are scaled by 4000 and rounded half up by adding
                            // 0.5 before truncating, e.g. Left "0.1234" gives 493.6 + 0.5 = 494.1,
                            // stored as 494; absent values leave the current coordinate unchanged.
                            if (!string.IsNullOrEmpty(layoutDataHolder.Left))
                                legend.X = (int)((double.Parse(layoutDataHolder.Left) * 4000d) + 0.5);
                            if (!string.IsNullOrEmpty(layoutDataHolder.Top))
                                legend.Y = (int)((double.Parse(layoutDataHolder.Top) * 4000d) + 0.5);
                            if (!string.IsNullOrEmpty(layoutDataHolder.Width))
                                legend.Width = (int)((double.Parse(layoutDataHolder.Width) * 4000d) + 0.5);
                            if (!string.IsNullOrEmpty(layoutDataHolder.Height))
                                legend.Height = (int)((double.Parse(layoutDataHolder.Height) * 4000d) + 0.5);

                            // Equals is called on the constants, so a missing attribute does not
                            // throw. A null target or X/Y mode yields false, while a null height
                            // or width mode counts as not edge and yields true.
                            legend.InnerLayoutTarget = ChartStringConstant.strInner.Equals(layoutDataHolder.LayoutTarget);
                            legend.IsHMode = !ChartStringConstant.strEdge.Equals(layoutDataHolder.HeightMode);
                            legend.IsWMode = !ChartStringConstant.strEdge.Equals(layoutDataHolder.WidthMode);
                            legend.IsXMode = ChartStringConstant.strFactor.Equals(layoutDataHolder.XMode);
                            legend.IsYMode = ChartStringConstant.strFactor.Equals(layoutDataHolder.YMode);
                            break;

                        case ChartStringConstant.strOverlay:
                            // The overlay flag means the legend is drawn over the plot area, so
                            // taking part in layout is its negation.
                            chartLegend.IncludeInLayout = !ShapeXmlReader.ReadBooleanValue(reader);
                            break;

                        default:
                            reader.Skip();
                            break;
                    }
                }
            }
            reader.Read();
        }

        /// <summary>
        /// Applies the idx, delete and txPr children of one legendEntry element to the entry at
        /// that index in chartLegend.LegendEntries.
        /// </summary>
        private void ReadLegendEntry(XmlReader reader, IChartLegend chartLegend, WorksheetXmlReader worksheetReader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (chartLegend == null)
                throw new ArgumentNullException("chartLegend");
            if (reader.LocalName != ChartStringConstant.strLegendEntry)
                throw new XmlException("Unexpected xml tag.");

            reader.Read();
            // Defaults to entry 0, so idx must come before delete or txPr for them to reach the
            // intended entry.
            int legendEntryIndex = 0;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case ChartStringConstant.strIdx:
                        string entryIndex = ShapeXmlReader.ReadStringValue(reader);
                        // Int32.Parse throws on a non-numeric index.
                        legendEntryIndex = Int32.Parse(entryIndex);
                        break;

                    case ChartStringConstant.strDelete:
                        bool isDeleted = ShapeXmlReader.ReadBooleanValue(reader);
                        chartLegend.LegendEntries[legendEntryIndex].IsDeleted = isDeleted;
                        break;

                    case ChartStringConstant.strTxPr:
                        IChartTextAreaExtended textArea = chartLegend.LegendEntries[legendEntryIndex].TextArea as IChartTextAreaExtended;
                        ParseTextProperties(reader, textArea, worksheetReader);
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Read();
        }

        /// <summary>
        /// Builds a fresh Chart3D record from a view3D element; children that are absent keep the
        /// record's initial values.
        /// </summary>
        private Chart3DRecord ReadChart3D(XmlReader reader, XlsChart chart)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (chart == null)
                throw new ArgumentNullException("chart");
            if (reader.LocalName != ChartStringConstant.strView3D)
                throw new XmlException("Unexpected xml tag.");

            reader.Read();
            Chart3DRecord chart3D = (Chart3DRecord)RecordFactory.CreateRecord(TBIFFRecord.Chart3D);
            // Stays 15 when there is no perspective child; under the halving below, that matches
            // an XML value of 30.
            chart3D.Perspective = 15; // by default

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case ChartStringConstant.strRotX:
                        string rotx = ShapeXmlReader.ReadStringValue(reader);
                        // Parsed as short rather than ushort, so a negative value such as "-20" is
                        // accepted here.
                        chart3D.Elevation = short.Parse(rotx);
                        break;

                    case ChartStringConstant.strHPercent:
                        // Any hPercent child clears ClusterLayout, whatever its value.
                        chart3D.ClusterLayout = false;
                        string hPercentValue = ShapeXmlReader.ReadStringValue(reader);
                        chart3D.Height = ushort.Parse(hPercentValue);
                        break;

                    case ChartStringConstant.strRotY:
                        string rotY = ShapeXmlReader.ReadStringValue(reader);
                        chart3D.Rotation = ushort.Parse(rotY);
                        break;

                    case ChartStringConstant.strDepthPercent:
                        string depthPercentValue = ShapeXmlReader.ReadStringValue(reader);
                        chart3D.Depth = ushort.Parse(depthPercentValue);
                        break;

                    case ChartStringConstant.strRAngAx:
                        string raxax = ShapeXmlReader.ReadStringValue(reader);
                        // XmlConvert.ToBoolean accepts "true", "false", "1" and "0".
                        chart3D.RightAngleAxes = XmlConvert.ToBoolean(raxax);
                        break;

                    case ChartStringConstant.strPerspective:
                        string perspective = ShapeXmlReader.ReadStringValue(reader);
                        // the perspective value is stored divided by 2
                        chart3D.Perspective = (ushort)(int.Parse(perspective) / 2);
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }
            reader.Read();

            return chart3D;
        }

        /// <summary>
        /// Turns on X or Y error bars for the series and fills them from the errBars children; plus
        /// and minus ranges are read by ReadErrorBarsRange.
        /// </summary>
        private void ReadErrorBars(XmlReader reader, XlsChartSerie serie, RelationsCollection relations)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (serie == null)
                throw new ArgumentNullException("serie");
            if (reader.LocalName != ChartStringConstant.strErrBars)
                throw new XmlException("Unexpected xml tag.");

            reader.Read();
            IChartErrorBars errorBar = null;
            XlsWorkbook wb = serie.ParentBook;
            WorkbookDataHolder holder = wb.DataHolder;
            object[] data = null;
            ErrorBars errorBarsImpl = null;
            IXLSRange plusRange;    // value for tag <c:plus> 
            IXLSRange minusRange;   // value for tag <c:minus>
            String strinclude;
            String strerrBarType;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Skip();
                    continue;
                }

                switch (reader.LocalName)
                {
                    case ChartStringConstant.strErrDir:
                        String errDir = ShapeXmlReader.ReadStringValue(reader);
                        // Only the exact value "x" selects X bars; "y" or any other value selects
                        // Y.
                        if (errDir == "x")
                        {
                            serie.HasErrorBarsX = true;
                            errorBar = serie.ErrorBarsX;
                        }
                        else
                        {
                            serie.HasErrorBarsY = true;
                            errorBar = serie.ErrorBarsY;
                        }
                        errorBarsImpl = errorBar as ErrorBars;
                        break;

                    case ChartStringConstant.strErrBarType:
                        strinclude = ShapeXmlReader.ReadStringValue(reader);
                        // When errBarType arrives before errDir, Y error bars are assumed.
                        if (errorBar == null)
                        {
                            serie.HasErrorBarsY = true;
                            errorBar = serie.ErrorBarsY;
                            errorBarsImpl = errorBar as ErrorBars;
                        }
                        // Parsed case-insensitively, unlike the position and value-type enums.
                        errorBar.Include = (ErrorBarIncludeType)Enum.Parse(typeof(ErrorBarIncludeType), strinclude, true);
                        break;

                    case ChartStringConstant.strErrValType:
                        strerrBarType = ShapeXmlReader.ReadStringValue(reader);
                        // errorBar is assigned only in the errDir and errBarType branches, so one
                        // of them must come before this child and before noEndCap, plus, minus,
                        // val and spPr.
                        XLSXErrorBarType conType = (XLSXErrorBarType)Enum.Parse(typeof(XLSXErrorBarType), strerrBarType, false);
                        // Parsed case-sensitively into XLSXErrorBarType, then cast numerically to
                        // ErrorBarType.
                        errorBar.Type = (ErrorBarType)conType;
                        break;

                    case ChartStringConstant.strNoEndCap:
                        errorBar.HasCap = !ShapeXmlReader.ReadBooleanValue(reader);
                        break;

                    case ChartStringConstant.strPlus:
                        plusRange = ReadErrorBarsRange(reader, wb, out data, errorBar);
                        // When the bars are linked to the series, the cached data from
                        // ReadErrorBarsRange is stored as pending values and the returned range is
                        // not assigned; otherwise the range becomes PlusRange.
                        if (((ErrorBars)errorBar).IsSeriesLinked())
                            errorBarsImpl.SetPendingValues(data);
                        else
                            errorBar.PlusRange = plusRange;
                        break;

                    case ChartStringConstant.strMinus:
                        minusRange = ReadErrorBarsRange(reader, wb, out data, errorBar);
                        // Same choice as for plus, but linked data goes to SetPendingTokens.
                        if (((ErrorBars)errorBar).IsSeriesLinked())
                            errorBarsImpl.SetPendingTokens(data);
                        else
                            errorBar.MinusRange = minusRange;
                        break;

                    case ChartStringConstant.strVal:
                        errorBar.NumberValue = ShapeXmlReader.ReadDoubleValue(reader);
                        break;

                    case ChartStringConstant.strSpPr:
                        // Error bars take only border, shadow and 3D formatting, so the interior
                        // and fill slots are null.
                        var spPr = new ChartFormatSnapshot(errorBar.Border as XlsChartBorder, null, null, errorBar.Shadow as ChartShadow, errorBar.Chart3DOptions as Format3D);

                        ShapeXmlReader.ReadShapeProperties(reader, spPr, holder, relations, true);
                        break;

                    default:
                        reader.Skip();
                        break;
                }
            }
            // Runs after every child is read; errorBar is still null if neither errDir nor
            // errBarType appeared.
            ResolveErrorBarInclude(errorBar);
            // Moves past the closing errBars tag so the caller resumes at the next sibling.
            reader.Read();
        }
    }
}
