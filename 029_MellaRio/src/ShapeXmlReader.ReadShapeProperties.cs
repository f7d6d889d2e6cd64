/*
 * Reads shape formatting from an XML stream into chart format objects. ReadShapeProperties walks
 * the children of one element and maps each child's local name to an index through a name table
 * built on first use. It then hands each child to a reader for border, solid, gradient or picture
 * fill, pattern, shadow or 3D settings, and skips the fill children when skipFill is set.
 * ReadFormat3D and the inline bevel loop fill a Format3D, and ReadScene3D copies attribute strings
 * from the children of a nested element into a ChartManualLayout. ReadShapeProperties and
 * ReadFormat3D expect the reader on their start element and leave it past that element's end tag,
 * so the caller can go on reading siblings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class ShapeXmlReader
{
	/// <summary>
	/// The reader must sit on the expected start element and format must be non-null, or the method
	/// throws. holder must also be non-null, because GetWorksheetReader is called before any child
	/// is read.
	/// </summary>
	internal static void ReadShapeProperties(XmlReader reader, IChartFormat2 format, WorkbookDataHolder holder, RelationsCollection relations, bool skipFill)
	{
		int key = 3;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", key))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", key));
		}
		if (format == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}

		// The interior is reset to no pattern and default format before any child is read, so a
		// shape with no fill children ends up with defaults.
		XlsChartInterior interior = format.Interior;
		// 100000 stands for fully opaque; the alpha read in case 1 is scaled against it, e.g.
		// alpha 25000 gives Transparency 1 - 25000/100000 = 0.75.
		int alpha = 100000;
		if (interior != null)
		{
			interior.Pattern = ExcelPatternType.None;
			interior.UseDefaultFormat = true;
		}

		WorksheetXmlReader worksheetReader = holder.GetWorksheetReader();
		// An empty element is consumed and the method returns early, before the border is marked
		// as default.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		reader.Read();
		if (format.HasBorder)
		{
			format.Border.UseDefaultFormat = true;
		}

		// The loop stops at the parent's end tag, so every branch must move the reader past the
		// current child or the loop would never advance.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}

			// The table is built once and kept in a static field for later calls. Dictionary.Add
			// throws on a duplicate key, so the nine names must be distinct.
			if (LookupTables.LookupTable004 == null)
			{
				Dictionary<string, int> table = new Dictionary<string, int>(9);
				table.Add(RecordTableEnumerator.GetString("", key), 0);
				table.Add(RecordTableEnumerator.GetString("", key), 1);
				table.Add(RecordTableEnumerator.GetString("", key), 2);
				table.Add(RecordTableEnumerator.GetString("", key), 3);
				table.Add(RecordTableEnumerator.GetString("", key), 4);
				table.Add(RecordTableEnumerator.GetString("", key), 5);
				table.Add(RecordTableEnumerator.GetString("", key), 6);
				table.Add(RecordTableEnumerator.GetString("", key), 7);
				table.Add(RecordTableEnumerator.GetString("", key), 8);
				LookupTables.LookupTable004 = table;
			}

			int index;
			// Names missing from the table are skipped together with their whole subtree.
			if (!LookupTables.LookupTable004.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}

			switch (index)
			{
			case 0:
				ReadBorder(reader, format.Border, worksheetReader);
				break;

			case 1:
				if (skipFill)
				{
					reader.Skip();
					break;
				}
				// ReadInteriorColorIndex returns the colour's alpha, and the next line turns it
				// into a Fill transparency between 0 and 1.
				ReadInteriorColorIndex(reader, format.Interior, worksheetReader, out alpha);
				format.Fill.Transparency = 1f - alpha / 100000f;
				if (format.Fill != null)
				{
					format.Fill.FillType = ShapeFillType.SolidColor;
				}
				break;

			case 2:
				if (skipFill)
				{
					reader.Skip();
					break;
				}
				ReadFill(reader, format.Fill, worksheetReader);
				break;

			case 3:
				if (skipFill)
				{
					reader.Skip();
					break;
				}
				// The stops are applied to the fill and also stored in PreservedGradient. The
				// interior is marked non-default so the gradient is not replaced by default
				// formatting.
				GradientStops stops = ReadGradientStops(reader, worksheetReader);
				ApplyGradientFill(stops, format.Fill);
				format.Fill.PreservedGradient = stops;
				format.Interior.UseDefaultFormat = false;
				break;

			case 4:
				if (skipFill)
				{
					reader.Skip();
					break;
				}
				ReadShapeFill(reader, format.Fill, relations, holder);
				break;

			case 5:
				if (format.Fill == null)
				{
					reader.Skip();
					break;
				}
				// A pattern fill is set to the default pattern value and the interior pattern is
				// cleared; the element's content is not read, and Skip consumes it.
				format.Fill.FillType = ShapeFillType.Pattern;
				format.Fill.Pattern = default(GradientPatternType);
				format.Interior.Pattern = ExcelPatternType.None;
				reader.Skip();
				break;

			case 6:
				ParseShadowElement(reader, format.Shadow, relations, holder, worksheetReader);
				break;

			case 7:
				ReadFormat3D(reader, format.Format3D, relations, holder);
				break;

			case 8:
				// A missing material attribute sets MaterialType to None instead of leaving the
				// earlier value.
				if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
				{
					string material = reader.Value;
					format.Format3D.MaterialType = ParseMaterialType(material, reader);
				}
				else
				{
					format.Format3D.MaterialType = XLSXChartMaterialType.None;
				}

				// MoveToElement brings the reader back from the attribute to the element, so
				// IsEmptyElement and Read work on the element itself.
				reader.MoveToElement();
				if (reader.IsEmptyElement)
				{
					reader.Read();
					break;
				}

				reader.Read();
				while (reader.NodeType != XmlNodeType.EndElement)
				{
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Skip();
						continue;
					}

					// These defaults are set again for each child, so an attribute read for the
					// top bevel never carries over into the bottom bevel. ParseBevelType receives
					// the default for any attribute that is missing.
					string width = RecordTableEnumerator.GetString("", key);
					string height = RecordTableEnumerator.GetString("", key);
					string preset = RecordTableEnumerator.GetString("", key);
					string childName = reader.LocalName;
					if (childName == null)
					{
						reader.Skip();
					}
					else if (childName == RecordTableEnumerator.GetString("", key))
					{
						if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
						{
							width = reader.Value;
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
						{
							height = reader.Value;
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
						{
							preset = reader.Value;
						}
						format.Format3D.BevelTopType = ParseBevelType(width, height, preset, reader);
					}
					else if (childName == RecordTableEnumerator.GetString("", key))
					{
						if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
						{
							width = reader.Value;
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
						{
							height = reader.Value;
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.GetString("", key)))
						{
							preset = reader.Value;
						}
						format.Format3D.BevelBottomType = ParseBevelType(width, height, preset, reader);
					}
					else
					{
						reader.Skip();
					}
				}
				// Consumes the end tag of the 3D element whose bevel children were just read.
				reader.Read();
				break;

			default:
				reader.Skip();
				break;
			}
		}

		// Consumes the parent's end tag, leaving the reader on the node after this element.
		reader.Read();
	}

	/// <summary>
	/// Only one kind of child is used, and only one of its attributes, which sets LightingType;
	/// every other child is skipped.
	/// </summary>
	private static void ReadFormat3D(XmlReader reader, Format3D format, RelationsCollection relations, WorkbookDataHolder holder)
	{
		int key = 19;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", key))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", key));
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}

			string name = reader.LocalName;
			if (name != null && name == RecordTableEnumerator.GetString("", key))
			{
				reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
				string lighting = reader.Value;
				format.LightingType = ParseLightingType(lighting);
			}
			else
			{
				reader.Skip();
			}
		}

		reader.Read();
	}

	internal static void ReadScene3D(XmlReader reader, ChartManualLayout settings, WorkbookDataHolder holder)
	{
		int key = 7;
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.GetString("", key));
		}
		if (reader.LocalName != RecordTableEnumerator.GetString("", key))
		{
			throw new XmlException(RecordTableEnumerator.GetString("", key));
		}
		if (reader.IsEmptyElement)
		{
			WorksheetXmlReader.AdvanceToContent(reader);
			return;
		}

		WorksheetXmlReader.AdvanceToContent(reader);
		// After stepping into the content, the method returns without consuming anything more if
		// the next element has another name.
		if (reader.LocalName != RecordTableEnumerator.GetString("", key))
		{
			return;
		}
		// An empty inner element is handled with two Read calls, one past that element and one
		// past the node after it.
		if (reader.IsEmptyElement)
		{
			reader.Read();
			reader.Read();
			return;
		}

		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					// This table is built once, like LookupTable004, and each of its nine indexes
					// stores one attribute value as a string in the matching layout property.
					if (LookupTables.LookupTable005 == null)
					{
						Dictionary<string, int> table = new Dictionary<string, int>(9);
						table.Add(RecordTableEnumerator.GetString("", key), 0);
						table.Add(RecordTableEnumerator.GetString("", key), 1);
						table.Add(RecordTableEnumerator.GetString("", key), 2);
						table.Add(RecordTableEnumerator.GetString("", key), 3);
						table.Add(RecordTableEnumerator.GetString("", key), 4);
						table.Add(RecordTableEnumerator.GetString("", key), 5);
						table.Add(RecordTableEnumerator.GetString("", key), 6);
						table.Add(RecordTableEnumerator.GetString("", key), 7);
						table.Add(RecordTableEnumerator.GetString("", key), 8);
						LookupTables.LookupTable005 = table;
					}

					int index;
					if (LookupTables.LookupTable005.TryGetValue(name, out index))
					{
						switch (index)
						{
						case 0:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.LayoutTarget = reader.Value;
							break;
						case 1:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.Left = reader.Value;
							break;
						case 2:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.Top = reader.Value;
							break;
						case 3:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.Width = reader.Value;
							break;
						case 4:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.Height = reader.Value;
							break;
						case 5:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.XMode = reader.Value;
							break;
						case 6:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.YMode = reader.Value;
							break;
						case 7:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.WidthMode = reader.Value;
							break;
						case 8:
							reader.MoveToAttribute(RecordTableEnumerator.GetString("", key));
							settings.HeightMode = reader.Value;
							break;
						}
					}
				}
			}
			// Skip runs after every node, matched or not, so each child is read and consumed in
			// one pass through the loop.
			reader.Skip();
		}

		WorksheetXmlReader.AdvanceToContent(reader);
		WorksheetXmlReader.AdvanceToContent(reader);
	}

	/// <summary>
	/// The position of the first row in LightingNames whose first entry equals name becomes the
	/// enum value, so the row order must match the enum order; e.g. a match in row 2 returns
	/// (XLSXChartLightingType)2. If no row matches, ThreePoint is returned.
	/// </summary>
	internal static XLSXChartLightingType ParseLightingType(string name)
	{
		XLSXChartLightingType result = XLSXChartLightingType.ThreePoint;
		for (int index = 0; index < ChartTextAreaWriter.LightingNames.GetLength(0); index++)
		{
			if (name.Equals(ChartTextAreaWriter.LightingNames[index][0]))
			{
				result = (XLSXChartLightingType)index;
				return result;
			}
		}
		return result;
	}
}
