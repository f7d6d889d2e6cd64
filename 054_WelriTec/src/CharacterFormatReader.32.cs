using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Collections;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Turns an attribute value into a VerticalOrigin through a string-to-code table, so several
	/// spellings can share one origin; a null or unknown value yields Margin.
	/// </summary>
	private VerticalOrigin ParseVerticalOrigin(string aValue)
	{
		if (aValue == null)
			return VerticalOrigin.Margin;
		// The 12-entry table is built on the first call and kept in LookupTables.ahti, so later
		// calls only do the lookup.
		if (LookupTables.ahti == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(12);
			table.Add(WelriTec.BookmarkStart.b("\u2e8d\uf32a\u1754\ua9dc\ub067\u08ee\u5ac4\u5ad0\ub493\ue6a2", 7), 0);
			table.Add(WelriTec.BookmarkStart.b("\ufb05\ueb87\ufb47\ud3f5\u7c20\u7c30\ub733\uf622", 7), 1);
			table.Add(WelriTec.BookmarkStart.b("\ud185\uc220\udc85\uc7e3\uf9a6\ufabe\u1f3e\u1e2d", 7), 2);
			table.Add(WelriTec.BookmarkStart.b("\u21bf\ube1b\u2a0d\u8fba\u8e52\u5f2f\u8befà\uf3dc\uefaa\u4be9", 7), 3);
			table.Add(WelriTec.BookmarkStart.b("\uca68\uaaea\u9057\uea27\ude1c\ubab0\uf2f9\ufd78\u19a6\u18db", 7), 4);
			table.Add(WelriTec.BookmarkStart.b("\uc905\ue650\u22f7\u2ba6\ueae8\uf512\ue1ad\ue3d6\u5e71\u58fc", 7), 5);
			table.Add(WelriTec.BookmarkStart.b("\ud921\ud92b\udcac\ud6a9\ue08e\ud83e\u0e69\u2603\uae56", 7), 6);
			table.Add(WelriTec.BookmarkStart.b("\uccc4\ue838\u2b3a\u2923\uac02\uce91\u1b3f\u1b24\u8fea\u8bd3", 7), 7);
			table.Add(WelriTec.BookmarkStart.b("\u5747\u27c3\u680d\u11a2\u4d92\u4bf0\u9105\u8fc9\uc50b\uc4f5\u9a3f\u9ae3", 7), 8);
			table.Add(WelriTec.BookmarkStart.b("\u8a36\ud021\ufa63\uf9e1\u5ef2\u5140\ub3fe\ufab9\uf371\ue072\u7921\u7c42", 7), 9);
			table.Add(WelriTec.BookmarkStart.b("\uf7dd\ubdfe\ubcf0\u5232\u4f44\u4246\u6fd1\u6df9\u9be4\u9384\u0738\u0905", 7), 10);
			table.Add(WelriTec.BookmarkStart.b("\ue916\ua711\ufbcf\ufde0\u28fd\u6621\u9138\u01d9\u0ed3\u3626\u3b21\u595c", 7), 11);
			LookupTables.ahti = table;
		}
		int value;
		// The dictionary uses the default string comparer, so matching is ordinal and
		// case-sensitive; a value that differs only in case falls through to Margin.
		if (LookupTables.ahti.TryGetValue(aValue, out value))
		{
			// Codes come in pairs from 2 upward, each pair giving one origin; for example code 4
			// or 5 gives TopMarginArea, while 0 and 1 each have their own origin.
			switch (value)
			{
				case 0:
					return VerticalOrigin.Page;
				case 1:
					return VerticalOrigin.Paragraph;
				case 2:
				case 3:
					return VerticalOrigin.Line;
				case 4:
				case 5:
					return VerticalOrigin.TopMarginArea;
				case 6:
				case 7:
					return VerticalOrigin.BottomMarginArea;
				case 8:
				case 9:
					return VerticalOrigin.InnerMarginArea;
				case 10:
				case 11:
					return VerticalOrigin.OuterMarginArea;
			}
		}
		return VerticalOrigin.Margin;
	}

	/// <summary>
	/// Reports whether an attribute on a specific element equals one of the namespace URIs held in
	/// namespaceUris, moving the reader to that element first.
	/// </summary>
	private bool IsDefaultAttribute(XmlReader aReader)
	{
		MoveToNamedElement(aReader, WelriTec.BookmarkStart.b("\ue874\u1c77\u1b68\udf96\ue4ff\u8974\u9116\u36d8\u366d\u485f", 13), WelriTec.BookmarkStart.b("\u854d\u0afc\u09c4\uce26\ub906\u9c9f\u0d79\u396b\u39e5\u4daa", 13));
		// On a name mismatch this returns before the second move, so the reader stays where the
		// first move left it.
		if (aReader.LocalName != WelriTec.BookmarkStart.b("\ufc7f\ubde5\u7ee0\u868e\u2894\ud93d\u2afe\u14e1", 13))
			return false;
		string sContent = aReader.GetAttribute(WelriTec.BookmarkStart.b("\ueb24\u2c29\u294e\udee0\uedd7\ub078\u5037\u4478\u4477\u246f", 13));
		// The second move comes before the null test, so once the name matched the reader is
		// repositioned whether or not the attribute was present.
		MoveToNamedElement(aReader, WelriTec.BookmarkStart.b("\u6904\u3e69\u3d6e\uaa24\uacc7\u907a\ubf05\ub7ec\ub797\uf31e", 13),
			WelriTec.BookmarkStart.b("\u372f\u5b39\u5a3e\uf70c\ueaef\u8d12\ufb25\ucd2f\ucc17\ufc64", 13));
		if (sContent == null)
			return false;
		return (sContent ==
			namespaceUris[WelriTec.BookmarkStart.b("\u2a4f\ue38e\ud70c\ud198\udf46\u80c0\u50cc\ub401\ubcff\uffb1", 13)]);
	}

	/// <summary>
	/// Builds a Break from the current element and either appends it to aItems or queues it in
	/// breaks when there is no collection to add it to yet.
	/// </summary>
	private void ReadBreak(XmlReader aReader, ParagraphItemCollection aItems)
	{
		Break aBreak = null;
		string sClear;
		// Only two element names are accepted; any other element throws an XmlException.
		if (aReader.LocalName != WelriTec.BookmarkStart.b("\u504a\u2fbc\u5e35\ue7d3\u1b5d\ue7cb\ubbe8\u998d\u47ec\u475d\u68c9", 17)
			&& aReader.LocalName != WelriTec.BookmarkStart.b("\ubeee\u0aa9\u083c\u1e7f\u2c5e\u6d08\ubbb0\u9199\u2410\u5e50\u5b1c", 17))
		{
			throw new XmlException(WelriTec.BookmarkStart.b("", 17));
		}
		// One type value gives a column break, another a page break, and any other value a line
		// break, which is the only kind that gets text, a clear type and the current character
		// format.
		string sType = aReader.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
		if (sType == WelriTec.BookmarkStart.b("", 17))
		{
			aBreak = new Break(document, BreakType.ColumnBreak);
		}
		else if (sType == WelriTec.BookmarkStart.b("", 17))
		{
			aBreak = new Break(document, BreakType.PageBreak);
		}
		else
		{
			aBreak = new Break(document, BreakType.LineBreak);
			aBreak.TextRange.Text = WelriTec.BookmarkStart.b("", 17);
			// Only one of the two accepted element names marks the line break as a carriage-return
			// break.
			if (aReader.LocalName == WelriTec.BookmarkStart.b("\u53f3\ub46b\u5520\u950d\ue00c\u564f\u57a4\u54a4\u359b", 17))
				aBreak.IsCrBreak = true;
			sClear = aReader.GetAttribute(WelriTec.BookmarkStart.b("", 17), namespaceUris[WelriTec.BookmarkStart.b("", 17)]);
			aBreak.ClearType = ParsePositionKind(sClear);
			if (characterFormat != null)
				aBreak.TextRange.ApplyCharacterFormat(characterFormat);
		}
		// Queued breaks stay in breaks until FlushPendingBreaks appends them to a collection.
		if (aItems == null)
			breaks.Add(aBreak);
		else
			AppendParagraphItem(aBreak, aItems);
	}

	/// <summary>
	/// Appends the queued breaks in the order they were read, then empties the queue so a later
	/// flush cannot add them a second time.
	/// </summary>
	private void FlushPendingBreaks(ParagraphItemCollection aItems)
	{
		int i = 0;
		while (i < breaks.Count)
			AppendParagraphItem(breaks[i++], aItems);
		breaks.Clear();
	}

	/// <summary>
	/// Reads a symbol element into either a Symbol or a TextRange, choosing by the size of its
	/// character code.
	/// </summary>
	private ParagraphBase ReadSymbol(XmlReader aReader, ParagraphItemCollection aItems)
	{
		if (aReader.LocalName != WelriTec.BookmarkStart.b("\uf3cf\u26a9\u20db\u2c6d\ud242\u29c4\ucb77\u2173\u6ac5\ucf3d\ueaa6", 2))
			throw new XmlException(WelriTec.BookmarkStart.b("\u8e0a\ua087\ufc7c\udfaa\ubf2d\ua427\ue91c\ueee5\uba97\ueaf2\ue8ca", 2));
		// The element must carry exactly two attributes; any other count yields null.
		if (aReader.AttributeCount != 2)
			return null;
		string fontName = aReader.GetAttribute(WelriTec.BookmarkStart.b("\u951f\u573d\u561c\u7378\u3f7c\u7c51\u2bb0\u9219\u8e68\u972d\ua88c\udfad", 2),
			namespaceUris[WelriTec.BookmarkStart.b("\ue236\ubb24\u8c28\u84d5\uefef\ubb60\udfb8\udd82\ud84c\u894c", 2)]);
		string hex = aReader.GetAttribute(WelriTec.BookmarkStart.b("\uc791\u5c9d\u85ea\uefb8\u7cbb\u69fd\u1c7a\u9479\u9547\u9c32\ud9e9\uf142", 2),
			namespaceUris[WelriTec.BookmarkStart.b("\u3c6a\u7549\u89d2\ua897\uaf0e\u510e\u4bd2\u6f95\u7944\u93b7\ub110\uc8ef", 2)]);
		if (fontName == null || hex == null)
			return null;
		// The code is hexadecimal text; int.Parse throws a FormatException when it is not valid
		// hex.
		int code = int.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
		// When the code starts with a specific two-character prefix, 0xF000 is taken off it before
		// the size test.
		if (hex.StartsWith(WelriTec.BookmarkStart.b("\ua73b\ub78f", 2)))
			code -= 0xF000;
		// Codes above 255 cannot fit a Symbol's byte code, so they become a one-character
		// TextRange in the named font; if no offset is taken off, hex 2603 gives 9731 and a
		// TextRange, while hex 41 gives 65 and a Symbol.
		if (code > 255)
		{
			TextRange range = new TextRange(document);
			if (characterFormat != null)
				range.CharacterFormat.ImportContainer(characterFormat);
			range.CharacterFormat.FontName = fontName;
			range.Text = Convert.ToString((char)code);
			return range;
		}
		Symbol symbol = new Symbol(document);
		symbol.CharacterCode = (byte)code;
		symbol.FontName = fontName;
		if (characterFormat != null)
			symbol.CharacterFormat.ImportContainer(characterFormat);
		return symbol;
	}

	/// <summary>
	/// The character format is applied before the text is set.
	/// </summary>
	private void ApplyRunText(TextRange tr, string content, CharacterFormat cf)
	{
		tr.ApplyCharacterFormat(cf);
		tr.Text = content;
	}

	private TextRange ReadRun(XmlReader aReader, ParagraphItemCollection aItems)
	{
		return ReadRunContent(aReader, aItems, null, false, false);
	}

	/// <summary>
	/// Returns a TextRange for the caller to add, or null when the text was already placed, either
	/// into the current merge field or straight into aItems.
	/// </summary>
	private TextRange ReadRunContent(XmlReader aReader, ParagraphItemCollection aItems, BlockProperties aRun, bool bDeleteRun, bool bIsField)
	{
		TextRange range = null;
		// While a merge field is open, the run's text is appended to that field instead of
		// producing a new item.
		if (CurrentField() is MergeField)
		{
			range = CurrentField();
			string fieldText = ReadTextContent(aReader);
			// Right-to-left text is reversed, and Bidi is cleared on the shared characterFormat,
			// so the change persists for every later run that uses it.
			if (characterFormat != null && characterFormat.Bidi && fieldText != null)
			{
				fieldText = ReverseString(fieldText);
				characterFormat.Bidi = false;
			}
			if (range.Text == String.Empty)
			{
				range.Text = fieldText;
				// The run's format is copied into the field only when the field still has the
				// default format, so a format it already holds is kept.
				if (range.CharacterFormat.IsDefault)
					range.ApplyCharacterFormat(characterFormat);
			}
			else
			{
				range.Text += fieldText;
			}
			return null;
		}
		// When the flag is set, the element is handled as a field character, the flag is reset,
		// and null is returned.
		if (SkipPendingFlag)
		{
			ProcessFieldChar(aReader, aItems);
			SkipPendingFlag = false;
			return range;
		}
		// ReadTextContent never returns null, so the string calls below are safe to make on an
		// empty result.
		string text = ReadTextContent(aReader);
		if (text.Length > 0)
			text = text.Replace(WelriTec.BookmarkStart.b("\uc4fb\u3a34", 18), "").Replace(WelriTec.BookmarkStart.b("\ue279\u83d9", 18), "");
		if (text.Contains(WelriTec.BookmarkStart.b("", 18)))
		{
			// The text is split at vertical tabs, with a line break between the pieces and empty
			// pieces skipped; "ab\vcd" gives a range "ab", a break and a range "cd", while "\vx"
			// gives a break and then "x".
			string[] textPieces = text.Split('\v');
			int cPieces = textPieces.Length;
			for (int iPiece = 0; iPiece < cPieces; iPiece++)
			{
				if (!string.IsNullOrEmpty(textPieces[iPiece]))
				{
					range = new TextRange(document);
					if (characterFormat != null)
						range.ApplyCharacterFormat(characterFormat);
					range.Text = textPieces[iPiece];
					//add to paragraph
					AppendParagraphItem(range, aItems);
				}
				if (iPiece + 1 < cPieces)
				{
					Break aBreak = new Break(document, BreakType.LineBreak);
					aBreak.TextRange.Text = WelriTec.BookmarkStart.b("\ub64a\u27e1", 18);
					if (characterFormat != null)
						aBreak.TextRange.ApplyCharacterFormat(characterFormat);
					AppendParagraphItem(aBreak, aItems);
				}
			}
			return null;
		}
		// Without aRun, a new range is returned for the caller to append.
		if (aRun == null)
		{
			range = new TextRange(document);
			if (characterFormat != null)
				range.ApplyCharacterFormat(characterFormat);
			range.Text = text;
			return range;
		}
		// The two flags are independent, so with both set the text goes to the range from exa()
		// and to aRun itself.
		if (bDeleteRun)
		{
			aRun.exa().ApplyCharacterFormat(characterFormat);
			aRun.exa().Text = text;
		}
		if (bIsField)
		{
			aRun.ApplyCharacterFormat(characterFormat);
			aRun.Text = text;
		}
		return aRun;
	}

	/// <summary>
	/// Collects a run's text, including text inside nested elements, and leaves the reader on the
	/// run's closing tag.
	/// </summary>
	private string ReadTextContent(XmlReader aReader)
	{
		string text = string.Empty;
		if (aReader.IsEmptyElement)
			return text;
		// This runs before the first Read, while the reader is still on the run's own element.
		bool bTrim = IsEmbeddedFontRestricted(aReader);
		int nInCaption = 0;
		aReader.Read();
		SkipWhitespace(aReader);
		// nInCaption lets the loop step past the end tag of a nested element: the recursive call
		// stops on that tag, the count is then above zero, and it drops back by one instead of
		// ending the outer loop.
		while (nInCaption > 0 || aReader.NodeType != XmlNodeType.EndElement)
		{
			if (aReader.NodeType == XmlNodeType.Text || aReader.NodeType == XmlNodeType.SignificantWhitespace)
			{
				text += aReader.Value;
			}
			else if (aReader.NodeType == XmlNodeType.Element && !aReader.IsEmptyElement)
			{
				nInCaption++;
				// Text from a nested element has two field keys replaced and its newlines turned
				// into spaces before it is appended.
				string xml = ReadTextContent(aReader);
				xml = xml.Replace(FieldKeys.uvb, WelriTec.BookmarkStart.b("", 6));
				xml = xml.Replace(FieldKeys.uvy, WelriTec.BookmarkStart.b("", 6));
				xml = xml.Replace('\n', ' ');
				text += xml;
			}
			else if (aReader.NodeType == XmlNodeType.Element
				&& aReader.LocalName == WelriTec.BookmarkStart.b("\uc37f\u2a9d\ud921\u92d0\u7579\u2788", 6))
			{
				text += FieldKeys.uvd;
			}
			if (aReader.NodeType == XmlNodeType.EndElement)
			{
				if (nInCaption == 0)
					break;
				nInCaption--;
			}
			aReader.Read();
			SkipWhitespace(aReader);
		}
		// Spaces are trimmed from both ends only for embedded content and only when the check made
		// at the start was true.
		if (isEmbedded && bTrim)
			return text.Trim(' ');
		return text;
	}

	/// <summary>
	/// Reverses the string one char at a time, so "abc" gives "cba".
	/// </summary>
	private string ReverseString(string s)
	{
		char[] chars = s.ToCharArray();
		string copy = string.Empty;
		int i = chars.Length - 1;
		while (i >= 0)
		{
			copy += chars[i].ToString();
			i--;
		}
		return copy;
	}

	/// <summary>
	/// The three replacements run in sequence, so each later one also sees any text produced by an
	/// earlier one.
	/// </summary>
	private string ReplaceEscapes(string s)
	{
		s = s.Replace(WelriTec.BookmarkStart.b("\u634b", 1), WelriTec.BookmarkStart.b("\u35df\u7de1", 1));
		s = s.Replace(WelriTec.BookmarkStart.b("\u248b", 1), WelriTec.BookmarkStart.b("\ub689\u29b8\u1ae7\u2267\uaf74\ueb98\u65fc", 1));
		s = s.Replace(WelriTec.BookmarkStart.b("\uc1a4", 1), WelriTec.BookmarkStart.b("\ub0a4\uf826\u2f5d\ue747\u6e71\ue6e4", 1));
		return s;
	}

	/// <summary>
	/// Copies the background element into a stream, imports it as a shape, and sets that shape as
	/// the document's background, replacing any existing one.
	/// </summary>
	private void ReadBackground(XmlReader aReader)
	{
		if (aReader.LocalName != WelriTec.BookmarkStart.b("\u55b4\u4d1a\u5ed7\u9dc9\u2ad7\u2cb1\uab7d", 15))
			throw new XmlException(WelriTec.BookmarkStart.b("\uea7c\uee1f\ueafb\ue67b\u26d6\ubeaa\uf289", 15));
		Stream stream = ReadNodeToStream(aReader);
		ShapeBase sb = (ShapeBase)ShapeImporter.ImportShape(new DocumentPartImporter(stream, document, this));
		document.Background = new Background(document, sb);
	}

	/// <summary>
	/// Sets a background's image from a relationship id and leaves the background unchanged when
	/// the type or id attribute is missing.
	/// </summary>
	private void ReadBackgroundFill(XmlReader aReader, Background aBackground)
	{
		string sType = aReader.GetAttribute(WelriTec.BookmarkStart.b("", 18));
		string sId = aReader.GetAttribute(WelriTec.BookmarkStart.b("", 18), namespaceUris[WelriTec.BookmarkStart.b("", 18)]);
		if (sType == null || sId == null)
			return;
		// One type value gives a texture; every other value gives a picture.
		if (sType == WelriTec.BookmarkStart.b("", 18))
			aBackground.Type = BackgroundType.Texture;
		else
			aBackground.Type = BackgroundType.Picture;
		string sTarget = ResolveValue(sId, false, false);
		// NameIndexes maps each resolved target to an image index, so a target met a second time
		// reuses the stored image rather than being decoded again.
		if (NameIndexes().ContainsKey(sTarget))
		{
			aBackground.ImageRecord = document.Images.fsh(NameIndexes()[sTarget]);
			return;
		}
		aBackground.ImageBytes = DecodeImageData(sTarget);
		// The index comes from the record now on the background, so a later fill with the same
		// target takes the reuse branch above.
		NameIndexes().Add(sTarget, aBackground.ImageRecord.lre());
	}
}
