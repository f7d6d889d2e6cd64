/*
 * Imports style definitions and document-wide default formatting from a tag/value stream into the
 * document. ImportStyles hands ReadDocumentDefaults to a reader; that callback reads default
 * paragraph and character formats or clears the style collection and reads each style entry
 * through ReadStyleEntry and ReadStyleProperty. Base-style, next-style and linked-style names are
 * only stored during reading, because the style they name may come later in the stream. After
 * reading, ImportStyles resolves those names against the full collection and re-applies list
 * styles. The handlers return ResultCodes.int_2 for tags they handle and int_3 for tags they do
 * not.
 */
using System;
using System.Collections.Generic;

internal class StyleImporter : ContentParserBase
{
	private CharacterPropertyReader characterReader;

	private ContentState paragraphState;

	private TableFormatHandler tableHandler;

	/// <summary>
	/// Maps a style name to the id of its linked style when that id was not yet in StyleNameIds at
	/// read time; ResolvePendingLinks retries these once every style is read.
	/// </summary>
	private Dictionary<string, string> pendingLinks = new Dictionary<string, string>();

	/// <summary>
	/// Names already in the style collection, rebuilt at the start of each entry; a style whose
	/// name is found here is not added.
	/// </summary>
	private Dictionary<string, bool> existingNames = new Dictionary<string, bool>();

	/// <summary>
	/// Entries holding base, next and linked names; ResolveStyleReferences turns these into Istd
	/// values after all styles exist.
	/// </summary>
	private StyleEntryList entries = new StyleEntryList();

	private string styleName = string.Empty;

	/// <summary>
	/// Comma-separated names from the SplitNames tag, passed with the style when it is added to the
	/// collection.
	/// </summary>
	private string[] splitNames;

	private WelriTec.Documents.Style currentStyle;

	private string styleId;

	private StyleEntry currentEntry;

	/// <summary>
	/// The three appliers are used by the property readers, so they must be set before ImportStyles
	/// runs.
	/// </summary>
	internal CharacterPropertyReader CharacterApplier
	{
		get
		{
			return characterReader;
		}
		set
		{
			characterReader = value;
		}
	}

	internal ContentState ParagraphApplier
	{
		get
		{
			return paragraphState;
		}
		set
		{
			paragraphState = value;
		}
	}

	internal TableFormatHandler TableApplier
	{
		get
		{
			return tableHandler;
		}
		set
		{
			tableHandler = value;
		}
	}

	internal int ImportStyles()
	{
		// The callback reads all styles first, so the resolution steps below can find any style,
		// even one defined later in the stream.
		int num = method_3().method_16(ReadDocumentDefaults);
		ResolveStyleReferences();
		ResolvePendingLinks();
		ApplyListStyleLinks();
		return num;
	}

	private void ApplyListStyleLinks()
	{
		foreach (WelriTec.Interface.IStyle style in method_5().Styles)
		{
			if (!(style is WelriTec.Documents.ParagraphStyle))
			{
				continue;
			}
			WelriTec.Documents.ListStyle currentListStyle = ((WelriTec.Documents.ParagraphStyle)style).ListFormat.CurrentListStyle;
			// Two lookups through the same map: with "A"→"B" and "B"→"C", a paragraph style whose
			// list style has base name "A" gets list style "C"; if "B" has no entry, nothing is
			// applied.
			if (currentListStyle != null && currentListStyle.BaseListStyleName != null && method_1().method_24().ContainsKey(currentListStyle.BaseListStyleName))
			{
				string text = method_1().method_24()[currentListStyle.BaseListStyleName].ToString();
				if (method_1().method_24().ContainsKey(text))
				{
					string listStyleName = method_1().method_24()[text].ToString();
					((WelriTec.Documents.ParagraphStyle)style).ListFormat.ApplyStyle(listStyleName);
				}
			}
		}
	}

	private void ResolvePendingLinks()
	{
		if (pendingLinks == null)
		{
			return;
		}
		foreach (string key in pendingLinks.Keys)
		{
			// The key is the style's name at the time it was added, which ReadStyleEntry keeps
			// current when the collection renames the style.
			WelriTec.Documents.Style style = method_5().Styles.FindByName(key);
			string key2 = pendingLinks[key];
			if (method_5().StyleNameIds.ContainsKey(key2))
			{
				style.LinkStyle = method_5().StyleNameIds[key2];
			}
		}
	}

