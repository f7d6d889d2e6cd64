/*
 * Turns XML element and attribute data into formatting settings. One method maps a
 * conditional-format code string to an enum value. The others walk the child elements of the
 * reader's current element and push what they find into style, cell-format or paragraph-format
 * targets. The three walkers share one loop shape: remember the parent's local name, step inside,
 * call hfy, dispatch on each child's local name, then advance. Name-to-index tables are built
 * lazily on first use and kept in static LookupTables fields so that later calls reuse them.
 */
using System;
internal partial class DocumentXmlReader : System.IDisposable
{
/// <summary>
/// Null input and any code missing from the table both yield FirstRow, which is also what case 0
/// produces, so an unknown code and "firstCol" give the same result.
/// </summary>
private WelriTec.Documents.ConditionalFormattingCode ParseConditionalFormatCode(string code)
{
	WelriTec.Documents.ConditionalFormattingCode result = WelriTec.Documents.ConditionalFormattingCode.FirstRow;
	string key = code;
	int index;
	if (key == null)
		return result;
	// The table is created once and stored in LookupTables.vyr. Its indexes only select a case in
	// the switch below and carry no meaning of their own.
	if (LookupTables.vyr == null)
	{
		System.Collections.Generic.Dictionary<string,int> map = new System.Collections.Generic.Dictionary<string,int>(12);
		map.Add("firstCol",0);
		map.Add("firstRow",1);
		map.Add("lastCol",2);
		map.Add("lastRow",3);
		map.Add("nwCell",4);
		map.Add("neCell",5);
		map.Add("seCell",6);
		map.Add("swCell",7);
		map.Add("band1Horz",8);
		map.Add("band2Horz",9);
		map.Add("band1Vert",10);
		map.Add("band2Vert",11);
		LookupTables.vyr = map;
	}
	if (!LookupTables.vyr.TryGetValue(key, out index))
		return result;
	// Example: "lastCol" finds index 2, which selects OddRowBanding, and "band2Vert" finds 11,
	// which gives LastRowFirstCell.
	switch (index)
	{
	case 0:
		result = WelriTec.Documents.ConditionalFormattingCode.FirstRow;
		break;
	case 1:
		result = WelriTec.Documents.ConditionalFormattingCode.LastRow;
		break;
	case 2:
		result = WelriTec.Documents.ConditionalFormattingCode.OddRowBanding;
		break;
	case 3:
		result = WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding;
		break;
	case 4:
		result = WelriTec.Documents.ConditionalFormattingCode.FirstColumn;
		break;
	case 5:
		result = WelriTec.Documents.ConditionalFormattingCode.LastColumn;
		break;
	case 6:
		result = WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding;
		break;
	case 7:
		result = WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding;
		break;
	case 8:
		result = WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell;
		break;
	case 9:
		result = WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell;
		break;
	case 10:
		result = WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell;
		break;
	case 11:
		result = WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell;
		break;
	}
	return result;
}
private void ReadCharacterProperties(System.Xml.XmlReader reader, IStyleProperty target)
{
	// An empty element has no children to read, so the method returns at once and leaves target
	// unchanged.
	if (reader.IsEmptyElement)
		return;
	// The parent's name is captured before Read moves off the element. The loop then stops at the
	// first end-element node or at any node whose local name matches it.
	string parentName = reader.LocalName;
	reader.Read();
	hfy(reader);
	while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != parentName)
	{
		// Text, whitespace and other non-element nodes are skipped one node at a time.
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		else
		{
			string name = reader.LocalName;
			int index;
			string value;
			float length;
			if (name != null)
			{
				// This table is built on first use and reused through LookupTables.vys. A child
				// name not in it falls through to the Read below without touching target.
				if (LookupTables.vys == null)
				{
					System.Collections.Generic.Dictionary<string,int> map = new System.Collections.Generic.Dictionary<string,int>(8);
					map.Add("barLeft",0);
					map.Add("barBottom",1);
					map.Add("end",2);
					map.Add("gridCol",3);
					map.Add("new",4);
					map.Add("right",5);
					map.Add("tl2br",6);
					map.Add("tr2bl",7);
					LookupTables.vys = map;
				}
				if (LookupTables.vys.TryGetValue(name, out index))
				{
					// Attribute reads here run while the reader is still on the child element, so
					// GetAttribute sees that child's attributes.
					switch (index)
					{
					case 0:
						value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
						// long.Parse with the invariant culture throws if the attribute is missing
						// or not an integer, so one malformed value stops the whole walk.
						target.hcw(long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
						break;
					case 1:
						value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
						target.hcu(long.Parse(value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture));
						break;
					case 2:
						length = ReadLengthAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
						// A result of float.MaxValue is not passed on, so target keeps its current
						// value in that case.
						if (length != float.MaxValue)
							target.hcu(length);
						break;
					case 3:
						value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
						// The parsed number is divided by 20: an attribute of "240" gives 12, and
						// "30" gives 1.5.
						target.hcw(float.Parse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture) / 20f);
						break;
					case 4:
						target.hcw(ReadRowAlignment(reader));
						break;
					case 5:
						// The border readers receive the objects returned by hcz and hcy rather
						// than target itself.
						ReadBorder(reader, target.hcz());
						break;
					case 6:
						ReadBorder(reader, target.hcy());
						break;
					case 7:
						ReadColorAttributes(reader, target);
						break;
					}
				}
			}
			// Advances past the handled child's start tag, and hfy runs again before the loop
			// condition is rechecked.
			reader.Read();
		}
		hfy(reader);
	}
}
/// <summary>
/// Uses the same walk as ReadCharacterProperties, but it matches names through a chain of string
/// comparisons instead of a lookup table, and the first branch that matches wins.
/// </summary>
private void ReadTableCellProperties(System.Xml.XmlReader reader, CellFormatSink target)
{
	if (reader.IsEmptyElement)
		return;
	string parentName = reader.LocalName;
	reader.Read();
	hfy(reader);
	while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != parentName)
	{
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		else
		{
			string name = reader.LocalName;
			if (name != null)
			{
				if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					target.ivg(HasChildAttributes(reader));
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					target.ivi(HasChildAttributes(reader));
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					target.ivf(HasChildAttributes(reader));
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					float width = ReadLengthAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));
					// The width is forwarded only when it is not float.MaxValue.
					if (width != float.MaxValue)
						target.ivf(width);
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					target.ivf(ReadRowAlignment(reader));
				}
			}
			reader.Read();
		}
		hfy(reader);
	}
}
/// <summary>
/// Uses the same walk again for paragraph formatting. A matched child sets a flag, an alignment,
/// one of two border objects, or shading.
/// </summary>
private void ReadParagraphProperties(System.Xml.XmlReader reader, IStyleFormat target)
{
	if (reader.IsEmptyElement)
		return;
	string parentName = reader.LocalName;
	reader.Read();
	hfy(reader);
	while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != parentName)
	{
		if (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		else
		{
			string name = reader.LocalName;
			if (name != null)
			{
				if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
				{
					// Note the negation: the flag passed to fsj is true when HasChildAttributes
					// returns false.
					target.fsj(!HasChildAttributes(reader));
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
				{
					target.fsj(ReadVerticalAlignment(reader));
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
				{
					ReadBorder(reader, target.fso());
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
				{
					ReadBorder(reader, target.fsn());
				}
				else if (name == Spire.CompoundFile.Doc.ClipboardData.b("", 11))
				{
					ReadShadingAttributes(reader, target);
				}
			}
			reader.Read();
		}
		hfy(reader);
	}
}
/// <summary>
/// Reads up to three attributes of the current element. Each attribute that is absent is skipped,
/// so target keeps its existing value for it.
/// </summary>
private void ReadColorAttributes(System.Xml.XmlReader reader, IStyleProperty target)
{
	string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
	if (value != null)
	{
		// One particular attribute value maps to Color.Empty instead of going through ParseColor.
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 16))
			target.hcu(System.Drawing.Color.Empty);
		else
			target.hcu(ParseColor(value));
	}
	value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
	if (value != null)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 16))
			target.hcw(System.Drawing.Color.Empty);
		else
			target.hcw(ParseColor(value));
	}
	// The third attribute has no special value and always goes through ParseTextureStyle when
	// present.
	value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 16), Spire.CompoundFile.Doc.ClipboardData.b("", 16));
	if (value != null)
		target.hcw(ParseTextureStyle(value));
}
/// <summary>
/// Mirrors ReadColorAttributes for an IStyleFormat target, using fsk and fsj instead of hcu and
/// hcw.
/// </summary>
private void ReadShadingAttributes(System.Xml.XmlReader reader, IStyleFormat target)
{
	string value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 17), Spire.CompoundFile.Doc.ClipboardData.b("", 17));
	if (value != null)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
			target.fsk(System.Drawing.Color.Empty);
		else
			target.fsk(ParseColor(value));
	}
	value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 17), Spire.CompoundFile.Doc.ClipboardData.b("", 17));
	if (value != null)
	{
		if (value == Spire.CompoundFile.Doc.ClipboardData.b("", 17))
			target.fsj(System.Drawing.Color.Empty);
		else
			target.fsj(ParseColor(value));
	}
	value = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 17), Spire.CompoundFile.Doc.ClipboardData.b("", 17));
	if (value != null)
		target.fsj(ParseTextureStyle(value));
}
}
