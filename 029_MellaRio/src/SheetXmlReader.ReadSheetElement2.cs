/*
 * Reads XML elements with an XmlTextReader into the workbook held in Context. ReadSheetElement2
 * builds a PivotField2, appends it to Context.Cells(), applies its attributes through a cached
 * name-to-index table, then hands its child elements to ReadRowCells, ReadChildElements or
 * ReadCellElement. ReadSheetContent passes matching children to ReadSheetAttributes, which writes
 * Prefix, Name, AlternativeText and flags onto Context; ReadCellElement passes matching children
 * to ReadSheetElement. Every method expects the reader on a start element and leaves it just past
 * that element's end, either by Skip on an empty element or by ReadEndElement.
 */
using System;
using System.Collections.Generic;


using System.Windows.Forms;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SheetXmlReader
{
	/// <summary>
	/// Creates one field per call and reads it in place. Defaults are set and the field is appended
	/// to Context.Cells() before any attribute is read, so attributes only override those defaults.
	/// kindSet records whether the attribute mapped to index 10 appeared; if it did not,
	/// SetKindPending and SetOption1024 are both set to true after the attribute loop.
	/// </summary>
	private void ReadSheetElement2(XmlTextReader reader)
	{
		PivotField2 field = new PivotField2(Context.Cells());
		field.SetIndex(Context.Cells().anyp());
		field.book = Context;
		field.SetOption32Flag(true);
		field.SetIsFrozen(true);
		field.SetOption128(true);
		field.SetOption1(true);
		Context.Cells().Append(field);
		bool kindSet = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				// Only attributes without a namespace are considered; prefixed attributes are
				// ignored.
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				if (name == null)
				{
					continue;
				}
				// The static table is built on the first attribute seen and reused by every later
				// call, so the 25 string comparisons become one dictionary lookup per attribute.
				if (LookupTables.LookupTable024 == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(25);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆", 8), 0);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨", 8), 1);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eր", 8), 2);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮", 8), 3);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼", 8), 4);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶", 8), 5);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄", 8), 6);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀", 8), 7);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe", 8), 8);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ", 8), 9);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸", 8), 10);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂", 8), 11);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆얨", 8), 12);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆얨ꅊ", 8), 13);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄", 8), 14);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂", 8), 15);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆", 8), 16);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆얨ꅊ䥌\udf42", 8), 17);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆얨ꅊ䥌", 8), 18);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9ff", 8), 19);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆얨", 8), 20);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆", 8), 21);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶", 8), 22);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰", 8), 23);
					dictionary.Add(RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴", 8), 24);
					LookupTables.LookupTable024 = dictionary;
				}
				int index;
				// Attribute names missing from the table are ignored.
				if (!LookupTables.LookupTable024.TryGetValue(name, out index))
				{
					continue;
				}
				switch (index)
				{
				case 0:
					// Only three values change kind; any other value leaves the kind the field
					// already has.
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.kind = MellaRio.AxisTypes.Row;
					}
					else if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.kind = MellaRio.AxisTypes.Column;
					}
					else if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.kind = MellaRio.AxisTypes.Page;
					}
					break;
				case 1:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.IsSelected = true;
					}
					break;
				case 2:
					// Two-way flags like this one set true on a match and false for any other
					// value, so they can clear the defaults set before the field was appended.
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetOption32Flag(true);
					}
					else
					{
						field.SetOption32Flag(false);
					}
					break;
				case 3:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetIsFrozen(true);
					}
					else
					{
						field.SetIsFrozen(false);
					}
					break;
				case 4:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetOption128(true);
					}
					else
					{
						field.SetOption128(false);
					}
					break;
				case 5:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						// This case can only set DataField, never clear it; a non-matching value
						// leaves the flag as it was.
						if (!field.IsSelectedInParent() || field.kind != MellaRio.AxisTypes.Data)
						{
							field.SetFlag(Flag.DataField, true);
						}
					}
					break;
				case 6:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetOption1(true);
					}
					else
					{
						field.SetOption1(false);
					}
					break;
				case 7:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetOption2048(true);
					}
					else
					{
						field.SetOption2048(false);
					}
					break;
				case 8:
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetOption4096(true);
					}
					else
					{
						field.SetOption4096(false);
					}
					break;
				case 9:
					// In the default unchecked context the cast keeps only the low 8 bits, so 300
					// becomes 44.
					field.SetSize((byte)EnumTextConverter2.ParseInt(reader.Value));
					break;
				case 10:
					kindSet = true;
					// SetKindPending(true) is set whatever the value, and setting kindSet stops
					// the later default from overwriting SetOption1024.
					field.SetKindPending(true);
					if (reader.Value == RecordTableEnumerator.b("", 8))
					{
						field.SetOption1024(true);
					}
					else
					{
						field.SetOption1024(false);
					}
					break;
				case 11:
					field.SetRank(EnumTextConverter2.ParseInt(reader.Value));
					break;
				case 12:
					field.IsModified = EnumTextConverter2.IsBooleanText(reader.Value);
					break;
				case 13:
					// Weight must be set first because the label is looked up by that weight
					// through parseContext.Context, not through Context.
					field.optionSet.Weight = EnumTextConverter2.ParseShort(reader.Value);
					field.optionSet.Label = parseContext.Context.adbc().GetFieldName(field.optionSet.Weight);
					break;
				case 14:
					field.SetOption64(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 15:
					field.SetOption16384(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 16:
					field.SetText(reader.Value);
					break;
				case 17:
					field.SetOption2(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 18:
					field.SetOption4(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 19:
					field.SetOption8(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 20:
					field.SetOption32(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 21:
					field.SetOption16(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 22:
					field.SetIsCustom(EnumTextConverter2.IsBooleanText(reader.Value));
					break;
				case 23:
					field.IsExpanded = EnumTextConverter2.IsBooleanText(reader.Value);
					break;
				case 24:
					field.IsTemplate = EnumTextConverter2.IsBooleanText(reader.Value);
					break;
				}
			}
			// Returns from the last attribute to the element; IsEmptyElement and Read below only
			// act correctly on the element node.
			reader.MoveToElement();
		}
		if (!kindSet)
		{
			field.SetKindPending(true);
			field.SetOption1024(true);
		}
		// A self-closing element has no children and no end tag, so Skip alone moves past it.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent moves past whitespace, comments and processing instructions so the
			// checks below see elements or the closing tag.
			reader.MoveToContent();
			if (reader.LocalName == RecordTableEnumerator.b("", 8) && reader.NodeType == XmlNodeType.Element)
			{
				// Each handler must move the reader past its element, or this loop would test the
				// same node again.
				ReadRowCells(reader, field);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) && reader.NodeType == XmlNodeType.Element)
			{
				ReadChildElements(reader, field);
			}
			else if (reader.LocalName == RecordTableEnumerator.b("", 8) && reader.NodeType == XmlNodeType.Element)
			{
				ReadCellElement(reader, field);
			}
			else
			{
				// Unknown children are skipped along with their whole subtree.
				reader.Skip();
			}
		}
		// Consumes the closing tag so the caller resumes at the next sibling.
		reader.ReadEndElement();
	}

	/// <summary>
	/// Walks the children of the current element and passes only one recognised child to
	/// ReadSheetAttributes; everything else is skipped.
	/// </summary>
	private void ReadSheetContent(XmlTextReader reader)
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
			// String reference equality matches only when MainNamespaceUri is the same instance as
			// the reader's namespace string, such as an atomized string from the reader's
			// NameTable.
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("󠆓\udb47\udc9eր", 3) && reader.NodeType == XmlNodeType.Element)
				{
					ReadSheetAttributes(reader);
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
	}

	/// <summary>
	/// Reads one attribute into Context.Prefix, then scans child elements for one whose attributes
	/// set the copy, resize, name and alternative-text values on Context.
	/// </summary>
	private void ReadSheetAttributes(XmlTextReader reader)
	{
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				string name = reader.LocalName;
				// Only this attribute name is used; any others on the element are ignored.
				if (name != null && name == RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸", 4))
				{
					Context.Prefix = reader.Value;
				}
			}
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
			// Text and other non-element nodes are skipped so only elements reach the name check.
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶", 4))
			{
				// GetAttribute reads without moving the reader, so several attributes can be read
				// before the Skip below.
				string value = reader.GetAttribute(RecordTableEnumerator.b("󠆓\udb47\udc9eր", 4));
				if (value != null && value.Equals(RecordTableEnumerator.b("", 4)))
				{
					// This can only turn AllowCopy on; an absent or different value leaves it
					// unchanged.
					Context.AllowCopy = true;
				}
				value = reader.GetAttribute(RecordTableEnumerator.b("󠆓\udb47\udc9eր", 4));
				if (value != null && value.Equals(RecordTableEnumerator.b("", 4)))
				{
					Context.SetResized(true);
				}
				// GetAttribute returns null for a missing attribute, so Name and AlternativeText
				// are overwritten with null when absent.
				Context.Name = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				Context.AlternativeText = reader.GetAttribute(RecordTableEnumerator.b("", 4));
				// Skip moves past this child and any content it has.
				reader.Skip();
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Walks the children of the current element and sends each child with the expected name in the
	/// main namespace to ReadSheetElement for the given field; all other nodes are skipped.
	/// </summary>
	private void ReadCellElement(XmlTextReader reader, PivotField2 field)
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
			if (reader.NodeType == XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, MainNamespaceUri))
			{
				if (reader.LocalName == RecordTableEnumerator.b("󠆓\udb47\udc9eրⷬ⳨㝪娮䯰頲۴揶梸ⅺ뻼\ue9fe耀춂쏄蕆얨", 18) && reader.NodeType == XmlNodeType.Element)
				{
					ReadSheetElement(reader, field);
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
	}
}
