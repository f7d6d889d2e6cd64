/*
 * Reads typed values and document property sections from XML, and connects paragraph formats to
 * their list formats and list styles. The readers share lazily built name-to-kind dictionaries
 * kept on LookupTables, and they write into the owning document's BuiltinDocumentProperties. Each
 * section reader moves to its first element, checks that element's name, and calls EnterNamespace
 * before reading the children. It then dispatches each recognised child by its kind number and
 * calls ExitNamespace after the loop.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Looks up the current element's local name in a kind table and converts the element's text
	/// with the Convert call chosen for that kind. A null name or an unknown name returns the raw
	/// text instead. An empty element yields an empty string, so the numeric and date conversions
	/// throw FormatException for it.
	/// </summary>
	private object ReadTypedValue(XmlReader reader)
	{
		object result = null;
		string name = reader.LocalName;
		if (name == null)
		{
			return ReadTextContent2(reader);
		}
		// The table is built on the first call and stored on LookupTables, so later calls and
		// other instances reuse it.
		if (LookupTables.TypedValueKinds == null)
		{
			LookupTables.TypedValueKinds = new Dictionary<string, int>(18)
			{
				{ "boolean", 0 },
				{ "byte", 1 },
				{ "char", 2 },
				{ "dateTime", 3 },
				{ "double", 4 },
				{ "empty", 5 },
				{ "float", 6 },
				{ "int", 7 },
				{ "long", 8 },
				{ "null", 9 },
				{ "sbyte", 10 },
				{ "short", 11 },
				{ "string", 12 },
				{ "uint", 13 },
				{ "ulong", 14 },
				{ "ushort", 15 },
				{ "variant", 16 },
				{ "object", 17 }
			};
		}
		int kind;
		if (!LookupTables.TypedValueKinds.TryGetValue(name, out kind))
		{
			return ReadTextContent2(reader);
		}
		// Several kinds fall through to one conversion. For example, kinds 5 to 8 all use
		// Convert.ToInt32, so an element mapped to 7 with text "42" returns a boxed int 42.
		switch (kind)
		{
		case 0:
			result = ShouldSkipElement(reader);
			break;
		case 1:
		case 2:
			result = ReadTextContent2(reader);
			break;
		case 3:
		case 4:
			result = Convert.ToDateTime(ReadTextContent2(reader));
			break;
		case 5:
		case 6:
		case 7:
		case 8:
			result = Convert.ToInt32(ReadTextContent2(reader));
			break;
		case 9:
			result = Convert.ToInt64(ReadTextContent2(reader));
			break;
		case 10:
		case 11:
		case 12:
		case 13:
			result = Convert.ToUInt32(ReadTextContent2(reader));
			break;
		case 14:
			result = Convert.ToUInt64(ReadTextContent2(reader));
			break;
		case 15:
			result = Convert.ToSingle(ReadTextContent2(reader));
			break;
		case 16:
			result = Convert.ToDouble(ReadTextContent2(reader));
			break;
		case 17:
			result = Convert.ToDecimal(ReadTextContent2(reader));
			break;
		default:
			result = ReadTextContent2(reader);
			break;
		}
		return result;
	}

	/// <summary>
	/// Returns an empty string for a null reader or a self-closing element without moving the
	/// reader. Otherwise ReadString consumes the element's text content.
	/// </summary>
	private string ReadTextContent2(XmlReader reader)
	{
		if (reader == null || reader.IsEmptyElement)
		{
			return string.Empty;
		}
		return reader.ReadString();
	}

	/// <summary>
	/// XmlConvert.DecodeName turns _xHHHH_ escape sequences in an XML name back into the characters
	/// they encode.
	/// </summary>
	private string DecodeXmlName(string name)
	{
		name = XmlConvert.DecodeName(name);
		return name;
	}

	/// <summary>
	/// The reader must not be null, and the first element reached must be named "Title" or an
	/// XmlException is thrown. Child elements are read until the reader stands on a node with the
	/// root's local name again, or reaches EOF.
	/// </summary>
	private void ReadCoreProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("section");
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "Title")
		{
			throw new XmlException("section" + reader.LocalName);
		}
		// A self-closing root has no children, so the method returns before EnterNamespace and no
		// ExitNamespace is owed.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		EnterNamespace(reader, "namespace");
		BuiltinDocumentProperties properties = this.document.BuiltinDocumentProperties;
		reader.Read();
		SkipWhitespace(reader);
		// Non-element nodes and unrecognised names are passed over with Skip, so every iteration
		// moves the reader forward. The recognised cases rely on ReadElementText to move past
		// their element.
		while (reader.LocalName != elementName && !reader.EOF)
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
			// Built once, like the typed-value table, and shared through LookupTables.
			if (LookupTables.CorePropertyKinds == null)
			{
				Dictionary<string, int> kinds = new Dictionary<string, int>(11);
				kinds.Add("category", 0);
				kinds.Add("createdDate", 1);
				kinds.Add("author", 2);
				kinds.Add("comments", 3);
				kinds.Add("keywords", 4);
				kinds.Add("lastAuthor", 5);
				kinds.Add("lastPrinted", 6);
				kinds.Add("lastSaveDate", 7);
				kinds.Add("subject", 8);
				kinds.Add("title", 9);
				kinds.Add("revision", 10);
				LookupTables.CorePropertyKinds = kinds;
			}
			int kind;
			if (!LookupTables.CorePropertyKinds.TryGetValue(name, out kind))
			{
				reader.Skip();
				continue;
			}
			switch (kind)
			{
			case 0:
				properties.Category = ReadElementText(reader);
				break;
			case 1:
				// DateTime.Parse uses the current culture and throws FormatException on text it
				// cannot parse, which ends the loop before ExitNamespace.
				properties.CreateDate = DateTime.Parse(ReadElementText(reader));
				break;
			case 2:
				properties.Author = ReadElementText(reader);
				break;
			case 3:
				properties.Comments = ReadElementText(reader);
				break;
			case 4:
				properties.Keywords = ReadElementText(reader);
				break;
			case 5:
				properties.LastAuthor = ReadElementText(reader);
				break;
			case 6:
				properties.LastPrinted = DateTime.Parse(ReadElementText(reader));
				break;
			case 7:
				properties.LastSaveDate = DateTime.Parse(ReadElementText(reader));
				break;
			case 8:
				properties.Subject = ReadElementText(reader);
				break;
			case 9:
				properties.Title = ReadElementText(reader);
				break;
			case 10:
				properties.RevisionNumber = ReadElementText(reader);
				break;
			default:
				reader.Skip();
				break;
			}
		}
		ExitNamespace();
	}

	/// <summary>
	/// Follows the same pattern as ReadCoreProperties, but with root "Properties" and its own kind
	/// table. After the first Read there is no whitespace skip; the loop's Skip handles non-element
	/// nodes instead.
	/// </summary>
	private void ReadExtendedProperties(XmlReader reader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException("reader");
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "Properties")
		{
			throw new XmlException("Unexpected element: " + reader.LocalName);
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		EnterNamespace(reader, "namespace");
		BuiltinDocumentProperties properties = this.document.BuiltinDocumentProperties;
		reader.Read();
		string text;
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			// Cleared for each child so that no text from an earlier element is seen by the next
			// case.
			text = null;
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			if (LookupTables.ExtendedPropertyKinds == null)
			{
				Dictionary<string, int> kinds = new Dictionary<string, int>(12);
				kinds.Add("Template", 0);
				kinds.Add("Application", 1);
				kinds.Add("Lines", 2);
				kinds.Add("Paragraphs", 3);
				kinds.Add("Characters", 4);
				kinds.Add("HiddenCharacters", 5);
				kinds.Add("HiddenLines", 6);
				kinds.Add("Words", 7);
				kinds.Add("Company", 8);
				kinds.Add("Manager", 9);
				kinds.Add("LineCharacters", 10);
				kinds.Add("CharactersWithSpaces", 11);
				LookupTables.ExtendedPropertyKinds = kinds;
			}
			int kind;
			if (!LookupTables.ExtendedPropertyKinds.TryGetValue(name, out kind))
			{
				reader.Skip();
				continue;
			}
			switch (kind)
			{
			case 0:
				properties.Template = ReadElementText(reader);
				break;
			case 1:
				// Removes "min" and parses the rest with XmlConvert.ToSingle, which uses invariant
				// formatting, then rounds to whole minutes. For example, "12.6min" becomes 12.6
				// and then 13 minutes. Math.Round rounds halves to even, so 12.5 becomes 12.
				text = ReadElementText(reader).Replace("min", string.Empty);
				properties.TotalEditingTime = TimeSpan.FromMinutes(Math.Round((double)XmlConvert.ToSingle(text)));
				break;
			case 2:
				text = ReadElementText(reader);
				// The Integer style with invariant culture allows surrounding whitespace and a
				// leading sign. Text such as "1,200" or "" throws FormatException.
				properties.SetStatistic(StatisticKind.Lines, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
				break;
			case 3:
				text = ReadElementText(reader);
				properties.SetStatistic(StatisticKind.Paragraphs, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
				break;
			case 4:
				text = ReadElementText(reader);
				properties.SetStatistic(StatisticKind.Characters, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
				break;
			case 5:
				text = ReadElementText(reader);
				properties.CharCountWithSpace = int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
				break;
			case 6:
				properties.ApplicationName = ReadElementText(reader);
				break;
			case 7:
				text = ReadElementText(reader);
				properties.DocSecurity = int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
				break;
			case 8:
				text = ReadElementText(reader);
				properties.SetPropertyValue(BuiltInPropertyId.PageCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
				break;
			case 9:
				text = ReadElementText(reader);
				properties.SetPropertyValue(BuiltInPropertyId.WordCount, int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture));
				break;
			case 10:
				properties.Company = ReadElementText(reader);
				break;
			case 11:
				properties.Manager = ReadElementText(reader);
				break;
			default:
				reader.Skip();
				break;
			}
		}
		ExitNamespace();
	}

	/// <summary>
	/// Chooses the ListFormat to fill from the paragraph format's owner and reads list settings
	/// into it. It returns without reading when the format has no owner.
	/// </summary>
	private void ReadListProperties(XmlReader reader, FormatBase format)
	{
		ParagraphFormat paragraphFormat = format as ParagraphFormat;
		if (paragraphFormat.OwnerBase == null)
		{
			return;
		}
		bool isStyle = false;
		ListFormat listFormat = null;
		if (paragraphFormat.OwnerBase is Paragraph)
		{
			Paragraph paragraph = paragraphFormat.OwnerBase as Paragraph;
			// When the owner's format is marked as changed, the read goes into a clone of
			// FormatRevision rather than into ListFormat.
			if (paragraph.Format.IsChangedFormat)
			{
				listFormat = paragraph.ListFormat.FormatRevision.Clone() as ListFormat;
			}
			else
			{
				listFormat = paragraph.ListFormat;
			}
		}
		else if (paragraphFormat.OwnerBase is ParagraphStyle)
		{
			ParagraphStyle ownerStyle = paragraphFormat.OwnerBase as ParagraphStyle;
			if (ownerStyle.ParagraphFormat.IsChangedFormat)
			{
				listFormat = ownerStyle.ListFormat.FormatRevision.Clone() as ListFormat;
			}
			else
			{
				listFormat = ownerStyle.ListFormat;
			}
			isStyle = true;
		}
		else if (paragraphFormat.OwnerBase is TableStyle3)
		{
			// For this owner type isStyle stays false, so only the list format read happens.
			listFormat = (paragraphFormat.OwnerBase as TableStyle3).GetListFormat();
		}
		ReadListFormat(reader, listFormat);
		// Only paragraph-style owners go on to the style-name linking below.
		if (!isStyle)
		{
			return;
		}
		ParagraphStyle style = paragraphFormat.OwnerBase as ParagraphStyle;
		string paraStyleName = null;
		// With a current list level, paraStyleName is set to the style id only when a
		// DocumentStyleIds key equals it exactly (ordinal, case-sensitive); otherwise it stays
		// null. It is assigned to the level only when the list format has an owner paragraph.
		if (listFormat.CurrentListLevel != null)
		{
			string styleId = style.StyleId;
			foreach (string key in DocumentStyleIds().Keys)
			{
				if (key.Equals(styleId))
				{
					paraStyleName = styleId;
					break;
				}
			}
			if (listFormat.OwnerParagraph != null)
			{
				listFormat.CurrentListLevel.ParaStyleName = paraStyleName;
			}
			return;
		}
		// With no current level, a level number above zero and a list style found on a base style
		// are both needed. The level number must also be a valid index into that list style's
		// Levels.
		if (listFormat.ListLevelNumber <= 0)
		{
			return;
		}
		ListStyle listStyle = ResolveListStyle(style);
		if (listStyle == null || listStyle.Levels.Count <= listFormat.ListLevelNumber)
		{
			return;
		}
		// Spaces are removed before assignment. For example, level 2 of a three-level list style
		// gets "MyStyle" for a style id of "My Style".
		paraStyleName = style.StyleId.Replace(" ", string.Empty);
		listStyle.Levels[listFormat.ListLevelNumber].ParaStyleName = paraStyleName;
	}

	/// <summary>
	/// Starts at the parent style, not the style itself, and walks the BaseStyle chain upward. It
	/// returns the first CurrentListStyle that is not null, or null when the chain ends without
	/// one.
	/// </summary>
	private ListStyle ResolveListStyle(ParagraphStyle style)
	{
		ParagraphStyle baseStyle = style.BaseStyle;
		while (baseStyle != null)
		{
			if (baseStyle.ListFormat.CurrentListStyle != null)
			{
				return baseStyle.ListFormat.CurrentListStyle;
			}
			baseStyle = baseStyle.BaseStyle;
		}
		return null;
	}
}
