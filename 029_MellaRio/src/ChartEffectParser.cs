/*
 * Reads chart XML into chart model objects using a forward-only XmlReader. ReadChartAreaLayout
 * walks a chart area element and passes each child to ReadChartAreaRelations. That method sends
 * text, shape and text-property children to the readers for each. Smaller helpers read one value
 * attribute as text, bool, int or double, and read pattern fills and colors. Every reader expects
 * to start on the element it parses. It leaves the reader past that element, so callers can keep
 * looping over siblings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlReaders;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Reads some common nodes.
/// </summary>
internal partial class ChartEffectParser
{
		#region Constants

		private const string NullValue = "null";

		private const int MaxValue = 100;
		private const int ZeroOffset = 0;
		private const int ZeroIndex = 0;
		private const int DefaultIndex = 0;

		/// <summary>
		/// Pattern value used by ReadShapeFill when the patternFillNode has no patternAttribute.
		/// </summary>
		private const int DefaultPatternValue = 28;

		/// <summary>
		/// Line-pattern lookup keyed by a pair of preset name and shade name; the shade part is
		/// empty for all presets except the three gray ones.
		/// </summary>
		private static Dictionary<KeyValuePair<string, string>, ChartLinePatternType> LinePatternMap;
		/// <summary>
		/// Static and shared by every caller; each SetWorkbook call replaces the value for all
		/// later reads.
		/// </summary>
		private static XlsWorkbook workbook;

		#endregion

		#region Initializers
		static ChartEffectParser()
		{
			LinePatternMap = new Dictionary<KeyValuePair<string, string>, ChartLinePatternType>();
			// Different keys may map to the same type, e.g. linePattern03 and linePattern09 both
			// give Dot, so reverse lookups are not unique.
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern01", string.Empty), ChartLinePatternType.Solid);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern02", string.Empty), ChartLinePatternType.Dash);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern03", string.Empty), ChartLinePatternType.Dot);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern04", string.Empty), ChartLinePatternType.DashDot);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern05", string.Empty), ChartLinePatternType.DashDotDot);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern06", "shade1"), ChartLinePatternType.DarkGray);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern07", "shade2"), ChartLinePatternType.MediumGray);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern08", "shade3"), ChartLinePatternType.LightGray);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern09", string.Empty), ChartLinePatternType.Dot);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern10", string.Empty), ChartLinePatternType.DashDot);
			LinePatternMap.Add(new KeyValuePair<string, string>("linePattern11", string.Empty), ChartLinePatternType.DashDotDot);
		}
		#endregion

		#region Public methods

		public static void SetWorkbook(XlsWorkbook book)
		{
			workbook = book;
		}

		/// <summary>
		/// Reads chart area properties.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="area"></param>
		/// <param name="xls"></param>
		/// <param name="relations"></param>
		public static void ReadChartArea(XmlReader reader, ChartTextArea area,
			AnchorInfo xls, RelationsCollection relations)
		{
			// Passes a null size, so ReadChartAreaSize leaves area.Size unchanged.
			ReadChartAreaLayout(reader, area, xls, relations, null);
		}

		/// <summary>
		/// Reads chart area properties.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="area"></param>
		/// <param name="xls"></param>
		/// <param name="relations"></param>
		public static void ReadChartAreaLayout(XmlReader reader, ChartTextArea area,
			AnchorInfo xls, RelationsCollection relations, float? size)
		{
            if (reader == null)
                throw new ArgumentNullException( "reader" );
            // The reader null check runs first, so a call with both arguments null reports
            // "reader".
            if ( area != null )
            {
                // For an empty element there are no children to visit, and only the final Read
                // runs, which moves past the self-closing tag.
                if ( !reader.IsEmptyElement )
                {
                    reader.Read();
                    // Each ReadChartAreaRelations call must advance the reader, or this loop never
                    // reaches the end tag.
                    while ( reader.NodeType != XmlNodeType.EndElement )
                    {
                        ReadChartAreaRelations( reader, area, relations, xls, size );
                    }
                }
                // Consumes the closing tag, or the empty element itself, leaving the reader on the
                // next sibling.
                reader.Read();
            }
            else
                throw new ArgumentNullException( "area" );
		}

		/// <summary>
		/// Reads a single child node of the chart area.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="area">The area.</param>
		/// <param name="relations">The relations.</param>
		/// <param name="xls">The anchor.</param>
		/// <param name="size">The size.</param>
		public static void ReadChartAreaRelations( XmlReader reader, ChartTextArea area,
			RelationsCollection relations, AnchorInfo xls, float? size )
		{
			// Non-element nodes such as whitespace or comments are skipped one at a time. A node
			// named chartAreaNode is left where it is.
			if (reader.NodeType != XmlNodeType.Element)
			{
				if (reader.LocalName != "chartAreaNode")
					reader.Skip();
				return;
			}

			string nameSpace = reader.LocalName;

			switch (nameSpace)
			{
				case "textNode":
					{
						// Text children are handed to ReadShape with the color context taken from
						// the anchor, and with the optional font size.
						ReadShape(reader, area, xls.aiuc(), size);
						break;
					}
				case "layoutNode":
					{
						// The layout is kept as a raw stream instead of being parsed here.
						Stream stream = ShapeParser.ReadNodeAsStream(reader);
						area.LayoutStream = stream;
						break;
					}
				case "shapePropertiesNode":
					{
						IChartFrameFormat frameFormat = area.FrameFormat;
						// Wraps the frame's border, interior, fill, shadow and 3-D parts in one
						// format object, so ReadRelations writes straight into the area's own
						// frame. An 'as' cast yields null if a part is not of the expected
						// concrete type.
						ChartFormatBase format = new SeriesFormatSnapshot(
							frameFormat.Border as XlsChartBorder,
							frameFormat.Interior as XlsChartInterior,
							frameFormat.Fill as ChartFill,
							frameFormat.Shadow, frameFormat.Format3D);

						ReadRelations(reader, format, xls, relations);
						break;
					}
				case "textPropertiesNode":
					{
						( (XlsChartTextArea)area ).ParagraphType =
							ChartParagraphType.Default;
						ReadChartAreaSize(reader, area, xls.aiuc(), size);
						break;
					}
				case "overlayNode":
					{
						// As with the layout, the overlay node is kept unparsed as a stream, which
						// also requires the XlsChartTextArea cast.
						Stream stream = ShapeParser.ReadNodeAsStream(reader);
						((XlsChartTextArea)area).OverlayStream = stream;
						break;
					}
				default:
					{
						reader.Skip();
						break;
					}
			}
		}

		/// <summary>
		/// Parses the text area.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="area">The area.</param>
		/// <param name="provider">The provider.</param>
		/// <param name="size">The size.</param>
		private static void ReadChartAreaSize(XmlReader reader, ChartTextArea area,
			ChartColorContext provider, double? size)
		{
			if (reader == null)
				throw new ArgumentNullException( "reader" );
			if (area == null)
				throw new ArgumentNullException( "area" );

			// Callers must position the reader on the textPropertiesNode start tag; any other node
			// raises XmlException.
			if (reader.LocalName != "textPropertiesNode")
			{
				throw new XmlException( "exception" );
			}

			reader.Read();
			// Skips forward until a body or paragraph node, or the first end tag, is reached.
			while (reader.NodeType != XmlNodeType.EndElement
				&& reader.LocalName != "bodyNode"
				&& reader.LocalName != "paragraphNode")
			{
				reader.Read();
			}

			// The size is applied whether or not a paragraph node follows. A float size from
			// ReadChartAreaLayout widens to double on the way in.
			if (size != null)
			{
				area.Size = size.Value;
			}

			if (reader.LocalName == "paragraphNode")
			{
				ReadRunProperties(reader, area, provider, null);
				// After the run properties are read, the reader advances until it reaches the node
				// named textPropertiesNode again, which is the closing tag. The final Read then
				// steps past it.
				while (reader.LocalName != "textPropertiesNode")
				{
					reader.Read();
				}
			}

			reader.Read();
		}

		/// <summary>
		/// Returns the text of the value attribute.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The attribute value.</returns>
		public static string ReadAttributeText(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException( "reader" );
			}

			// The value must come from an attribute named valueAttribute; an element without it
			// raises XmlException.
			if (!reader.MoveToAttribute("valueAttribute"))
			{
				throw new XmlException();
			}

			// The value is captured before the reader is handed on, so any repositioning in that
			// call does not change the returned text.
			string value = reader.Value;
			ChartColorContext.appw(reader);
			return value;
		}

		/// <summary>
		/// Returns the bool value.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The value that was read.</returns>
		public static bool ReadBooleanValue(XmlReader reader)
		{
			if (reader == null)
            {
                throw new ArgumentNullException( "reader" );
            }

			string value = ReadAttributeText(reader);
			// XmlConvert accepts only "true", "false", "1" and "0"; anything else raises
			// FormatException.
			return XmlConvert.ToBoolean(value);
		}

		/// <summary>
		/// Returns the int value.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The value that was read.</returns>
		public static int ReadIntValue(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException( "reader" );
			}

			string value = ReadAttributeText(reader);
			// Throws FormatException for non-numeric text and OverflowException outside the Int32
			// range; parsing does not depend on culture.
			return XmlConvert.ToInt32(value);
		}

		/// <summary>
		/// Returns the double value.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <returns>The value that was read.</returns>
		public static double ReadDoubleValue(XmlReader reader)
		{
			if (reader == null)
			{
				throw new ArgumentNullException( "reader" );
			}

			string value = ReadAttributeText(reader);
			// Parsing does not depend on culture and accepts "INF", "-INF" and "NaN", so callers
			// may receive non-finite values.
			return XmlConvert.ToDouble(value);
		}

		/// <summary>
		/// Parses the chart border.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="border">The border.</param>
		/// <param name="provider">The provider.</param>
		public static void ReadChartBorder(XmlReader reader, XlsChartBorder border,
			ChartColorContext provider)
		{
			// Delegates to the four-argument overload with its flag argument set to false.
			ReadChartBorder(reader, border, false, provider);
		}

		/// <summary>
		/// Parses the pattern fill.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="fill">The fill.</param>
		/// <param name="provider">The provider.</param>
		public static void ReadShapeFill(XmlReader reader, IShapeFill fill,
			ChartColorContext provider)
		{
			int theme, tint, tintType;
			string fillType = null;

            if (reader == null)
                throw new ArgumentNullException( "reader" );

			if (reader.LocalName != "patternFillNode")
            {
                throw new XmlException( "exception" );
            }

			// The attribute is optional; when it is absent, DefaultPatternValue is used instead of
			// a parsed name.
			if (reader.MoveToAttribute("patternAttribute"))
				fillType = reader.Value;
			else
				fillType = null;

		    // Enum.Parse is case-sensitive here and throws ArgumentException for a name that is
		    // not an XLSXGradientPattern member. The result is converted to GradientPatternType by
		    // numeric value.
		    int patternType = fillType != null
				? (int)(XLSXGradientPattern)Enum.Parse(typeof(XLSXGradientPattern), fillType, false)
				: DefaultPatternValue;
			GradientPatternType pattern = (GradientPatternType)
				(XLSXGradientPattern)patternType;
			fill.Pattern = pattern;
			// Returns from the attribute to the element so that IsEmptyElement reports on the
			// element rather than the attribute.
			reader.MoveToElement();

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
						continue;
					}

					string nameSpace = reader.LocalName;
					if (nameSpace == "foregroundNode")
					{
						// Steps into the child color element, reads it, then steps past the
						// closing foreground tag. The theme and tint outputs are discarded.
						reader.Read();
						fill.ForeColor = ReadStopColor(reader, out theme, out tint, out tintType, provider);
						reader.Read();
					}
					else if (nameSpace == "backgroundNode")
					{
						reader.Read();
						fill.BackColor = ReadStopColor(reader, out theme, out tint, out tintType, provider);
						reader.Read();
					}
					else
						reader.Skip();
				}
			}
			reader.Read();
		}

		/// <summary>
		/// Parses the color.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="color">The color.</param>
		/// <param name="provider">The provider.</param>
		public static void ReadLineWidth(XmlReader reader,
			ChartColorContext provider, OColor color)
		{
			if (reader == null)
            {
                throw new ArgumentNullException( "reader" );
            }

			if (!reader.IsEmptyElement)
			{
				reader.Read();
				// Each child named colorNode is read into the given color object; every other
				// child, text nodes included, is skipped.
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					string nameSpace = reader.LocalName;
					if (nameSpace == "colorNode")
					{
						int colorType;
						ReadColorsInto(reader, provider, color, out colorType);
					}
					else
						reader.Skip();
				}
			}
			reader.Read();
		}

		/// <summary>
		/// Parses the interior color.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="interior">The interior.</param>
		/// <param name="provider">The provider.</param>
		public static void ReadChartInteriorColor(XmlReader reader,
			XlsChartInterior interior, ChartColorContext provider, out int clrType)
		{
			if (interior == null)
			{
				throw new ArgumentNullException( "interior" );
			}

			// The color type found while reading is returned to the caller through clrType.
			ReadColorsInto(reader, provider, interior.ForegroundColorObject, out clrType);

			// Marks the interior as explicitly formatted once its color has been read.
			interior.UseDefaultFormat = false;
		}

		/// <summary>
		/// Parses the interior color.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="interior">The interior.</param>
		/// <param name="provider">The provider.</param>
		public static void ReadChartInterior(XmlReader reader,
			XlsChartInterior interior, ChartColorContext provider)
		{
			if (interior != null)
			{
				int clrType;
				// Unlike ReadChartInteriorColor, this discards the color type and leaves
				// UseDefaultFormat as it was.
				ReadColorsInto(reader, provider, interior.ForegroundColorObject, out clrType);
			}
			else
				throw new ArgumentNullException( "interior" );
		}

		/// <summary>
		/// Parses the color.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="color">The color.</param>
		/// <param name="provider">The provider.</param>
		internal static void ReadColorElement(XmlReader reader,
			ChartColorContext provider, OColor color)
		{
			int clrType;
			// The color type output is not needed here and is discarded.
			ReadColorsInto(reader, provider, color, out clrType);
		}
		#endregion
}
