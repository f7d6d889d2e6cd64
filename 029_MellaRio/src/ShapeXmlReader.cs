/*
 * Reads chart and shape formatting from an XmlReader positioned on spreadsheet chart XML and
 * writes the results onto chart objects. ReadArea and ReadAreaElement walk the children of an area
 * element and pass each one to ReadAreaFrame. ReadAreaFrame dispatches on the element name: it
 * reads a section, reads the plot area size or frame formatting, or stores a whole subtree as a
 * stream. Small helpers read the val attribute as a string, bool, int or double, and others read
 * fills, borders and colors. The child loops here only make progress because each helper consumes
 * the node it starts on. A static workbook reference and a static line-pattern table are shared by
 * every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
	{
		private const string NullLiteral = "null";

		private const int MaxValue = 100;
		private const int DefaultIndex = 0;
		private const int DefaultOffset = 0;
		private const int DefaultScale = 0;

		/// <summary>
		/// Keyed by a pair of preset dash name and a second string, with string.Empty as the second
		/// string for most presets. A lookup must match both strings exactly, so a "sysDash" key
		/// whose second string is not listed does not fall back to the ("sysDash", string.Empty)
		/// entry.
		/// </summary>
		private static Dictionary<KeyValuePair<string, string>, ChartLinePatternType> LinePatternLookup;
		
		/// <summary>
		/// Runs once before first use of the class; Dictionary.Add throws on a repeated key, so
		/// each pair may appear only once here.
		/// </summary>
		static ShapeXmlReader()
		{
			LinePatternLookup = new Dictionary<KeyValuePair<string, string>, ChartLinePatternType>();
			LinePatternLookup.Add(new KeyValuePair<string,string>("dash", string.Empty), ChartLinePatternType.Solid);
			LinePatternLookup.Add(new KeyValuePair<string,string>("dashDot", string.Empty), ChartLinePatternType.Dash);
			LinePatternLookup.Add(new KeyValuePair<string,string>("dot", string.Empty), ChartLinePatternType.Dot);
			LinePatternLookup.Add(new KeyValuePair<string,string>("lgDashDot", string.Empty), ChartLinePatternType.DashDot);
			LinePatternLookup.Add(new KeyValuePair<string,string>("lgDashDotDot", string.Empty), ChartLinePatternType.DashDotDot);
			LinePatternLookup.Add(new KeyValuePair<string,string>("sysDash", "lt1"), ChartLinePatternType.DarkGray);
			LinePatternLookup.Add(new KeyValuePair<string,string>("sysDash", "lt2"), ChartLinePatternType.MediumGray);
			LinePatternLookup.Add(new KeyValuePair<string,string>("sysDash", "dk1"), ChartLinePatternType.LightGray);
			LinePatternLookup.Add(new KeyValuePair<string,string>("sysDash", string.Empty), ChartLinePatternType.Dot);
			LinePatternLookup.Add(new KeyValuePair<string,string>("sysDashDot", string.Empty), ChartLinePatternType.DashDot);
			LinePatternLookup.Add(new KeyValuePair<string,string>("sysDashDotDot", string.Empty), ChartLinePatternType.DashDotDot);
		}

		/// <summary>
		/// Static, so one reference is shared by all callers in the process; each SetWorkbook call
		/// replaces it for everyone.
		/// </summary>
		private static XlsWorkbook workbook;

        /// <summary>
        /// Sets a reference to the parent workbook.
        /// </summary>
        /// <param name="book">Parent workbook reference.</param>
		public static void SetWorkbook(XlsWorkbook book)
        {
            workbook = book;
        }

        /// <summary>
        /// Reads chart data from excel file.
        /// </summary>
        /// <param name="reader">XML reader.</param>
        /// <param name="shape">Chart to read.</param>
        /// <param name="document">Chart data.</param>
        /// <param name="relations">Relations of the chart.</param>
		public static void ReadArea(XmlReader reader, IChartTextAreaExtended shape, WorkbookDataHolder document, RelationsCollection relations)
        {
            // Forwards with a null width, so ReadAreaFrame leaves the shape's size unchanged when
            // it reaches a PlotArea child.
            ReadAreaElement(reader, shape, document, relations, null);
        }

        /// <summary>
        /// Reads chart data from excel file.
        /// </summary>
        /// <param name="reader">XML reader.</param>
        /// <param name="shape">Chart to read.</param>
        /// <param name="document">Chart data.</param>
        /// <param name="relations">Relations of the chart.</param>
        /// <param name="width">Shape's width.</param>
        public static void ReadAreaElement(XmlReader reader, IChartTextAreaExtended shape, WorkbookDataHolder document, RelationsCollection relations, float? width)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (shape == null)
                throw new ArgumentNullException("shape");

            // A self-closing element has no children and no end tag, so a single Read consumes it
            // entirely.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();

            // Ends at the area's own end tag. It relies on every ReadAreaFrame call moving the
            // reader forward; a call that does not advance would repeat forever.
            while (!(reader.NodeType == XmlNodeType.EndElement))
            {
                ReadAreaFrame(reader, shape, relations, document, width);
            }

            // Consumes the area's end tag so the caller resumes on the following sibling.
            reader.Read();
        }

        public static void ReadAreaFrame(XmlReader reader, IChartTextAreaExtended shape, RelationsCollection relations, WorkbookDataHolder document, float? width)
        {
            // Text, whitespace and comment nodes have an empty LocalName and are skipped. A
            // non-element node named ChartArea is returned without advancing.
            if (reader.NodeType != XmlNodeType.Element)
            {
                if (reader.LocalName != "ChartArea")
                    reader.Skip();
                return;
            }

            string name = reader.LocalName;

            if (name == "ChartSection")
            {
                ReadChartSection(reader, shape, document.GetWorksheetReader(), width);
            }
            else if (name == "Chart")
            {
                // The whole Chart subtree is captured as a stream and kept on the shape rather
                // than parsed here.
                Stream stream = ShapeParser.ReadNodeAsStream(reader);
                shape.LayoutStream = stream;
            }
            else if (name == "FrameFormat")
            {
                IChartFrameFormat frame = shape.FrameFormat;
                // The `as` casts yield null for any part that is not the expected concrete type,
                // and ChartFormatSnapshot then receives null for that part.
                IChartFormat2 format = new ChartFormatSnapshot(frame.Border as XlsChartBorder, frame.Interior as XlsChartInterior, frame.Fill as FillFormat4,
                    frame.Shadow, frame.Format3D);
                ReadRelatedContent(reader, format, document, relations);
            }
            else if (name == "PlotArea")
            {
                ((XlsChartTextArea)shape).ParagraphType = ChartParagraphType.Default;

                double? width1 = null;
                // Widens the optional float to double, keeping null when no width was given,
                // because ReadAreaSize takes a double?.
                if (width != null)
                    width1 = (double)(float)width;

                ReadAreaSize(reader, shape, document.GetWorksheetReader(), width1);
            }
            else if (name == "MainTitle")
            {
                Stream stream = ShapeParser.ReadNodeAsStream(reader);
                ((XlsChartTextArea)shape).OverlayStream = stream;
            }
            else
            {
                reader.Skip();
            }
        }

        private static void ReadAreaSize(XmlReader reader, IChartTextAreaExtended shape, WorksheetXmlReader parser, double? width)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (shape == null)
                throw new ArgumentNullException("shape");
            if (reader.LocalName != "PlotArea")
                throw new XmlException("Unexpected element");

            reader.Read();

            // Scans forward past the PlotArea start tag until an end tag, a plotArea element or a
            // txPr element, discarding everything in between.
            while (!(reader.NodeType == XmlNodeType.EndElement) && reader.LocalName != "plotArea" && reader.LocalName != "txPr")
            {
                reader.Read();
            }

            // The width is applied whatever element the scan stopped on, so the size is set even
            // when the plot area has no content.
            if (width.HasValue)
                shape.Size = (double)width.Value;

            if (reader.LocalName == "plotArea")
            {
                // The run properties are read from the plotArea element with no width. The
                // following loop then reads on until the reader again sits on a node named
                // plotArea, which is normally its end tag.
                ReadRunProperties(reader, shape, parser, null);

                while (reader.LocalName != "plotArea")
                    reader.Read();
            }

            // Consumes the node the scan stopped on so the caller's loop continues after it.
            reader.Read();
        }

        /// <summary>
        /// Returns the value of the val attribute and moves past the node.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static string ReadStringValue(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            string res = null;

            // A missing val attribute is a hard error (XmlException) rather than a null result.
            // The typed readers below inherit this behavior.
            if (reader.MoveToAttribute("val"))
                res = reader.Value;
            else
                throw new XmlException();

            // Moving to the attribute left the reader on an attribute node; the helper moves it on
            // so the next element can be read.
            WorksheetXmlReader.AdvanceToContent(reader);

            return res;
        }

        /// <summary>
        /// Converts node value to bool and returns it
        /// </summary>
        /// <param name="reader">XML reader</param>
        /// <returns></returns>
        public static bool ReadBooleanValue(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            string value = ReadStringValue(reader);
            // XmlConvert accepts only "true", "false", "1" and "0" and throws FormatException
            // otherwise.
            return XmlConvert.ToBoolean(value);
        }

        /// <summary>
        /// Returns node value as Int32
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static int ReadIntValue(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            string value = ReadStringValue(reader);
            // Throws FormatException for non-numeric text and OverflowException for values outside
            // the Int32 range.
            return XmlConvert.ToInt32(value);
        }

        /// <summary>
        /// Converts node value to double and returns it
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static double ReadDoubleValue(XmlReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            string value = ReadStringValue(reader);
            // Uses invariant XML number syntax, so "1.5" parses but "1,5" does not. "INF", "-INF"
            // and "NaN" are also accepted.
            return XmlConvert.ToDouble(value);
        }

        /// <summary>
        /// Reads border data
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="border"></param>
        public static void ReadBorder(XmlReader reader, XlsChartBorder border, WorksheetXmlReader parser)
        {
            // Delegates with false as the third argument.
            ShapeXmlReader.ReadLineBorder(reader, border, false, parser);
        }

        /// <summary>
        /// Reads fill pattern and colors
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="fill"></param>
        public static void ReadFill(XmlReader reader, IShapeFill fill, WorksheetXmlReader parser)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            if (reader.LocalName != "type")
                throw new XmlException("Unexpected element");

            string value = null;
            if (reader.MoveToAttribute("val"))
                value = reader.Value;

            string fillType = value;
            // Used only when the type element has no val attribute.
            int patternFrom = 28;
            if (fillType != null)
                patternFrom = (int)Enum.Parse(typeof(GradientPattern2007), fillType, false);

            GradientPattern2007 xlsxPattern = (GradientPattern2007)patternFrom;
            // A numeric cast between the two enums: the value passes through unchanged, so a
            // member of one enum corresponds to the member of the other with the same underlying
            // number.
            GradientPatternType pattern = (GradientPatternType)xlsxPattern;
            fill.Pattern = pattern;
            // Returns from the val attribute to the element so IsEmptyElement and Read act on the
            // element itself.
            reader.MoveToElement();

            if (!reader.IsEmptyElement)
            {
                reader.Read();

                while (!(reader.NodeType == XmlNodeType.EndElement))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        string localName = reader.LocalName;
                        if (localName == "fgClr")
                        {
                            // Steps into fgClr so ReadStopColor starts on its color child. The
                            // alpha and channel outputs are discarded. The Read after it consumes
                            // the fgClr end tag.
                            reader.Read();
                            int alpha;
                            int red;
                            int green;

                            Color foreColor = ShapeXmlReader.ReadStopColor(reader, out alpha, out red, out green, parser);
                            fill.ForeColor = foreColor;
                            reader.Read();
                        }
                        else if (localName == "bgClr")
                        {
                            // Same pattern as fgClr, but the color goes to the back color.
                            reader.Read();
                            int alpha;
                            int red;
                            int green;
                            Color backColor = ShapeXmlReader.ReadStopColor(reader, out alpha, out red, out green, parser);
                            fill.BackColor = backColor;
                            reader.Read();
                        }
                        else
                            reader.Skip();
                    }
                    else
                        reader.Skip();
                }
            }

            // Consumes either the self-closing type element or its end tag.
            reader.Read();
        }


        /// <summary>
        /// Reads the color child elements into the specified color.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="parser"></param>
        /// <param name="color"></param>
        public static void ReadColorValue(XmlReader reader, WorksheetXmlReader parser, OColor color)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.Read();

            while (!(reader.NodeType == XmlNodeType.EndElement))
            {
                // Only srgbClr children are applied; any other color form is skipped. The loop
                // relies on ReadColorInto consuming the srgbClr node.
                if (reader.LocalName == "srgbClr")
                {
                    int alpha;
                    // Only the color is kept here; the alpha read from the element is dropped.
                    ReadColorInto(reader, parser, color, out alpha);
                }
                else
                    reader.Skip();
            }

            reader.Read();
        }

        public static void ReadInteriorColorIndex(XmlReader reader, XlsChartInterior interior, WorksheetXmlReader parser, out int opacity)
        {
            if (interior == null)
                throw new ArgumentNullException("interior");
            // Writes into the interior's existing foreground color object and returns the read
            // alpha to the caller as opacity.
            ReadColorInto(reader, parser, interior.ForegroundColorObject, out opacity);
            // Marks the interior as explicitly formatted, unlike ReadInterior, which reads the
            // same color and leaves this flag alone.
            interior.UseDefaultFormat = false;
        }

        public static void ReadInterior(XmlReader reader, XlsChartInterior interior, WorksheetXmlReader parser)
        {
            int num;
            if (interior == null)
                throw new ArgumentNullException("interior");
            ReadColorInto(reader, parser, interior.ForegroundColorObject, out num);
        }

        internal static void ReadColor(XmlReader reader, WorksheetXmlReader parser, OColor color)
        {
            int num;
            // Thin wrapper over ReadColorInto for callers that do not need the alpha value.
            ReadColorInto(reader, parser, color, out num);
        }
    }