	private void ResolveStyleReferences()
	{
		foreach (StyleEntry item in entries)
		{
			WelriTec.Documents.Style style = item.istyle_0 as WelriTec.Documents.Style;
			if (item.object_0 != null)
			{
				// The base name is converted to an Istd with 4095 as the second argument, then the
				// first style with that Istd supplies inherited formatting.
				style.BasedOnIstd = method_1().method_25(item.object_0, 4095);
				foreach (WelriTec.Documents.Style style3 in method_5().Styles)
				{
					if (style.BasedOnIstd == style3.Istd)
					{
						style.ApplyBaseStyle(style3);
						break;
					}
				}
			}
			if (item.object_1 != null)
			{
				// Unlike the base and linked names, the next-style lookup passes the style's own
				// Istd as the second argument.
				style.NextIstd = method_1().method_25(item.object_1, style.Istd);
			}
			if (item.object_2 != null)
			{
				style.LinkedIstd = method_1().method_25(item.object_2, 4095);
			}
		}
	}

	internal int ReadStyleEntry(byte tag, long value)
	{
		int result = ResultCodes.int_2;
		// Only tag 0 starts a style entry; any other tag gets int_3.
		if (tag == 0)
		{
			// Per-entry state is reset here, but currentStyle is not, so it can
			// carry over from the previous entry if this one does not set it.
			styleName = string.Empty;
			splitNames = null;
			styleId = null;
			currentEntry = null;
			WelriTec.Collections.StyleCollection styles = method_5().Styles;
			existingNames.Clear();
			foreach (WelriTec.Documents.Style style in styles)
			{
				if (!existingNames.ContainsKey(style.Name))
				{
					existingNames.Add(style.Name, value: true);
				}
			}
			// All properties of the entry are read here; StyleType2 among them creates
			// currentStyle from styleName and styleId read before it.
			result = method_3().method_6(value, ReadStyleProperty);
			if (StringUtils.smethod_16(styleName))
			{
				// When the id is not accepted by smethod_16, the style name stands in as its id.
				if (!StringUtils.smethod_16(styleId))
				{
					styleId = styleName;
				}
				method_1().method_26(styleId, currentStyle.Istd);
			}
			// Adding is skipped when the name, possibly replaced by a built-in mapping in
			// ReadStyleProperty, is already in the collection.
			if (currentStyle != null && StringUtils.smethod_16(currentStyle.Name) && !existingNames.ContainsKey(styleName))
			{
				string name = currentStyle.Name;
				styles.method_10(currentStyle, splitNames);
				// A changed name means the collection renamed the style, so its pending link is
				// moved to the new name.
				if (!string.Equals(name, currentStyle.Name) && pendingLinks.ContainsKey(name))
				{
					string linkName = pendingLinks[name];
					pendingLinks.Remove(name);
					pendingLinks.Add(currentStyle.Name, linkName);
				}
				if (currentStyle.IsDefaultStyle)
				{
					// Only table and paragraph defaults are recorded; default character or list
					// styles are left as they are.
					switch (currentStyle.StyleType)
					{
					case WelriTec.Documents.StyleType.TableStyle:
						method_5().Styles.DefaultTableStyle = currentStyle as sprヸ;
						break;
					case WelriTec.Documents.StyleType.ParagraphStyle:
						method_5().Styles.DefaultParaStyle = currentStyle as WelriTec.Documents.ParagraphStyle;
						break;
					}
				}
				if (currentEntry != null)
				{
					entries.Add(currentEntry);
				}
			}
		}
		else
		{
			result = ResultCodes.int_3;
		}
		return result;
	}

