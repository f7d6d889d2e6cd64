/*
 * Reads an XML fragment whose root must be "sortState" and stores what it finds in the workbook
 * filters reached through record.Context. ReadEntries first calls ReadRoot, which checks the root
 * and atomizes its namespace. It then stores the root attributes "sst" and "sortState" as the
 * filter Name and Range. It walks the children next: a "customSheetView" in the root's namespace
 * is kept as raw outer XML, and each "autoFilter" is passed to ReadItem. ReadItem builds one
 * ConditionalFormatInfo and hands each "filterColumn" child to ReadFilter.
 */
using System;
using System.Xml;

internal partial class RecordXmlReader
{
	private RecordIndex record;

	/// <summary>
	/// This string comes from the reader's NameTable, so it can be compared by reference with
	/// reader.NamespaceURI.
	/// </summary>
	private string namespaceUri;

	internal RecordXmlReader(RecordIndex record)
	{
		this.record = record;
	}

	internal void ReadEntries(XmlTextReader reader)
	{
		this.ReadRoot(reader);
		// For an empty root, its attributes are not read and no filter values are set.
		if (reader.IsEmptyElement)
		{
			return;
		}
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string localName = reader.LocalName;
				if (localName == null)
				{
					continue;
				}
				if (localName == "sst")
				{
					record.Context.GetWorkbook().GetFilters().Name = reader.Value;
				}
				else if (localName == "sortState")
				{
					record.Context.GetWorkbook().GetFilters().Range = reader.Value;
				}
			}
		}
		// The reader moves from the last attribute to the root's first child. The loop stops at
		// the root's end tag and leaves it unread.
		reader.Read();
		try
		{
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				reader.MoveToContent();
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Only a customSheetView in the root's namespace is kept. One in any other
					// namespace reaches the final else and is skipped.
					if (reader.LocalName == "customSheetView" && object.ReferenceEquals(reader.NamespaceURI, this.namespaceUri))
					{
						record.Context.GetWorkbook().GetFilters().ExtensionXml.Add(reader.ReadOuterXml());
					}
					else if (reader.LocalName == "autoFilter")
					{
						this.ReadItem(reader);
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
		}
		catch
		{
		}
	}

	internal void ReadItem(XmlTextReader reader)
	{
		ConditionalFormatInfo info = new ConditionalFormatInfo();
		// The info is added to the filters before its attributes are parsed, so an empty
		// autoFilter still adds an entry.
		record.Context.GetWorkbook().GetFilters().AddCondition(info);
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "colId")
				{
					info.Priority = EnumTextConverter2.ParseInt(reader.Value);
				}
				else if (reader.LocalName == "dxfId")
				{
					info.Title = reader.Value;
				}
				else if (reader.LocalName == "ref")
				{
					info.Prefix = reader.Value;
				}
				else if (reader.LocalName == "customFilter")
				{
					info.Suffix = reader.Value;
				}
				else if (reader.LocalName == "sortState")
				{
					info.IsDefault = EnumTextConverter2.IsBooleanText(reader.Value);
				}
				else if (reader.LocalName == "iconSet")
				{
					info.IsHidden = EnumTextConverter2.IsBooleanText(reader.Value);
				}
				else if (reader.LocalName == "dynamicFilter")
				{
					info.IsRequired = EnumTextConverter2.IsBooleanText(reader.Value);
				}
				else if (reader.LocalName == "top10")
				{
					info.IsReadOnly = EnumTextConverter2.IsBooleanText(reader.Value);
				}
				else if (reader.LocalName == "extLst")
				{
					info.IsEnabled = EnumTextConverter2.IsBooleanText(reader.Value);
				}
			}
			// The reader goes back to the element so that IsEmptyElement and the child walk work
			// on the element and not on an attribute.
			reader.MoveToElement();
		}
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				// Each filterColumn replaces info.style, so only the last one is kept.
				if (reader.LocalName == "filterColumn")
				{
					TextContainer container = new TextContainer();
					info.style = container;
					this.ReadFilter(reader, container);
					// ReadFilter leaves the reader on the filterColumn element, and Skip then
					// passes over its whole subtree.
					reader.Skip();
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
		// The autoFilter end tag is consumed here, which leaves the reader on the next sibling for
		// the loop in ReadEntries.
		reader.ReadEndElement();
	}

	private void ReadFilter(XmlTextReader reader, TextContainer container)
	{
		if (!reader.HasAttributes)
		{
			return;
		}
		while (reader.MoveToNextAttribute())
		{
			if (reader.LocalName == "ref")
			{
				container.IsEnabled = EnumTextConverter2.IsBooleanText(reader.Value);
			}
			else if (reader.LocalName == "sortBy")
			{
				container.Label = reader.Value;
			}
			else if (reader.LocalName == "colId")
			{
				container.Attempts = EnumTextConverter2.ParseInt(reader.Value);
			}
			else if (reader.LocalName == "cellColor")
			{
				container.Attempts = EnumTextConverter2.ParseInt(reader.Value);
			}
			else if (reader.LocalName == "dynamicFilter")
			{
				container.BodyText = reader.Value;
			}
			else
			{
				// Any attribute not named above is parsed as a position into Layout, so the last
				// such attribute decides its value.
				container.Layout = EnumTextConverter2.ParsePosition(reader.Value);
			}
		}
		reader.MoveToElement();
	}

	private void ReadRoot(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		reader.MoveToContent();
		string namespaceURI = reader.NamespaceURI;
		// The namespace is checked before the element name, so a wrong namespace raises
		// CriteriaException even when the name is wrong as well.
		if (!CellTokenMapper.IsPresent(namespaceURI))
		{
			throw new CriteriaException(StatusCode.InvalidFormat, "Invalid_custom_view_datasource" + namespaceURI);
		}
		if (reader.NodeType != XmlNodeType.Element || reader.LocalName != "sortState")
		{
			throw new ApplicationException("Schema error");
		}
		// Adding the URI to the NameTable returns the same string instance the reader reports,
		// which the reference comparison in ReadEntries relies on.
		this.namespaceUri = reader.NameTable.Add(namespaceURI);
	}
}
