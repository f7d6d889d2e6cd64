using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
#if WELRITEC_TEXTBOXPARSER_12_REPEATS // ReadChildElements/ReadRowFormatRevision/ReadTableLookOption: repeats of DocxReader.ReadTableElement/ReadRowRevision/ReadTableOptions (the w:tblPr reader the docx load reaches, DocxReader.ReadTable); named by nothing else
	private void ReadChildElements(XmlReader reader, IDocumentObject owner)
	{
		int stringKey = 4;
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		RowFormat rowFormat = this.GetRowFormat(owner);
		bool consumed = false;
		reader.Read();
		this.SkipWhitespace(reader);
		Table table = owner as Table;
		if (owner is TableRow)
		{
			table = (owner as TableRow).OwnerTable;
		}
		while (reader.LocalName != elementName && !reader.EOF)
		{
			consumed = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				this.SkipWhitespace(reader);
				continue;
			}
			int index = -1;
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (LookupTables.ElementIndexes == null)
				{
					Dictionary<string, int> indexes = new Dictionary<string, int>(19);
					indexes.Add(BookmarkStart.b("", stringKey), 0);
					indexes.Add(BookmarkStart.b("", stringKey), 1);
					indexes.Add(BookmarkStart.b("", stringKey), 2);
					indexes.Add(BookmarkStart.b("", stringKey), 3);
					indexes.Add(BookmarkStart.b("", stringKey), 4);
					indexes.Add(BookmarkStart.b("", stringKey), 5);
					indexes.Add(BookmarkStart.b("", stringKey), 6);
					indexes.Add(BookmarkStart.b("", stringKey), 7);
					indexes.Add(BookmarkStart.b("", stringKey), 8);
					indexes.Add(BookmarkStart.b("", stringKey), 9);
					indexes.Add(BookmarkStart.b("", stringKey), 10);
					indexes.Add(BookmarkStart.b("", stringKey), 11);
					indexes.Add(BookmarkStart.b("", stringKey), 12);
					indexes.Add(BookmarkStart.b("", stringKey), 13);
					indexes.Add(BookmarkStart.b("", stringKey), 14);
					indexes.Add(BookmarkStart.b("", stringKey), 15);
					indexes.Add(BookmarkStart.b("", stringKey), 16);
					indexes.Add(BookmarkStart.b("", stringKey), 17);
					indexes.Add(BookmarkStart.b("", stringKey), 18);
					LookupTables.ElementIndexes = indexes;
				}
				if (!LookupTables.ElementIndexes.TryGetValue(localName, out index))
				{
					index = -1;
				}
			}
			switch (index)
			{
			case 0:
				if (reader.AttributeCount <= 0)
				{
					rowFormat.Bidi = true;
				}
				else
				{
					rowFormat.Bidi = this.ReadToggleValue(reader);
				}
				break;
			case 1:
				this.ReadTableStyle(reader, table);
				break;
			case 2:
			{
				PreferredWidth width = rowFormat.GetPropertyValue(4230) as PreferredWidth;
				string widthType = reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
				if (widthType == BookmarkStart.b("", stringKey))
				{
					width.SetWidthType(FtsWidth.Auto);
					width.SetWidth(0f);
				}
				else if (widthType == BookmarkStart.b("", stringKey))
				{
					float percent = float.Parse(reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]), CultureInfo.InvariantCulture);
					width.SetWidthType(FtsWidth.Percent);
					width.SetWidth(percent / 50f);
				}
				else if (widthType == BookmarkStart.b("", stringKey))
				{
					int twips = Convert.ToInt32(Convert.ToDecimal(this.ParseLengthToTwips(reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]))));
					width.SetWidth((float)twips);
					width.SetWidthType(FtsWidth.Twips);
				}
				break;
			}
			case 3:
				this.ReadBorders(reader, owner);
				break;
			case 4:
			{
				rowFormat.HasCellSpacing = true;
				float spacing = this.ReadTwipsAttribute(reader, BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
				if (spacing != float.MaxValue)
				{
					rowFormat.CellSpacingEx = spacing;
				}
				break;
			}
			case 5:
				rowFormat.HorizontalAlignment = this.ReadRowAlignment(reader);
				break;
			case 6:
				this.ReadPaddings(reader, owner);
				break;
			case 7:
			{
				string indent = reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
				if (!string.IsNullOrEmpty(indent))
				{
					rowFormat.RowIndent = this.ParseMeasure(indent);
				}
				break;
			}
			case 8:
				this.ReadLayoutType(reader, rowFormat);
				break;
			case 9:
			case 10:
				this.ReadRowFormatRevision(reader, rowFormat, owner);
				break;
			case 11:
				table.SetDeleteRev(true);
				break;
			case 12:
				table.SetInsertRev(true);
				break;
			case 13:
				this.ReadTablePositioning(reader, table);
				break;
			case 14:
				this.ReadTextWrapping(reader, table);
				break;
			case 15:
				this.ReadBackground(reader, rowFormat);
				break;
			case 16:
				this.ReadTableLookOption(reader, table);
				break;
			case 17:
				this.ReadTableTitle(reader, table);
				break;
			case 18:
				this.ReadTableDescription(reader, table);
				break;
			default:
				if (reader.LocalName != string.Empty && !(owner is TableRow))
				{
					if (this.formatRevisionEnabled)
					{
						table.TrackTblFormat.NodeArray2010.Add(this.CopyNodeToStream(reader));
					}
					else
					{
						table.DocxTableFormat.NodeArray2010.Add(this.CopyNodeToStream(reader));
					}
					consumed = true;
				}
				break;
			}
			if (!consumed)
			{
				this.SkipElement2(reader);
			}
			this.SkipWhitespace(reader);
		}
	}

	private void ReadRowFormatRevision(XmlReader reader, RowFormat rowFormat, IDocumentObject owner)
	{
		int stringKey = 17;
		this.formatRevisionEnabled = true;
		string author = reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
		DateTime dateTime = ValueConverter.ParseDateTime(reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]));
		RowFormat revisionFormat = new RowFormat(this.document);
		revisionFormat.SetOwner(rowFormat.OwnerBase);
		rowFormat.FormatRevision = new FormatRevision2(revisionFormat, author, dateTime);
		rowFormat.IsChangedFormat = true;
		reader.Read();
		this.SkipWhitespace(reader);
		this.ReadChildElements(reader, owner);
		this.formatRevisionEnabled = false;
	}

	private void ReadTableLookOption(XmlReader reader, Table table)
	{
		int stringKey = 14;
		string text = this.ReadLookFlag(reader, BookmarkStart.b("", stringKey));
		if (text == null)
		{
			return;
		}
		int value = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		WelriTec.Documents.Convertors.TableStyleOptions tableOption = (WelriTec.Documents.Convertors.TableStyleOptions)(value ^ 0x600);
		if (this.formatRevisionEnabled)
		{
			(table.TableFormat.FormatRevision.GetAttributes() as RowFormat).TableOption = tableOption;
		}
		else
		{
			table.TableFormat.TableOption = tableOption;
		}
	}
