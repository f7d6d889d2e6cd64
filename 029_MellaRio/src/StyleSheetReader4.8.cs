/*
 * Reads spreadsheet style XML with a forward-only XmlTextReader and pushes what it finds into the
 * current workbook. Column-range elements are applied to the active sheet's columns. A section
 * element is walked for cell-format children, whose attributes set workbook-wide options and whose
 * font and fill children build a CellFormat8 applied to the workbook. Each reader method consumes
 * its whole element, through Skip or ReadEndElement, so a caller can loop over siblings. The
 * methods share the workbook field, mainNamespace, StyleSheet.codes and an attribute lookup table
 * kept on ColorIndexTable.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
internal partial class StyleSheetReader4 
{
		/// <summary>
		/// Applies one column-range element to the active sheet and returns the highest 0-based
		/// column index seen so far; callers pass that value back as lastColumn for the next
		/// element. When lastColumn is greater, it is returned unchanged.
		/// </summary>
		private int ReadStyleIndex(XmlTextReader reader, int lastColumn)
		{
			// The range bounds are 0-based, and -1 means the attribute was absent.
			int first = -1;
			int last = -1;
			int styleIndex = -1;
			// A value of -1 marks an absent outline level, so the level is applied only when one
			// was read.
			short outlineLevel = -1;
			double width = -1.0;
			bool hasWidth = false;
			bool hidden = false;
			bool customFlag = false;
			bool collapsed = false;
			// An element without attributes is consumed and changes nothing, so the running
			// maximum comes back as it was.
			if (!reader.HasAttributes)
			{
				reader.Skip();
				return lastColumn;
			}
			while (reader.MoveToNextAttribute())
			{
				string localName;
				if ((localName = reader.LocalName) == null)
				{
					continue;
				}
				// The name-to-case table is built on first use and then reused by later calls and
				// later attributes.
				if (ColorIndexTable.StyleIndexAttributes == null)
				{
					Dictionary<string, int> attributes = new Dictionary<string, int>(9);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 0);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 1);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 2);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 3);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 4);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 5);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 6);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 7);
					attributes.Add(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 11), 8);
					ColorIndexTable.StyleIndexAttributes = attributes;
				}
				int attribute;
				// Attribute names missing from the table are passed over without being read.
				if (!ColorIndexTable.StyleIndexAttributes.TryGetValue(localName, out attribute))
				{
					continue;
				}
				switch (attribute)
				{
				case 0:
					// The value is 1-based. Setting last as well means a range with only its start
					// attribute covers that one column; for example, 3 gives columns 2 to 2.
					first = ValueConverter4.ToInt32(reader.Value) - 1;
					last = first;
					continue;
				case 1:
					last = ValueConverter4.ToInt32(reader.Value) - 1;
					continue;
				case 2:
					width = ValueConverter4.ToDouble(reader.Value);
					hasWidth = true;
					continue;
				case 3:
					styleIndex = ValueConverter4.ToInt32(reader.Value);
					continue;
				case 4:
					hidden = ValueConverter4.ToBoolean(reader.Value);
					continue;
				case 6:
					outlineLevel = ValueConverter4.ToInt16(reader.Value);
					continue;
				case 7:
					customFlag = ValueConverter4.ToBoolean(reader.Value);
					continue;
				case 8:
					collapsed = ValueConverter4.ToBoolean(reader.Value);
					continue;
				default:
					continue;
				}
			}
			// This returns from the attribute nodes to the element so that Skip consumes the
			// element together with its content.
			reader.MoveToElement();
			reader.Skip();
			ColumnFormat columns = workbook.GetActiveSheet().GetColumns();
			double defaultWidth = columns.GetDefaultWidth();
			// The default width is only a fallback; it is never written to an entry, because
			// Apply(columnWidth) runs only when hasWidth is set.
			double columnWidth = hasWidth ? ToPixelWidth(width) : defaultWidth;
			// Style 15 is used when no style index was given or when the codes entry for that
			// index is null.
			int style = 15;
			if (styleIndex != -1)
			{
				object code = StyleSheet.codes[styleIndex];
				if (code != null)
				{
					style = (int)code;
				}
			}
			// Math.Max lets a range that has only an end attribute start at column 0. When neither
			// bound was given, last stays -1 and no column is touched.
			for (int column = Math.Max(first, 0); column <= last; column++)
			{
				CellEntry entry;
				// For a range that starts at or past the highest column already seen, columns are
				// plainly added, while an overlapping range reuses existing entries through
				// GetOrAddColumn.
				if (last < 16383)
				{
					entry = first >= lastColumn ? columns.AddColumn(column) : columns.GetOrAddColumn(column);
				}
				else
				{
					// A range reaching index 16383 or beyond becomes one trailing entry indexed at
					// first, and the break below stops the loop after this single pass.
					entry = columns.AddTrailingColumn();
					entry.SetIndex(first);
				}
				if (hasWidth)
				{
					entry.Apply(columnWidth);
				}
				entry.Apply(style);
				if (outlineLevel != -1)
				{
					entry.Apply((byte)outlineLevel);
				}
				entry.SetHidden(hidden);
				entry.Apply(customFlag);
				entry.SetCollapsed(collapsed);
				if (last >= 16383)
				{
					break;
				}
			}
			// For example, lastColumn 4 and a range ending at 9 return 9, while a range ending at
			// 2 returns 4.
			return lastColumn > last ? lastColumn : last;
		}
		/// <summary>
		/// Converts a width read from XML into the value given to column entries, using the
		/// workbook's character width, padding and margin. The result is rounded to two decimals
		/// and capped at 255.
		/// </summary>
		private double ToPixelWidth(double width)
		{
			Workbook2 book = StyleSheet.Owner.GetWorkbook();
			int pixels = (int)(width * book.GetCharacterWidth() + 0.5);
			int characterWidth = book.GetCharacterWidth();
			int padding = book.GetPadding();
			int margin = book.GetMargin();
			// Widths narrower than one character plus the margin come back as a fraction. For
			// example, with character width 7 and margin 5, 6 pixels yield 0.5.
			if (pixels < characterWidth + margin)
			{
				return 1d * pixels / (characterWidth + margin);
			}
			// Worked case: width 10, character width 7 and padding 256 give 70 pixels, and 70
			// minus 7, times 100 over 7, rounds to 900, which yields 9.00.
			double result = (int)((pixels - (int)(characterWidth * padding / 256d + 0.5)) * 100d / characterWidth + 0.5) / 100d;
			if (result > 255.0)
			{
				return 255.0;
			}
			return result;
		}
		/// <summary>
		/// Walks the children of a section element and hands matching elements to
		/// ReadCellFormatElement, consuming every other child. An empty section is consumed at
		/// once.
		/// </summary>
		private void ReadStyleSection(XmlTextReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				// The namespace check compares references, so mainNamespace must be the exact
				// string instance the reader reports; an equal but separate string would cause
				// every child to be skipped.
				if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
				{
					this.ReadCellFormatElement(reader);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
		}
		/// <summary>
		/// Attributes without a namespace set workbook options one by one. A non-empty element then
		/// has its font and fill children collected into a new CellFormat8, which is applied only
		/// after its end tag is read.
		/// </summary>
		private void ReadCellFormatElement(XmlTextReader reader)
		{
			CellFormat8 format = null;
			FillEntry fill = null;
			string value = null;
			if (reader.HasAttributes)
			{
				while (reader.MoveToNextAttribute())
				{
					// Attributes in any namespace are ignored.
					if (reader.NamespaceURI != "")
					{
						continue;
					}
					string localName = reader.LocalName;
					if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionA(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionB(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionC(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetMeasure(ValueConverter4.ToMeasure(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetSetting(ValueConverter4.ToInt32(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.GetPositions()[0] = ValueConverter4.ToInt32(reader.Value);
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.GetPositions()[1] = ValueConverter4.ToInt32(reader.Value);
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.GetPositions()[2] = ValueConverter4.ToInt32(reader.Value);
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						// This value is split into two integer parts, and both parts are stored on
						// the workbook.
						value = reader.Value;
						int majorPart = 0;
						int minorPart = 0;
						DateConverter.ParseParts(value, out majorPart, out minorPart);
						workbook.SetMajorPart(majorPart);
						workbook.SetMinorPart(minorPart);
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetSetting(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionD(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionE(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionF(ValueConverter4.ToBoolean(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetCount(ValueConverter4.ToInt32(reader.Value));
					}
					else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
					{
						workbook.SetOptionG(ValueConverter4.ToBoolean(reader.Value));
					}
				}
				reader.MoveToElement();
			}
			// An empty element stops here: only its attribute options take effect, and no
			// CellFormat8 is built or applied.
			if (reader.IsEmptyElement)
			{
				reader.Skip();
				return;
			}
			format = new CellFormat8();
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
				{
					reader.Skip();
					continue;
				}
				if (reader.LocalName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
				{
					// ReadFontDefinition returns null for a font element without attributes, which
					// leaves Font null.
					format.Font = this.ReadFontDefinition(reader);
				}
				else if (reader.LocalName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1))
				{
					// A fill element without attributes adds nothing; either way, Skip below
					// consumes it.
					if (reader.HasAttributes)
					{
						fill = new FillEntry();
						fill.ColorValue = reader.GetAttribute(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
						fill.ColorTag = reader.GetAttribute(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
						fill.ColorName = reader.GetAttribute(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
						value = reader.GetAttribute(global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 1));
						if (value != null)
						{
							// ColorIndex is set only when its attribute is present, so the entry
							// otherwise keeps its default.
							fill.ColorIndex = ValueConverter4.ToInt32(value);
						}
						format.Fills.Add(fill);
					}
					reader.Skip();
				}
				else
				{
					reader.Skip();
				}
			}
			reader.ReadEndElement();
			format.ApplyTo(workbook);
		}
		/// <summary>
		/// Builds font data from the attributes of a font element that have no namespace, and
		/// returns null for an element without attributes. Fields whose attributes are absent keep
		/// their defaults, and the element is always consumed.
		/// </summary>
		private ExtensionData ReadFontDefinition(XmlTextReader reader)
		{
			if (!reader.HasAttributes)
			{
				reader.Skip();
				return null;
			}
			ExtensionData font = new ExtensionData();
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string localName = reader.LocalName;
				if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
				{
					font.Name = reader.Value;
				}
				else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
				{
					font.Family = reader.Value;
				}
				else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
				{
					font.Style = reader.Value;
				}
				else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
				{
					font.Size = ValueConverter4.ToDouble(reader.Value);
				}
				else if (localName == global::MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", 12))
				{
					font.Weight = ValueConverter4.ToDouble(reader.Value);
				}
			}
			// This steps back from the last attribute to the element so that Skip moves past the
			// whole font element.
			reader.MoveToElement();
			reader.Skip();
			return font;
		}
}
