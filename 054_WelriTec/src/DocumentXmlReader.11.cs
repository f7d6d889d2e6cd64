  /*
   * Reads table and row formatting from an XML stream into the document model. ReadTableElement
   * walks the child elements of a properties element. It maps each element name to a case index
   * through a lookup table that is built once and kept in LookupTables, then hands the element to
   * a helper that sets values on the owning table or on the row format taken from the owner.
   * Elements with no handler are kept as raw streams on the table format, or on the tracked-change
   * format while a nested recursive read has trackTables set. ApplyRowBorders and
   * ClearTableBorders adjust borders once the table formatting is known.
   */
  using System;
using System.Globalization;
using System.Xml;
using System.Drawing;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Fields.DocPropertyTypes;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Fields.OMath;

internal partial class DocumentXmlReader : IDisposable
{
		/// <summary>
		/// ReadLengthAttribute returns float.MaxValue when there is no usable value, and then the
		/// existing height is kept. Only a rule value of "0" switches HeightType to Exactly; any
		/// other value leaves it unchanged.
		/// </summary>
		private void ReadRowHeight(XmlReader reader, TableRow row)
		{
			float height = this.ReadLengthAttribute(reader, "Ё", "Ё");
			if (height != float.MaxValue)
			{
				row.Height = height;
			}
			string heightRule = reader.GetAttribute("d", "d");
			if (heightRule != null && heightRule == "0")
			{
				row.HeightType = TableRowHeightType.Exactly;
			}
		}
		/// <summary>
		/// Does nothing unless the table has a format. With a style name present, each of the six
		/// table sides whose border type is None sets HasNoneStyle on the matching row side, and
		/// each side is checked on its own.
		/// </summary>
		private void ApplyRowBorders(TableRow row, WelriTec.Table table)
		{
			if (table.DocxTableFormat.HasFormat)
			{
				row.RowFormat.ImportContainer(table.DocxTableFormat.Format);
				row.RowFormat.Scaling = table.DocxTableFormat.Format.Scaling;
				row.RowFormat.LayoutType = table.DocxTableFormat.Format.LayoutType;
				if (!string.IsNullOrEmpty(table.DocxTableFormat.StyleName))
				{
					Borders tableBorders = table.DocxTableFormat.Format.Borders;
					Borders rowBorders = row.RowFormat.Borders;
					if (tableBorders.Horizontal.BorderType == BorderStyle.None)
					{
						rowBorders.Horizontal.HasNoneStyle = true;
					}
					if (tableBorders.Vertical.BorderType == BorderStyle.None)
					{
						rowBorders.Vertical.HasNoneStyle = true;
					}
					if (tableBorders.Right.BorderType == BorderStyle.None)
					{
						rowBorders.Right.HasNoneStyle = true;
					}
					if (tableBorders.Left.BorderType == BorderStyle.None)
					{
						rowBorders.Left.HasNoneStyle = true;
					}
					if (tableBorders.Top.BorderType == BorderStyle.None)
					{
						rowBorders.Top.HasNoneStyle = true;
					}
					if (tableBorders.Bottom.BorderType == BorderStyle.None)
					{
						rowBorders.Bottom.HasNoneStyle = true;
					}
				}
			}
		}
		/// <summary>
		/// Borders are forced to None only when there is no style name and the borders are still
		/// default, so styled or explicitly bordered tables are left alone.
		/// </summary>
		private void ClearTableBorders(XmlTableFormat format)
		{
			if (string.IsNullOrEmpty(format.StyleName) && format.Format.Borders.IsDefault)
			{
				format.Format.Borders.BorderType = BorderStyle.None;
			}
		}
		/// <summary>
		/// Expects the reader on the start element, and an empty element reads nothing. The table
		/// comes from the owner itself or from a row's OwnerTable; for any other owner it stays
		/// null.
		/// </summary>
		private void ReadTableElement(XmlReader reader, IDocumentObject owner)
		{
			if (!reader.IsEmptyElement)
			{
				string localName = reader.LocalName;
				RowFormat rowFormat = this.GetRowFormat(owner);
				bool consumed = false;
				reader.Read();
				this.SkipWhitespace(reader);
				WelriTec.Table table = owner as WelriTec.Table;
				if (owner is TableRow)
				{
					table = ((TableRow)owner).OwnerTable;
				}
				// The loop stops at the first end element or at any node that shares the opening
				// element's local name.
				while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName)
				{
					// Reset for each element: a handler that leaves it false has
					// ReadElementContent step past the element afterwards.
					consumed = false;
					if (reader.NodeType != XmlNodeType.Element)
					{
						reader.Read();
					}
					else
					{
						string elementName = reader.LocalName;
						int index;
						// Built on the first call only and stored in the shared LookupTables
						// field, so later reads reuse the same map.
						if (elementName != null && LookupTables.TableElementIndex == null)
						{
							Dictionary<string, int> elementIndex = new Dictionary<string, int>(18);
							elementIndex.Add("Ё", 0);
							elementIndex.Add("Ё", 1);
							elementIndex.Add("Ё", 2);
							elementIndex.Add("Ё", 3);
							elementIndex.Add("Ё", 4);
							elementIndex.Add("Ё", 5);
							elementIndex.Add("Ё", 6);
							elementIndex.Add("Ё", 7);
							elementIndex.Add("Ё", 8);
							elementIndex.Add("Ё", 9);
							elementIndex.Add("Ё", 10);
							elementIndex.Add("Ё", 11);
							elementIndex.Add("Ё", 12);
							elementIndex.Add("Ё", 13);
							elementIndex.Add("Ё", 14);
							elementIndex.Add("Ё", 15);
							elementIndex.Add("Ё", 16);
							elementIndex.Add("Ё", 17);
							LookupTables.TableElementIndex = elementIndex;
						}
						// A null or unknown name gets -1, which falls through to the default case.
						if (elementName == null || !LookupTables.TableElementIndex.TryGetValue(elementName, out index))
						{
							index = -1;
						}
						switch (index)
						{
						case 0:
							this.ReadTableStyle(reader, table);
							break;
						case 1:
						{
							string widthType = reader.GetAttribute("Ё", "Ё");
							if (widthType == "Ё")
							{
								table.PreferredTableWidth.SetWidthType(FtsWidth.Auto);
								table.PreferredTableWidth.SetWidth(0f);
							}
							else if (widthType == "Ё")
							{
								int percent = int.Parse(reader.GetAttribute("Ё", "Ё"));
								table.PreferredTableWidth.SetWidthType(FtsWidth.Percentage);
								// The stored percentage is the attribute divided by 50, so 2500
								// becomes 50.
								table.PreferredTableWidth.SetWidth(percent / 50f);
							}
							else if (widthType == "Ё")
							{
								// The text is parsed as decimal and converted to int, which rounds
								// to the nearest integer with ties to even, so "12.5" becomes 12.
								// Here the width is set before the type, unlike the other
								// branches.
								int points = Convert.ToInt32(Convert.ToDecimal(reader.GetAttribute("Ё", "Ё")));
								table.PreferredTableWidth.SetWidth(points);
								table.PreferredTableWidth.SetWidthType(FtsWidth.Point);
							}
							break;
						}
						case 2:
							this.ResolveBorders(reader, owner);
							break;
						case 3:
						{
							float spacing = this.ReadLengthAttribute(reader, "Ё", "Ё");
							if (spacing != float.MaxValue)
							{
								rowFormat.CellSpacing = spacing;
							}
							break;
						}
						case 4:
							rowFormat.HorizontalAlignment = this.ReadRowAlignment(reader);
							break;
						case 5:
							this.ReadObjectPaddings(reader, owner);
							break;
						case 6:
						{
							string indent = reader.GetAttribute("Ё", "Ё");
							// Parsed with the invariant culture and divided by 20, so 360 becomes
							// an indent of 18.
							rowFormat.RowIndent = float.Parse(indent, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
							break;
						}
						case 7:
							this.ReadLayoutType(reader, rowFormat);
							break;
						case 8:
						case 9:
							// Reads the nested element recursively with the table as owner while
							// trackTables is set, so its unhandled elements go to TrackTblFormat.
							// The flag is cleared afterwards.
							trackTables = true;
							reader.Read();
							this.SkipWhitespace(reader);
							this.ReadTableElement(reader, table);
							trackTables = false;
							break;
						case 10:
							table.SetDeleteRev(true);
							break;
						case 11:
							table.SetInsertRev(true);
							break;
						case 12:
							this.ReadTablePositioning(reader, table);
							break;
						case 13:
							this.ReadTableOverlap(reader, table);
							break;
						case 14:
							this.ReadRowBackground(reader, rowFormat);
							break;
						case 15:
							this.ReadTableStyleOptions(reader, table);
							break;
						case 16:
							this.ReadTableTitle(reader, table);
							break;
						case 17:
							this.ReadTableDescription(reader, table);
							break;
						default:
							// Unhandled elements are captured as raw streams only for table
							// owners. For row owners, ReadElementContent skips them.
							if (reader.LocalName != string.Empty && !(owner is TableRow))
							{
								if (!trackTables)
								{
									table.DocxTableFormat.NodeArray2010.Add(this.ReadElementStream(reader));
								}
								else
								{
									table.TrackTblFormat.NodeArray2010.Add(this.ReadElementStream(reader));
								}
								consumed = true;
							}
							break;
						}
						if (!consumed)
						{
							this.ReadElementContent(reader);
						}
					}
					this.SkipWhitespace(reader);
				}
			}
		}
		/// <summary>
		/// Moves one node past the start tag and consumes an end tag only if it closes an element
		/// of the same name. For an element with children, the reader is left on the first child.
		/// </summary>
		private void ReadElementContent(XmlReader reader)
		{
			string localName = reader.LocalName;
			reader.Read();
			this.SkipWhitespace(reader);
			string nextName = reader.LocalName;
			if (reader.NodeType == XmlNodeType.EndElement && localName == nextName)
			{
				reader.Read();
			}
		}
		/// <summary>
		/// An absent attribute leaves the existing title untouched.
		/// </summary>
		private void ReadTableTitle(XmlReader reader, WelriTec.Table table)
		{
			string attribute;
			if ((attribute = reader.GetAttribute("Ё", "Ё")) != null)
			{
				table.Title = attribute;
			}
		}		
		/// <summary>
		/// An absent attribute leaves the existing description untouched.
		/// </summary>
		private void ReadTableDescription(XmlReader reader, WelriTec.Table table)
		{
			string attribute;
			if ((attribute = reader.GetAttribute("Ё", "Ё")) != null)
			{
				table.TableDescription = attribute;
			}
		}
		/// <summary>
		/// Each option is applied only when its attribute is present. The banded row and column
		/// values are negated, so a value that ParseOnOff reads as true turns that option off.
		/// </summary>
		private void ReadTableStyleOptions(XmlReader reader, WelriTec.Table table)
		{
			string attribute;
			if ((attribute = ReadBinaryFlag(reader, "Ё")) != null)
			{
				table.ApplyStyleForHeaderRow = ParseOnOff(attribute);
			}
			if ((attribute = ReadBinaryFlag(reader, "Ё")) != null)
			{
				table.ApplyStyleForLastRow = ParseOnOff(attribute);
			}
			if ((attribute = ReadBinaryFlag(reader, "Ё")) != null)
			{
				table.ApplyStyleForFirstColumn = ParseOnOff(attribute);
			}
			if ((attribute = ReadBinaryFlag(reader, "Ё")) != null)
			{
				table.ApplyStyleForLastColumn = ParseOnOff(attribute);
			}
			if ((attribute = ReadBinaryFlag(reader, "Ё")) != null)
			{
				table.ApplyStyleForBandedRows = !ParseOnOff(attribute);
			}
			if ((attribute = ReadBinaryFlag(reader, "Ё")) != null)
			{
				table.ApplyStyleForBandedColumns = !ParseOnOff(attribute);
			}
		}
		/// <summary>
		/// Only "1" and three other literal values count as true. Anything else, including null,
		/// gives false.
		/// </summary>
		private bool ParseOnOff(string value)
		{
			return value == "1" || value == "Ё" || value == "Ё" || value == "Ё";
		}
}
