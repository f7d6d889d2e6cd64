/*
 * Turns character colors into color references, caches numbered name entries, and appends text and
 * line breaks to the export's buffers and writer. ResolveFontColor chooses which of two formats
 * supplies the color, and ResolveNamedColor first swaps certain known color names for fixed RGB
 * values before handing off to ColorReference. GetOrAddEntry and NextKey both draw numbers from
 * entryCounter, so the numbers they issue come from one shared increasing sequence.
 * NextSequenceNumber and NextTokenCounter are post-increment counters on listLevel and
 * nextColorIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Formatting;

#pragma warning disable
internal partial class RtfExporter : LayoutConstants, IDisposable
{
	#region Style
	/// <summary>
	/// The own format wins whenever it has a value at Index, even if its color is empty; the match
	/// format is used only when it is non-null, has a value at Index and carries a non-empty color.
	/// With neither, the result is string.Empty, so callers get no color reference.
	/// </summary>
	private string ResolveFontColor(CharacterFormat CharacterBase, Color CharacterBaseColor, CharacterFormat MatchCharacterBase, Color MatchCharacterBaseColor, int Index, string Tag)
	{
		if (CharacterBase.HasValue(Index))
		{
			// Only known named colors go through the name table; RGB-only colors are referenced as
			// they are.
			if (CharacterBaseColor.IsNamedColor && CharacterBaseColor.IsKnownColor)
				return ResolveNamedColor(CharacterBaseColor, Tag);
			else
				return ColorReference(CharacterBaseColor, Tag);
		}
		else if (MatchCharacterBase != null && MatchCharacterBase.HasValue(Index) && !MatchCharacterBaseColor.IsEmpty)
		{
			if (MatchCharacterBaseColor.IsNamedColor && MatchCharacterBaseColor.IsKnownColor)
				return ResolveNamedColor(MatchCharacterBaseColor, Tag);
			return ColorReference(MatchCharacterBaseColor, Tag);
		}
		return string.Empty;
	}


	private string ResolveNamedColor(Color MatchColor, string Tag)
	{
		Color mappedColor = default(Color);
		string name = MatchColor.Name;
		if (name != null)
		{
			// The table is rebuilt on each call and only maps a name to a case number for the
			// switch below.
			Dictionary<string, int> dicColors = new Dictionary<string, int>(13)
			{
				{"Black",0},{"Blue",1},{"Aqua",2},{"Teal",3},{"Lime",4},{"Green",5},{"Magenta",6},{"Purple",7},{"Red",8},{"Yellow",9},{"Maroon",10},{"Gold",11},{"Navy",12}
			};
			int index;
			// A name missing from the table leaves mappedColor as default(Color), which is empty
			// and triggers the fallback below.
			if (dicColors.TryGetValue(name, out index))
			{
				switch (index)
				{
					case 0:
						mappedColor = Color.FromArgb(0xff, 0, 0);
						break;
					case 1:
						mappedColor = Color.FromArgb(0, 0xff, 0);
						break;
					case 2:
						mappedColor = Color.FromArgb(0x80, 0x80, 0);
						break;
					case 3:
						mappedColor = Color.FromArgb(0, 0, 0x80);
						break;
					case 4:
						mappedColor = Color.FromArgb(0xff, 0, 0xff);
						break;
					case 5:
						mappedColor = Color.FromArgb(0, 0xff, 0xff);
						break;
					case 6:
						mappedColor = Color.FromArgb(0xff, 0, 0);
						break;
					case 7:
						mappedColor = Color.FromArgb(0, 0x80, 0);
						break;
					case 8:
						mappedColor = Color.FromArgb(0xff, 0xff, 0);
						break;
					case 9:
						mappedColor = Color.FromArgb(0, 0, 0xff);
						break;
					case 10:
						mappedColor = Color.FromArgb(0x80, 0, 0x80);
						break;
					case 11:
						mappedColor = Color.FromArgb(0, 0x80, 0x80);
						break;
					case 12:
						// For example, "Navy" looks up 12 and becomes Color.FromArgb(0x80, 0x64,
						// 0), an opaque RGB color with no name.
						mappedColor = Color.FromArgb(0x80, 0x64, 0);
						break;
				}
			}
		}

		// Color.FromArgb always yields a non-empty color, so only names missing from the table
		// reach the fallback with the original color.
		if (mappedColor.IsEmpty)
			return ColorReference(MatchColor, Tag);

		return ColorReference(mappedColor, Tag);
	}
	#endregion

	private void WriteHeaderLine()
	{
		if (footnotesStarted && aerg)
			GetSectionBuffer().AppendText(controlPrefix + "");
		else if (aerg)
			GetSectionBuffer().AppendText(controlPrefix + "");
		else
			GetSectionBuffer().AppendText(controlPrefix + "");
	}

	/// <summary>
	/// Maps a field type to its text; any value not listed falls to the default and yields
	/// string.Empty.
	/// </summary>
	private string FieldTypeName(FieldType fieldType)
	{
		switch (fieldType)
		{
			case FieldType.FieldRef:
				return "";
			case FieldType.FieldIf:
				return "";
			case FieldType.FieldIndex:
				return "";
			case FieldType.FieldStyleRef:
				return "";
			case FieldType.FieldSequence:
				return "";
			case FieldType.FieldTOC:
				return "";
			case FieldType.FieldInfo:
				return "";
			case FieldType.FieldTitle:
				return "";
			case FieldType.FieldSubject:
				return "";
			case FieldType.FieldAuthor:
				return "";
			case FieldType.FieldKeyWord:
				return "";
			case FieldType.FieldComments:
				return "";
			case FieldType.FieldLastSavedBy:
				return "";
			case FieldType.FieldCreateDate:
				return "";
			case FieldType.FieldSaveDate:
				return "";
			case FieldType.FieldPrintDate:
				return "";
			case FieldType.FieldRevisionNum:
				return "";
			case FieldType.FieldEditTime:
				return "";
			case FieldType.FieldNumPages:
				return "";
			case FieldType.FieldNumWords:
				return "";
			case FieldType.FieldNumChars:
				return "";
			case FieldType.FieldFileName:
				return "";
			case FieldType.FieldTemplate:
				return "";
			case FieldType.FieldDate:
				return "";
			case FieldType.FieldTime:
				return "";
			case FieldType.FieldPage:
				return "";
			case FieldType.FieldQuote:
				return "";
			case FieldType.FieldPageRef:
				return "";
			case FieldType.FieldAsk:
				return "";
			case FieldType.FieldFillIn:
				return "";
			case FieldType.FieldPrint:
				return "";
			case FieldType.FieldGoToButton:
				return "";
			case FieldType.FieldMacroButton:
				return "";
			case FieldType.FieldAutoNumOutline:
				return "";
			case FieldType.FieldAutoNumLegal:
				return "";
			case FieldType.FieldAutoNum:
				return "";
			case FieldType.FieldLink:
				return "";
			case FieldType.FieldSymbol:
				return "";
			case FieldType.FieldMergeField:
				return "";
			case FieldType.FieldUserName:
				return "";
			case FieldType.FieldUserInitials:
				return "";
			case FieldType.FieldUserAddress:
				return "";
			case FieldType.FieldBarCode:
				return "";
			case FieldType.FieldDocVariable:
				return "";
			case FieldType.FieldSection:
				return "";
			case FieldType.FieldSectionPages:
				return "";
			case FieldType.FieldIncludePicture:
				return "";
			case FieldType.FieldIncludeText:
				return "";
			case FieldType.FieldFileSize:
				return "";
			case FieldType.FieldFormTextInput:
				return "";
			case FieldType.FieldFormCheckBox:
				return "";
			case FieldType.FieldNoteRef:
				return "";
			case FieldType.FieldTOA:
				return "";
			case FieldType.FieldPrivate:
				return "";
			case FieldType.FieldAutoText:
				return "";
			case FieldType.FieldAddin:
				return "";
			case FieldType.FieldFormDropDown:
				return "";
			case FieldType.FieldAdvance:
				return "";
			case FieldType.FieldDocProperty:
				return "";
			case FieldType.FieldHyperlink:
				return "";
			case FieldType.FieldAutoTextList:
				return "";
			case FieldType.FieldListNum:
				return "";
			default:
				return string.Empty;
		}
	}

	private string ColorToString(Color color)
	{
		// Writes the decimal form of the packed integer that ColorConverter.ToPacked returns for
		// the color.
		return ColorConverter.ToPacked(color).ToString();
	}

	private void WriteLineBreaks()
	{
		// Each buffer gets its text and a newline only if it already has segments, so an empty
		// footer, header or font table stays empty.
		if (GetFooterBuffer().SegmentCount() != 0)
		{
			GetFooterBuffer().AppendText("");
			GetFooterBuffer().AppendText(Environment.NewLine);
		}
		if (GetHeaderBuffer().SegmentCount() != 0)
		{
			GetHeaderBuffer().AppendText("");
			GetHeaderBuffer().AppendText(Environment.NewLine);
		}
		if (GetFontTableBuffer().SegmentCount() != 0)
		{
			GetFontTableBuffer().AppendText("");
			GetFontTableBuffer().AppendText(Environment.NewLine);
		}
	}

	/// <summary>
	/// Writes the text.
	/// </summary>
	/// <param name="_text">The _text.</param>
	private void WriteText(string _text)
	{
		// Null or empty text writes nothing at all, not even the trailing line end.
		if (string.IsNullOrEmpty(_text))
			return;
		writer.Write("");
		writer.Write(_text);
		// WriteLine ends the entry, so each call puts its text on its own line.
		writer.WriteLine("");
	}

	private string GetOrAddEntry(bool useSecondary, string name)
	{
		// A null or empty name adds no entry and leaves entryCounter unchanged.
		if (string.IsNullOrEmpty(name))
			return string.Empty;

		string result = string.Empty;
		string suffix = hasHeader ? "" : "";
		// The key depends on hasHeader, so the same name is cached separately with and without a
		// header.
		string key = name + suffix;
		if (nameEntries.ContainsKey(key))
		{
			NameEntry existing = nameEntries[key];
			// A cached name returns its stored key and writes no bookmark pairs again.
			result = useSecondary ? existing.aett : existing.aets;
			return result;
		}

		string escaped = EscapeText(name);
		// One number serves both keys; for example, if entryCounter is 5, aets and aett both end
		// in 5 and the counter moves to 6.
		int number = entryCounter++;
		NameEntry entry = default(NameEntry);
		entry.aets = controlPrefix + "" + number;
		entry.aett = controlPrefix + "" + number;
		// aetu records 204 when hasHeader is set and 0 otherwise.
		entry.aetu = hasHeader ? 204 : 0;
		result = useSecondary ? entry.aett : entry.aets;
		nameEntries.Add(key, entry);
		// Both keys are written with the same escaped name, in aets then aett order.
		WriteBookmarkPair(entry.aets, escaped);
		WriteBookmarkPair(entry.aett, escaped);
		return result;
	}

	private string NextKey(bool alternate)
	{
		// Shares entryCounter with GetOrAddEntry, so a key made here never reuses a number handed
		// out there.
		if (alternate)
			return controlPrefix + "" + entryCounter++;
		return controlPrefix + "" + entryCounter++;
	}

	private int NextSequenceNumber()
	{
		// Returns the current listLevel and then increments it, so the first call yields its
		// starting value.
		return listLevel++;
	}

	private int NextTokenCounter()
	{
		// Returns the current nextColorIndex and then increments it, so successive calls yield
		// consecutive numbers.
		return nextColorIndex++;
	}
}
