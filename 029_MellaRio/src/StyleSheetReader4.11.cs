/*
 * Turns elements of a spreadsheet XML stream into objects attached to a FormulaCell, and copies
 * parsed element data onto a cell format. Each reader method reads its attributes first and
 * returns at once for an empty element. Otherwise it walks the child nodes up to the element's end
 * tag, picks a branch by local name, skips anything else, and then consumes the end tag.
 * ReadStyleProperty supplies the CellWriter children and CommentWriter.alnm supplies ColorFormat
 * values. WriteStyleProperties pushes the non-null parts of an ElementData onto a CellFormat7, and
 * ParseIndexRange turns a colon-separated range into two counts.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet;

internal partial class StyleSheetReader4
{
	/// <summary>
	/// Builds an AddressSource from up to three attributes. One kind of child is added through
	/// source.atva() from ReadStyleProperty, and the other kind is read by ReadAttributePair into
	/// successive targets from source.atuz().ljs(index).
	/// </summary>
	private AddressSource ReadSheetItem(XmlTextReader reader, FormulaCell cell)
	{
		int key = 14;
		AddressSource source = new AddressSource(cell);
		string firstAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string secondAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string thirdAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		if (firstAttribute != null)
		{
			source.atuz(ValueConverter4.aduh(firstAttribute));
		}
		if (secondAttribute == ExcelStyle.CellsColor.b("", key))
		{
			source.atvd(false);
		}
		if (thirdAttribute == ExcelStyle.CellsColor.b("", key))
		{
			source.atuz(true);
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return source;
		}
		// Counts the pair children so each one gets the next target position, starting at zero.
		int index = 0;
		reader.Read();
		// Every branch either reads or skips, so the reader moves forward on each pass; the loop
		// stops at this element's own end tag, which ReadEndElement then consumes.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					CellWriter item = ReadStyleProperty(reader, cell);
					source.atva().iea(item);
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					AttributePairTarget target = source.atuz().ljs(index);
					ReadAttributePair(reader, target);
					index++;
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return source;
	}

	/// <summary>
	/// Collects CellWriters into builder and ColorFormats into colors in document order, then maps
	/// them onto the list by position. An empty element yields null.
	/// </summary>
	private BorderList ReadBorderList(XmlTextReader reader, FormulaCell cell)
	{
		int key = 0;
		BorderList list = new BorderList(workbook.ardr().fev(), cell);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return null;
		}
		BorderBuilder builder = new BorderBuilder(cell);
		ArrayList colors = new ArrayList(3);
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// object.ReferenceEquals compares string instances rather than text, so an element is
			// dispatched only when its namespace is the very instance held in mainNamespace.
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals((object)reader.NamespaceURI, (object)mainNamespace))
			{
				if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					CellWriter item = ReadStyleProperty(reader, cell);
					builder.iea(item);
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					ColorFormat color = CommentWriter.alnm(reader, StyleSheet);
					colors.Add((object)color);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Two writers fill aylv and aylx with colors 0 and 1; three also fill aylw with the middle
		// color, and any other count gives null. colors is read at the same positions, so it needs
		// at least as many entries as builder has writers.
		if (builder.Count == 2)
		{
			list.aylv = builder.iea(0);
			list.aylx = builder.iea(1);
			list.aymd((ColorFormat)colors[0]);
			list.aymk((ColorFormat)colors[1]);
		}
		else if (builder.Count == 3)
		{
			list.aylv = builder.iea(0);
			list.aylw = builder.iea(1);
			list.aylx = builder.iea(2);
			list.aymd((ColorFormat)colors[0]);
			list.ayme((ColorFormat)colors[1]);
			list.aymk((ColorFormat)colors[2]);
		}
		else
		{
			list = null;
		}
		return list;
	}

	/// <summary>
	/// Uses the cell's existing ArrayFormulaBlock when useExisting is true, otherwise a new one. It
	/// then reads nine attributes before the children.
	/// </summary>
	private ArrayFormulaBlock ReadCellStyle(XmlTextReader reader, FormulaCell cell, bool useExisting)
	{
		int key = 8;
		ArrayFormulaBlock block = null;
		if (useExisting)
		{
			block = cell.ArrayFormula();
		}
		else
		{
			block = new ArrayFormulaBlock(workbook.ardr().fev(), cell);
		}
		string flagAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string kindAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string numberAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string primaryColorAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string secondaryColorAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string extraAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string headerAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string valueAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		string switchAttribute = reader.GetAttribute(ExcelStyle.CellsColor.b("", key));
		// Only whether the attribute is present matters, not its text: present gives False and
		// absent gives True; the kind and color checks below work the same way.
		if (flagAttribute != null)
		{
			block.ayli(BoolFlag.False);
		}
		else
		{
			block.ayli(BoolFlag.True);
		}
		if (kindAttribute == null)
		{
			block.ayln().qld(DataKind.None);
		}
		else
		{
			block.ayln().qld(DataKind.Value);
		}
		if (numberAttribute != null)
		{
			block.ayli(ValueConverter4.adui(numberAttribute));
		}
		if (extraAttribute != null)
		{
			block.ayli(ValueConverter4.aduj(extraAttribute));
		}
		if (primaryColorAttribute == null)
		{
			block.aylo().akqq(ColorMode.Automatic);
		}
		else
		{
			block.aylo().akqq(ColorMode.Explicit);
		}
		// This mapping is the reverse of the primary color: an absent attribute gives Explicit and
		// a present one gives Automatic.
		if (secondaryColorAttribute == null)
		{
			block.aylo().akqt(ColorMode.Explicit);
		}
		else
		{
			block.aylo().akqt(ColorMode.Automatic);
		}
		if (headerAttribute != null)
		{
			block.aylh(ValueConverter4.adtl(headerAttribute));
		}
		if (valueAttribute != null)
		{
			block.ayli(ValueConverter4.adtl(valueAttribute));
		}
		if (switchAttribute == ExcelStyle.CellsColor.b("", key))
		{
			block.ayli(false);
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return block;
		}
		// Children are handled after the attributes, so a child value overrides one set from an
		// attribute on the same property.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					CellWriter item = ReadStyleProperty(reader, cell);
					// Writers fill aykt first, then ayku, and an Area writer always lands in aykt.
					// For the order A, B, then area C: aykt=A, ayku=B, then aykt is cleared and
					// set to C.
					if (item.akrk() == NodeKind.Area)
					{
						block.aykt = null;
					}
					if (block.aykt != null)
					{
						block.ayku = item;
					}
					else
					{
						block.aykt = item;
					}
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					block.aylh(CommentWriter.alnm(reader, StyleSheet));
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					block.aylo().akqq(CommentWriter.alnm(reader, StyleSheet));
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					block.aylo().akqt(CommentWriter.alnm(reader, StyleSheet));
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					block.ayli(CommentWriter.alnm(reader, StyleSheet));
				}
				else if (reader.LocalName == ExcelStyle.CellsColor.b("", key))
				{
					block.ayln().qld(CommentWriter.alnm(reader, StyleSheet));
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return block;
	}

	/// <summary>
	/// Applies each of the six parts only when it is non-null; within agnh, aqfg takes precedence
	/// over aqff.
	/// </summary>
	internal static void WriteStyleProperties(CellFormat7 format, ElementData data)
	{
		if (data.agnh != null)
		{
			if (data.agnh.aqfg != null)
			{
				FillWriter.lyt(data.agnh.aqfg, format);
			}
			else if (data.agnh.aqff != null)
			{
				data.agnh.aqff.rld(format);
			}
		}
		if (data.agng != null)
		{
			data.agng.xzz(format);
		}
		if (data.agni != null)
		{
			data.agni.ankb(format);
		}
		if (data.agnj != null)
		{
			StringRecord3 record = data.agnj;
			// A zero or negative index, or null or empty text, leaves the format unchanged.
			if (record.Index() > 0)
			{
				format.apai(record.Index());
			}
			if (record.Text() != null && record.Text().Length > 0)
			{
				format.apav(record.Text());
			}
		}
		if (data.agnk != null)
		{
			data.agnk.otr(format, true);
		}
		if (data.agnl != null)
		{
			data.agnl.lwz(format);
		}
	}

	/// <summary>
	/// With no colon the result is 1 by 1. Otherwise each side is split into two numbers by
	/// DateConverter.anfe, and each count is end minus start plus one. For example, a start of
	/// (2,1) and an end of (4,3) give counts of 3 and 3.
	/// </summary>
	private static void ParseIndexRange(string range, out int firstCount, out int secondCount)
	{
		int position = 0;
		while (position < range.Length)
		{
			if (range[position] == ':')
			{
				break;
			}
			position++;
		}
		if (position == range.Length)
		{
			firstCount = 1;
			secondCount = 1;
			return;
		}
		int startFirst = 0;
		int endFirst = 0;
		int startSecond = 0;
		int endSecond = 0;
		DateConverter.anfe(range.Substring(0, position), out startFirst, out startSecond);
		DateConverter.anfe(range.Substring(position + 1), out endFirst, out endSecond);
		firstCount = endFirst - startFirst + 1;
		secondCount = endSecond - startSecond + 1;
	}
}