	internal int ReadStyleProperty(byte tag, long value)
	{
		int result = ResultCodes.int_2;
		switch ((StyleOperation)tag)
		{
		case StyleOperation.StyleId:
			styleId = method_1().method_109((int)value);
			break;
		case StyleOperation.StyleName:
			styleName = method_1().method_109((int)value);
			break;
		case StyleOperation.BasedOnName:
			// A BasedOnName or NextName read before StyleType2 is stored on an entry that
			// StyleType2 then replaces with a new one.
			if (currentEntry == null)
			{
				currentEntry = new StyleEntry(currentStyle);
			}
			currentEntry.object_0 = method_1().method_109((int)value);
			break;
		case StyleOperation.NextName:
		{
			string text = method_1().method_109((int)value);
			if (currentEntry == null)
			{
				currentEntry = new StyleEntry(currentStyle);
			}
			currentEntry.object_1 = text;
			currentStyle.NextStyle = text;
			break;
		}
		case StyleOperation.RunProperties:
			// This tag and most below write to currentStyle, so they rely on StyleType2 having
			// come first in the same entry.
			result = CharacterApplier.ApplyFormat(value, currentStyle.RunPr);
			break;
		case StyleOperation.ParagraphProperties:
			// For sprレ styles the paragraph properties are still read to move past them, but into
			// a new format object that is discarded.
			if (currentStyle is sprレ)
			{
				result = ParagraphApplier.method_14(value, new WelriTec.Formatting.ParagraphFormat(), null);
				break;
			}
			// The style's RunPr is handed to the paragraph applier before its paragraph properties
			// are read.
			ParagraphApplier.method_12(currentStyle.RunPr);
			result = ParagraphApplier.method_14(value, currentStyle.ParaPr, null);
			break;
		case StyleOperation.IsDefault:
			currentStyle.IsDefaultStyle = method_1().method_95();
			break;
		case StyleOperation.StyleType2:
		{
			// A type value matching none of the cases below leaves the style a paragraph style.
			WelriTec.Documents.StyleType styleType = WelriTec.Documents.StyleType.ParagraphStyle;
			switch ((ShapeKind2)method_1().method_93())
			{
			case ShapeKind2.CharacterType:
				styleType = WelriTec.Documents.StyleType.CharacterStyle;
				break;
			case ShapeKind2.ListType2:
				styleType = WelriTec.Documents.StyleType.ListStyle;
				break;
			case ShapeKind2.ParagraphType:
				styleType = WelriTec.Documents.StyleType.ParagraphStyle;
				break;
			case ShapeKind2.TableType:
				styleType = WelriTec.Documents.StyleType.TableStyle;
				break;
			}
			currentStyle = CreateStyle(styleType, method_5());
			currentEntry = new StyleEntry(currentStyle);
			// Name is set before the built-in lookup, so a mapping only changes styleName, which
			// is what StyleNameIds and the name check in ReadStyleEntry use; "Heading 1" is looked
			// up as "heading 1".
			currentStyle.Name = styleName;
			currentStyle.StyleId = styleId;
			if (!currentStyle.IsCustomStyle)
			{
				Dictionary<string, string> builtinStyles = currentStyle.BuiltinStyles;
				string key = styleName.ToLower();
				if (builtinStyles.ContainsKey(key))
				{
					styleName = currentStyle.BuiltinStyles[key];
				}
			}
			// StyleNameIds maps id to name; the first style with a given id keeps the entry.
			if (!string.IsNullOrEmpty(currentStyle.StyleId) && !method_5().StyleNameIds.ContainsKey(currentStyle.StyleId))
			{
				method_5().StyleNameIds.Add(currentStyle.StyleId, styleName);
			}
			break;
		}
		case StyleOperation.QuickFormat:
			currentStyle.QuickFormat = method_1().method_95();
			break;
		case StyleOperation.UIPriority:
			currentStyle.UIPriority = method_1().method_99();
			break;
		case StyleOperation.Hidden:
			currentStyle.Hidden = method_1().method_95();
			break;
		case StyleOperation.SemiHidden:
			currentStyle.IsSemiHidden = method_1().method_95();
			break;
		case StyleOperation.UnhideWhenUsed:
			currentStyle.UnhideWhenUsed = method_1().method_95();
			break;
		case StyleOperation.RowProperties:
		case StyleOperation.CellProperties:
		case StyleOperation.TableStyleProperties:
		case StyleOperation.TableProperties:
			result = ReadTableStyleProperty(currentStyle, tag, value);
			break;
		case StyleOperation.LinkedName:
		{
			string text2 = method_1().method_109((int)value);
			currentEntry.object_2 = text2;
			if (method_5().StyleNameIds.ContainsKey(text2))
			{
				// When the linked id is already known the link is set now; otherwise it is queued
				// under the style name, and a later link for the same name overwrites the earlier
				// one.
				currentStyle.LinkStyle = method_5().StyleNameIds[text2];
			}
			else if (pendingLinks.ContainsKey(currentStyle.Name))
			{
				pendingLinks[currentStyle.Name] = text2;
			}
			else
			{
				pendingLinks.Add(currentStyle.Name, text2);
			}
			break;
		}
		case StyleOperation.IsCustom:
			currentStyle.IsCustomStyle = method_1().method_95();
			break;
		case StyleOperation.SplitNames:
		{
			string text3 = method_1().method_109((int)value);
			if (text3 != null)
			{
				splitNames = text3.Split(',');
			}
			break;
		}
		case StyleOperation.AutomaticallyUpdate:
			currentStyle.AutomaticallyUpdate = method_1().method_95();
			break;
		case StyleOperation.Locked:
			currentStyle.Locked = method_1().method_95();
			break;
		case StyleOperation.Personal:
			currentStyle.Personal = method_1().method_95();
			break;
		case StyleOperation.PersonalCompose:
			currentStyle.PersonalCompose = method_1().method_95();
			break;
		case StyleOperation.PersonalReply:
			currentStyle.PersonalReply = method_1().method_95();
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	internal int ReadDocumentDefaults(byte tag, long value)
	{
		int result = ResultCodes.int_2;
		switch ((ContentKind)tag)
		{
		case ContentKind.DefaultParagraphFormat:
			// A new format object is created on each such tag, so a repeated tag replaces earlier
			// defaults instead of merging with them.
			method_5().DefParaFormat = new WelriTec.Formatting.ParagraphFormat(method_5());
			result = ParagraphApplier.method_15(value, new WelriTec.Formatting.CharacterFormat(), method_5().DefParaFormat);
			break;
		case ContentKind.DefaultCharacterFormat:
			method_5().DefCharFormat = new WelriTec.Formatting.CharacterFormat(method_5());
			result = CharacterApplier.ApplyFormat(value, method_5().DefCharFormat, null);
			// The four default font names are copied into the document's font name table after the
			// format is read.
			SetDefaultFontNames(method_5(), method_5().DefCharFormat);
			break;
		case ContentKind.ResetStyles:
			// The collection's method_4 runs before any entry is read, and ReadStyleEntry then
			// adds the entries to that collection.
			method_5().Styles.method_4();
			result = method_3().method_6(value, ReadStyleEntry);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	private static void SetDefaultFontNames(WelriTec.Document document, WelriTec.Formatting.CharacterFormat characterFormat)
	{
		document.DefaultFontNameTable.method_1(characterFormat.FontNameAscii);
		document.DefaultFontNameTable.method_3(characterFormat.FontNameFarEast);
		document.DefaultFontNameTable.method_7(characterFormat.FontNameBidi);
		document.DefaultFontNameTable.method_5(characterFormat.FontNameNonFarEast);
	}

	private int ReadTableStyleProperty(WelriTec.Documents.Style style, byte tag, long value)
	{
		int result = ResultCodes.int_2;
		sprヸ tableStyle = style as sprヸ;
		if (tableStyle == null)
		{
			// For a style that is not sprヸ, the value goes to method_1().method_92 and its result
			// is returned directly.
			return method_1().method_92(value);
		}
		switch ((StyleOperation)tag)
		{
		case StyleOperation.TableProperties:
			// Table-level properties go into a RowFormat taken from the table style, read with
			// method_9 and ReadRowProperty, while row properties use method_14 and
			// ReadRowFormatProperty.
			result = ReadTableProperties(tableStyle.__n542f5297b1ec01093eed4c35(), value);
			break;
		case StyleOperation.RowProperties:
			result = ReadRowProperties(tableStyle.__nfad637cb5c427a30c58e7c71(), value);
			break;
		case StyleOperation.CellProperties:
			result = ReadCellProperties(tableStyle.__nc1417bd12785c833a8368555(), value);
			break;
		case StyleOperation.TableStyleProperties:
			result = ReadTableStyleFormats(tableStyle, value);
			break;
		default:
			result = ResultCodes.int_3;
			break;
		}
		return result;
	}

	private int ReadTableStyleFormats(sprヸ tableStyle, long value)
	{
		// The table applier's CommitPendingFormats is called with the table style for this block.
		return method_3().method_9(value, TableApplier.CommitPendingFormats, tableStyle);
	}

	private int ReadCellProperties(WelriTec.Formatting.CellFormat cellFormat, long value)
	{
		return method_3().method_14(value, TableApplier.ReadCellFormatProperty, cellFormat);
	}

	private int ReadTableProperties(WelriTec.Formatting.RowFormat rowFormat, long value)
	{
		return method_3().method_9(value, TableApplier.ReadRowProperty, rowFormat);
	}

	private int ReadRowProperties(WelriTec.Formatting.RowFormat rowFormat, long value)
	{
		return method_3().method_14(value, TableApplier.ReadRowFormatProperty, rowFormat);
	}

	private WelriTec.Documents.Style CreateStyle(WelriTec.Documents.StyleType styleType, WelriTec.Document document)
	{
		WelriTec.Documents.Style result = null;
		// Any other type leaves the result null; ReadStyleProperty only passes the four types
		// handled here.
		switch (styleType)
		{
		case WelriTec.Documents.StyleType.ParagraphStyle:
			result = new WelriTec.Documents.ParagraphStyle(document, false);
			break;
		case WelriTec.Documents.StyleType.CharacterStyle:
			result = new sprレ(document);
			break;
		case WelriTec.Documents.StyleType.TableStyle:
			result = new sprヸ(document);
			break;
		case WelriTec.Documents.StyleType.ListStyle:
			result = new WelriTec.Documents.ListStyle(document);
			break;
		}
		return result;
	}
}