#endif

	private bool IsKnownTableElement(string val)
	{
		int stringKey = 11;
		return val == BookmarkStart.b("", stringKey)
			|| val == BookmarkStart.b("", stringKey)
			|| val == BookmarkStart.b("", stringKey)
			|| val == BookmarkStart.b("", stringKey);
	}

#if WELRITEC_TEXTBOXPARSER_12_REPEATS // ReadLookFlag/ReadCellMargins: repeats of DocxReader.ReadTableElement ReadLookFlags/ReadCellPaddings; named by nothing built
	private string ReadLookFlag(XmlReader reader, string name)
	{
		int stringKey = 14;
		string result = reader.GetAttribute(name, this.namespaceUris[BookmarkStart.b("", stringKey)]);
		if (result != null)
		{
			return result;
		}
		string hexValue = reader.GetAttribute(BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
		if (hexValue == null)
		{
			return result;
		}
		string bits = Convert.ToString(Convert.ToInt32(hexValue, 16), 2).PadLeft(11, '0');
		if (name == null)
		{
			return result;
		}
		if (name == BookmarkStart.b("", stringKey))
		{
			result = bits.Substring(5, 1);
		}
		else if (name == BookmarkStart.b("", stringKey))
		{
			result = bits.Substring(4, 1);
		}
		else if (name == BookmarkStart.b("", stringKey))
		{
			result = bits.Substring(3, 1);
		}
		else if (name == BookmarkStart.b("", stringKey))
		{
			result = bits.Substring(2, 1);
		}
		else if (name == BookmarkStart.b("", stringKey))
		{
			result = bits.Substring(1, 1);
		}
		else if (name == BookmarkStart.b("", stringKey))
		{
			result = bits.Substring(0, 1);
		}
		return result;
	}

	private void ReadCellMargins(XmlReader reader, Paddings paddings)
	{
		int stringKey = 19;
		float value = float.MaxValue;
		if (reader.LocalName != BookmarkStart.b("", stringKey) && reader.LocalName != BookmarkStart.b("", stringKey))
		{
			throw new XmlException(BookmarkStart.b("", stringKey));
		}
		string elementName = reader.LocalName;
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == BookmarkStart.b("", stringKey))
				{
					value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
					if (value != float.MaxValue)
					{
						paddings.Top = value;
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
					if (value != float.MaxValue)
					{
						paddings.Left = value;
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
					if (value != float.MaxValue)
					{
						paddings.Bottom = value;
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					value = this.ReadTwipsAttribute(reader, BookmarkStart.b("", stringKey), this.namespaceUris[BookmarkStart.b("", stringKey)]);
					if (value != float.MaxValue)
					{
						paddings.Right = value;
					}
				}
			}
			reader.Read();
		}
	}
#endif
}
