/*
 * Reads one worksheet-level XML element from an XmlTextReader and fills the schema object taken
 * from the ItemIndex given to the constructor. ReadElements reads the root's attributes, then
 * walks its child elements and sends each, by local name, through a lazily built name-to-index
 * table to one handler; names not in the table are skipped. The loop only advances because every
 * handler leaves the reader after its own element. Most handlers store parsed values on Context,
 * and some keep raw XML text when the content does not fit the expected shape.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class WorksheetReader6
{
	/// <summary>
	/// Set from the constructor's first argument; its Context supplies the cell writer and both
	/// flags below.
	/// </summary>
	private RecordIndex WorkbookContext;

	/// <summary>
	/// ReadStyleAttributes compares this by reference, so it must be the same string instance the
	/// reader's name table returns, or every child there is skipped.
	/// </summary>
	private string namespaceUri;

	private string ElementName;

	/// <summary>
	/// Schema of the ItemIndex, cached at construction; most handlers write into it.
	/// </summary>
	private Worksheet2 Context;

	private ItemIndex Context2;

	private Hashtable binaryParts;

	private EntryTable2 cellWriter;

	/// <summary>
	/// Captured once in the constructor as the negation of adat().IsClosing; it does not follow
	/// later changes.
	/// </summary>
	private bool hasExtensionList;

	private bool hasSharedStrings;

	private RowReader extensionReader;

	/// <summary>
	/// A_1 must be non-null because its Schema is read at once, and A_0.Context must already exist
	/// since adbc() and adat() are called here.
	/// </summary>
	internal WorksheetReader6(RecordIndex A_0, ItemIndex A_1)
	{
		WorkbookContext = A_0;
		Context2 = A_1;
		Context = A_1.Schema;
		binaryParts = new Hashtable();
		cellWriter = WorkbookContext.Context.adbc().rdt;
		hasExtensionList = !WorkbookContext.Context.adat().IsClosing;
		hasSharedStrings = A_0.Context.adat().IsOpen;
	}

	/// <summary>
	/// Attributes are read before the empty-element check, so an empty root still gets its
	/// attribute data.
	/// </summary>
	internal void ReadElements(XmlTextReader A_0)
	{
		ReadRootAttributes(A_0);
		// The reader is left on the root element here, not moved past it.
		if (A_0.IsEmptyElement)
		{
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element)
			{
				// The parent's end tag ends the loop without being consumed, leaving that to the
				// caller.
				if (A_0.NodeType == XmlNodeType.EndElement)
				{
					return;
				}
				A_0.Skip();
				continue;
			}
			string text = A_0.LocalName;
			if (text == null)
			{
				A_0.Skip();
				continue;
			}
			// Built on first use and shared through LookupTables, so later calls reuse it; keys
			// are matched against element local names and each value selects one case below.
			if (LookupTables.LookupTable011 == null)
			{
				Dictionary<string, int> obj2 = new Dictionary<string, int>(30);
				obj2.Add(RecordTableEnumerator.b("", 17), 0);
				obj2.Add(RecordTableEnumerator.b("", 17), 1);
				obj2.Add(RecordTableEnumerator.b("", 17), 2);
				obj2.Add(RecordTableEnumerator.b("", 17), 3);
				obj2.Add(RecordTableEnumerator.b("", 17), 4);
				obj2.Add(RecordTableEnumerator.b("", 17), 5);
				obj2.Add(RecordTableEnumerator.b("", 17), 6);
				obj2.Add(RecordTableEnumerator.b("", 17), 7);
				obj2.Add(RecordTableEnumerator.b("", 17), 8);
				obj2.Add(RecordTableEnumerator.b("", 17), 9);
				obj2.Add(RecordTableEnumerator.b("", 17), 10);
				obj2.Add(RecordTableEnumerator.b("", 17), 11);
				obj2.Add(RecordTableEnumerator.b("", 17), 12);
				obj2.Add(RecordTableEnumerator.b("", 17), 13);
				obj2.Add(RecordTableEnumerator.b("", 17), 14);
				obj2.Add(RecordTableEnumerator.b("", 17), 15);
				obj2.Add(RecordTableEnumerator.b("", 17), 16);
				obj2.Add(RecordTableEnumerator.b("", 17), 17);
				obj2.Add(RecordTableEnumerator.b("", 17), 18);
				obj2.Add(RecordTableEnumerator.b("", 17), 19);
				obj2.Add(RecordTableEnumerator.b("", 17), 20);
				obj2.Add(RecordTableEnumerator.b("", 17), 21);
				obj2.Add(RecordTableEnumerator.b("", 17), 22);
				obj2.Add(RecordTableEnumerator.b("", 17), 23);
				obj2.Add(RecordTableEnumerator.b("", 17), 24);
				obj2.Add(RecordTableEnumerator.b("", 17), 25);
				obj2.Add(RecordTableEnumerator.b("", 17), 26);
				obj2.Add(RecordTableEnumerator.b("", 17), 27);
				obj2.Add(RecordTableEnumerator.b("", 17), 28);
				obj2.Add(RecordTableEnumerator.b("", 17), 29);
				LookupTables.LookupTable011 = obj2;
			}
			int num2;
			if (!LookupTables.LookupTable011.TryGetValue(text, out num2))
			{
				A_0.Skip();
				continue;
			}
			switch (num2)
			{
			case 0:
				ReadSheetData3(A_0);
				break;
			case 1:
				ReadColumnProperties(A_0);
				break;
			case 2:
				ReadSheetData2(A_0);
				break;
			case 3:
				ReadRows(A_0);
				break;
			case 4:
				ReadRange(A_0);
				break;
			case 5:
				ReadSheetChildren(A_0, false);
				break;
			case 6:
				ReadCellElement(A_0);
				break;
			case 7:
				ReadXfFlags(A_0);
				break;
			case 8:
				ReadXf(A_0);
				break;
			case 9:
				ReadRecordAttributes(A_0);
				break;
			case 10:
				ReadWorkbookElements(A_0);
				break;
			case 11:
				ReadStyleAttributes(A_0);
				break;
			case 12:
				ReadRecordElements(A_0);
				break;
			case 13:
				ReadSheetElement(A_0, true);
				break;
			case 14:
				ReadSheetElement(A_0, false);
				break;
			case 15:
				ReadFormulaReference(A_0);
				break;
			case 16:
				ReadPictureReference(A_0);
				break;
			case 17:
				ReadSheet(A_0, false);
				break;
			case 18:
				// Only this case passes a second target: the Filters() collection of the same
				// schema.
				ReadSection(A_0, Context2.Schema.Filters());
				break;
			case 19:
				ReadElement(A_0);
				break;
			case 20:
				ReadSheetData(A_0);
				break;
			case 21:
				ReadSharedStrings(A_0);
				break;
			case 22:
				ReadSheetEntries(A_0);
				break;
			case 23:
				ReadRelationId(A_0);
				break;
			case 24:
				ReadRequiredAttributeValue(A_0);
				break;
			case 25:
				ReadAttributeMap(A_0);
				break;
			case 26:
				ReadRawXml(A_0);
				break;
			case 27:
				ReadChildren(A_0);
				break;
			case 28:
				ReadColorElement(A_0);
				break;
			case 29:
				ReadCellValueNodes(A_0);
				break;
			default:
				A_0.Skip();
				break;
			}
		}
	}

	/// <summary>
	/// Reads the whole element as text, parses it into a DOM and turns each child element of the
	/// single matching element into an Option on Context.Pictures.
	/// </summary>
	private void ReadCellValueNodes(XmlTextReader A_0)
	{
		string text = A_0.ReadOuterXml();
		XmlDocument val5 = XmlHelper2.ParseXml(text);
		XmlNodeList elementsByTagName2 = val5.GetElementsByTagName(RecordTableEnumerator.b("", 18));
		// Zero or several matches keep the full element text in RawSegments instead of splitting
		// it into options.
		if (elementsByTagName2 == null || elementsByTagName2.Count != 1)
		{
			Context.Pictures.RawSegments.Add(text);
			return;
		}
		XmlElement val = (XmlElement)elementsByTagName2[0];
		XmlNodeList childNodes = val.ChildNodes;
		for (int num = 0; num < childNodes.Count; num++)
		{
			// Text, comment and whitespace nodes are not elements and produce no Option.
			if (!(childNodes[num] is XmlElement))
			{
				continue;
			}
			XmlElement val3 = (XmlElement)childNodes[num];
			Option val4 = new Option();
			val4.Value = XmlElementSerializer.ToXmlString(val3);
			// The key comes from the child itself when its name matches; otherwise from its one
			// matching descendant, and with zero or several descendants the Option is added with
			// no key.
			if (val3.LocalName == RecordTableEnumerator.b("", 18))
			{
				val4.Key = EnumTextConverter2.GetAttributeValue(val3, RecordTableEnumerator.b("", 18));
			}
			else
			{
				XmlNodeList childNodes2 = val3.GetElementsByTagName(RecordTableEnumerator.b("", 18));
				if (childNodes2 != null && childNodes2.Count == 1)
				{
					XmlElement val6 = (XmlElement)childNodes2[0];
					val4.Key = EnumTextConverter2.GetAttributeValue(val6, RecordTableEnumerator.b("", 18));
				}
			}
			Context.Pictures.Options.Add(val4);
		}
	}

	/// <summary>
	/// Adds one PrintSetup2 item per matching child element and sets it only from that child's
	/// attributes; the child's content is skipped.
	/// </summary>
	private void ReadStyleAttributes(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		PrintSetup2 setup = Context.PrintSetup2();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			// Non-element nodes and elements from another namespace are skipped whole.
			if (A_0.NodeType != XmlNodeType.Element || !object.ReferenceEquals(A_0.NamespaceURI, namespaceUri))
			{
				A_0.Skip();
				continue;
			}
			if (A_0.LocalName != RecordTableEnumerator.b("", 10))
			{
				A_0.Skip();
				continue;
			}
			int num = setup.AddItem();
			RecordList3 item = setup[num];
			// Each known attribute sets one FlagOption bit on the new item, using the negated
			// result of IsBooleanText on its value; unknown attribute names are ignored.
			while (A_0.MoveToNextAttribute())
			{
				string text = A_0.LocalName;
				if (text == null)
				{
					continue;
				}
				if (LookupTables.LookupTable012 == null)
				{
					Dictionary<string, int> obj = new Dictionary<string, int>(8);
					obj.Add(RecordTableEnumerator.b("", 10), 0);
					obj.Add(RecordTableEnumerator.b("", 10), 1);
					obj.Add(RecordTableEnumerator.b("", 10), 2);
					obj.Add(RecordTableEnumerator.b("", 10), 3);
					obj.Add(RecordTableEnumerator.b("", 10), 4);
					obj.Add(RecordTableEnumerator.b("", 10), 5);
					obj.Add(RecordTableEnumerator.b("", 10), 6);
					obj.Add(RecordTableEnumerator.b("", 10), 7);
					LookupTables.LookupTable012 = obj;
				}
				int value;
				if (!LookupTables.LookupTable012.TryGetValue(text, out value))
				{
					continue;
				}
				switch (value)
				{
				case 0:
				{
					string text2 = A_0.Value;
					// A fresh list replaces item.items, so a repeated attribute keeps only its
					// last value list.
					ArrayList texts = new ArrayList();
					ParseValueList(text2, texts);
					item.items = texts;
					break;
				}
				case 1:
					item.SetFlag(FlagOption.Bit2, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				case 2:
					item.SetFlag(FlagOption.Bit1, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				case 3:
					item.SetFlag(FlagOption.Bit7, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				case 4:
					item.SetFlag(FlagOption.Bit0, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				case 5:
					item.SetFlag(FlagOption.Bit5, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				case 6:
					item.SetFlag(FlagOption.Bit3, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				case 7:
					item.SetFlag(FlagOption.Bit6, !EnumTextConverter2.IsBooleanText(A_0.Value));
					break;
				}
			}
			// MoveToElement returns from the last attribute to the element so Skip passes over the
			// whole child.
			A_0.MoveToElement();
			A_0.Skip();
		}
		A_0.ReadEndElement();
	}

	/// <summary>
	/// Consumes and discards every child node; only the reader position changes.
	/// </summary>
	private void ReadRecordElements(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			A_0.Skip();
		}
		A_0.ReadEndElement();
	}

	/// <summary>
	/// Adds one entry to Context.Columns() for each matching child whose first attribute is present
	/// and whose value list is non-empty; other children are skipped.
	/// </summary>
	private void ReadColorElement(XmlTextReader A_0)
	{
		if (A_0.IsEmptyElement)
		{
			A_0.Skip();
			return;
		}
		A_0.Read();
		while (A_0.NodeType != XmlNodeType.EndElement)
		{
			A_0.MoveToContent();
			if (A_0.NodeType != XmlNodeType.Element || A_0.LocalName != RecordTableEnumerator.b("", 11))
			{
				A_0.Skip();
				continue;
			}
			string attribute = A_0.GetAttribute(RecordTableEnumerator.b("", 11));
			string value = A_0.GetAttribute(RecordTableEnumerator.b("", 11));
			string attribute2 = A_0.GetAttribute(RecordTableEnumerator.b("", 11));
			string attribute3 = A_0.GetAttribute(RecordTableEnumerator.b("", 11));
			if (attribute != null && value != null && value.Length > 0)
			{
				ArrayList texts = new ArrayList();
				ParseValueList(value, texts);
				int num2 = Context.Columns().AddWithList(attribute, texts);
				NameDefinition val = Context.Columns()[num2];
				if (attribute2 != null && attribute2 != "")
				{
					// Parsed as hexadecimal, so "1A" gives 26; a value above FFFF throws
					// OverflowException, and non-hex text throws FormatException.
					val.SheetIndex = ushort.Parse(attribute2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				}
				// Assigned even when the attribute is absent, which leaves Description null.
				val.Description = attribute3;
			}
			A_0.Skip();
		}
		A_0.ReadEndElement();
	}

	/// <summary>
	/// Hands the element to ExcelStyleReader and passes this reader so it can call back into it.
	/// </summary>
	private void ReadChildren(XmlTextReader A_0)
	{
		ExcelStyleReader val = new ExcelStyleReader(WorkbookContext, Context2);
		val.ReadSection(A_0, this);
	}

	private void ReadRawXml(XmlTextReader A_0)
	{
		// ReadOuterXml also moves the reader past the element; a repeated element replaces the
		// earlier RawXml.
		Context.Pictures.RawXml = A_0.ReadOuterXml();
	}
}
