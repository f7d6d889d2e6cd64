/*
 * Converts HTML attribute and style strings into document formatting values (border styles, font
 * sizes in points, horizontal alignment, sub/superscript) and applies alignment and list styles to
 * the paragraph being built. Two lookup tables are built into static LookupTables fields on first
 * use, and each later call reuses them. EnterContext and ExitContext push and pop formatting
 * states on StateStack, and ResolveState supplies the state that alignment and list code read.
 * List handling keeps the listLevel counter and the list style stack in step, pushing one style
 * for each level opened.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using WelriTec;
using WelriTec.Formatting;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	private WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
	{
		// Lowercasing makes the match case-insensitive. Unknown strings, and the table entries
		// with indexes 8 and 9, both reach BorderStyle.None.
		string text = value.ToLower();
		// The table is built once and shared by every importer through the static field.
		if (LookupTables.ahxi == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add(System.Drawing.Color.FromArgb(16191736).Name, 0);
			dictionary.Add(spr9363.spr9372(1332721369), 1);
			dictionary.Add(System.Drawing.Color.FromArgb(16169929).Name, 2);
			dictionary.Add(spr9363.spr9372(1332721370), 3);
			dictionary.Add(System.Drawing.Color.FromArgb(16181192).Name, 4);
			dictionary.Add(System.Drawing.Color.FromArgb(16152528).Name, 5);
			dictionary.Add(System.Drawing.Color.FromArgb(16307528).Name, 6);
			dictionary.Add(spr9363.spr9372(1332721372), 7);
			dictionary.Add(spr9363.spr9372(1332721373), 8);
			dictionary.Add(System.Drawing.Color.FromArgb(16177194).Name, 9);
			LookupTables.ahxi = dictionary;
		}
		int index;
		if (!LookupTables.ahxi.TryGetValue(text, out index))
		{
			return WelriTec.Documents.BorderStyle.None;
		}
		switch (index)
		{
		case 0:
			return WelriTec.Documents.BorderStyle.DashLargeGap;
		case 1:
			return WelriTec.Documents.BorderStyle.Dot;
		case 2:
			return WelriTec.Documents.BorderStyle.Double;
		case 3:
			return WelriTec.Documents.BorderStyle.Engrave3D;
		case 4:
			return WelriTec.Documents.BorderStyle.Inset;
		case 5:
			return WelriTec.Documents.BorderStyle.Outset;
		case 6:
			return WelriTec.Documents.BorderStyle.Emboss3D;
		case 7:
			return WelriTec.Documents.BorderStyle.Single;
		default:
			return WelriTec.Documents.BorderStyle.None;
		}
	}

	private void ExitContext(bool popState)
	{
		if (popState)
		{
			StateStack.Pop();
		}
	}

	private void ApplyParagraphAlignment(XmlNode node)
	{
		// Does nothing when no paragraph is open, so it is safe to call for nodes outside a
		// paragraph.
		if (currentParagraph == null)
		{
			return;
		}
		ParagraphFormat paragraphFormat = currentParagraph.Format;
		string text = this.GetAttributeValue(node, BookmarkStart.b("刔敯", 15)).ToLower();
		// The attribute applies only when it is non-empty and the element is not the excluded tag.
		// Otherwise alignment comes from the resolved state.
		if (text != string.Empty && node.Name.ToLower() != BookmarkStart.b("翼祧執永", 15))
		{
			// For bidi paragraphs the attribute value is not read. Only an existing Left or Right
			// alignment is mirrored, and any other alignment is left as it is.
			if (paragraphFormat.IsBidi)
			{
				switch (paragraphFormat.HorizontalAlignment)
				{
				case WelriTec.Documents.HorizontalAlignment.Left:
					paragraphFormat.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
					break;
				case WelriTec.Documents.HorizontalAlignment.Right:
					paragraphFormat.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
					break;
				}
			}
			else if (text == BookmarkStart.b("蔊瘰", 15))
			{
				paragraphFormat.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
			}
			else if (text == BookmarkStart.b("端瘳", 15))
			{
				paragraphFormat.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
			}
		}
		else if (ResolveState().sme(10))
		{
			paragraphFormat.HorizontalAlignment = ResolveState().snw();
		}
	}

	/// <summary>
	/// Chooses a base state in this order: the top of StateStack if it is non-null, then the top of
	/// CellStateStack, then a fresh builder. It passes the first two through sod, pushes the result
	/// onto StateStack and returns it. ExitContext(true) removes it again.
	/// </summary>
	private CellStyleBuilder EnterContext()
	{
		CellStyleBuilder state;
		if (StateStack.Count > 0 && StateStack.Peek() != null)
		{
			state = StateStack.Peek().sod();
		}
		else if (CellStateStack.Count > 0 && CellStateStack.Peek() != null)
		{
			state = CellStateStack.Peek().sod();
		}
		else
		{
			state = new CellStyleBuilder();
		}
		StateStack.Push(state);
		return state;
	}

	/// <summary>
	/// Matches on LocalName, ignoring any prefix and letter case, and returns the first match or an
	/// empty string. It reads node.Attributes, so it expects an element node.
	/// </summary>
	private string GetAttributeValue(XmlNode node, string name)
	{
		name = name.ToLower();
		XmlAttribute xmlAttribute = null;
		for (int i = 0; i < node.Attributes.Count; i++)
		{
			xmlAttribute = node.Attributes[i];
			if (xmlAttribute.LocalName.ToLower() == name)
			{
				return xmlAttribute.Value;
			}
		}
		return string.Empty;
	}

	private double ParseFontSize(string value, float baseSize)
	{
		value = value.Trim();
		// A negative base size falls back to 3 before any relative unit multiplies it.
		if (baseSize < 0f)
		{
			baseSize = 3f;
		}
		if (LookupTables.ahxj == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
			dictionary.Add(BookmarkStart.b("漜漚", 6), 0);
			dictionary.Add(BookmarkStart.b("漜漛", 6), 1);
			dictionary.Add(System.Drawing.Color.FromArgb(16710666).Name, 2);
			dictionary.Add(BookmarkStart.b("漜澺", 6), 3);
			dictionary.Add(BookmarkStart.b("漜澻", 6), 4);
			dictionary.Add(BookmarkStart.b("漜漴", 6), 5);
			dictionary.Add(BookmarkStart.b("漜漵", 6), 6);
			dictionary.Add(BookmarkStart.b("漜澒", 6), 7);
			dictionary.Add(BookmarkStart.b("漜澓", 6), 8);
			dictionary.Add(BookmarkStart.b("漜澔", 6), 9);
			LookupTables.ahxj = dictionary;
		}
		int index;
		// Keyword lookup is exact: the value is trimmed but not lowercased. Each keyword returns a
		// fixed point size without reading baseSize.
		if (LookupTables.ahxj.TryGetValue(value, out index))
		{
			switch (index)
			{
			case 0:
				return 7.5;
			case 1:
				return 10.0;
			case 2:
				return 12.0;
			case 3:
				return 13.5;
			case 4:
				return 18.0;
			case 5:
				return 24.0;
			case 6:
				return 36.0;
			case 7:
				return 10.0;
			case 8:
				return 12.0;
			case 9:
				return 13.5;
			}
		}
		Font font;
		if (value.EndsWith(BookmarkStart.b("ỳ", 6)))
		{
			// The first suffix scales the base by number/100, so a base of 12 with 150 gives 18.
			// The next two multiply by the base and by half the base, so 12 with 2 gives 24 and
			// 12.
			return baseSize * ParseNumberBeforeSuffix(value, BookmarkStart.b("ỳ", 6)) / 100f;
		}
		if (value.EndsWith(BookmarkStart.b("ᨭ", 6)))
		{
			return baseSize * ParseNumberBeforeSuffix(value, BookmarkStart.b("ᨭ", 6));
		}
		if (value.EndsWith(BookmarkStart.b("꼿", 6)))
		{
			return baseSize / 2f * ParseNumberBeforeSuffix(value, BookmarkStart.b("꼿", 6));
		}
		if (value.EndsWith(BookmarkStart.b("ꔲ", 6)))
		{
			// This suffix returns the number unchanged, so it is already taken as points.
			return ParseNumberBeforeSuffix(value, BookmarkStart.b("ꔲ", 6));
		}
		// The remaining units go through a System.Drawing Font so that SizeInPoints does the
		// conversion. For example, 1 inch gives 72 points.
		if (value.EndsWith(BookmarkStart.b("ã", 6)))
		{
			font = new Font("焆潲凙剪", ParseNumberBeforeSuffix(value, BookmarkStart.b("ã", 6)), GraphicsUnit.Inch);
			return font.SizeInPoints;
		}
		if (value.EndsWith(BookmarkStart.b("ἱ", 6)))
		{
			// The number is divided by 10 before it is used as millimetres, so 25.4 becomes 2.54
			// mm, or about 7.2 points.
			font = new Font("焆潲凙剪", ParseNumberBeforeSuffix(value, BookmarkStart.b("ἱ", 6)) / 10f, GraphicsUnit.Millimeter);
			return font.SizeInPoints;
		}
		if (value.EndsWith(BookmarkStart.b("㘈", 6)))
		{
			font = new Font("焆潲凙剪", ParseNumberBeforeSuffix(value, BookmarkStart.b("㘈", 6)), GraphicsUnit.Millimeter);
			return font.SizeInPoints;
		}
		if (value.EndsWith(BookmarkStart.b("ɶ", 6)))
		{
			// The number times 12 is used as points, so 2 gives 24.
			font = new Font("焆潲凙剪", ParseNumberBeforeSuffix(value, BookmarkStart.b("ɶ", 6)) * 12f, GraphicsUnit.Point);
			return font.SizeInPoints;
		}
		if (value.EndsWith(BookmarkStart.b("ꔳ", 6)))
		{
			font = new Font("焆潲凙剪", ParseNumberBeforeSuffix(value, BookmarkStart.b("ꔳ", 6)), GraphicsUnit.Pixel);
			return font.SizeInPoints;
		}
		// A value without a suffix is parsed as a plain number and treated as pixels. At 96 DPI,
		// 16 becomes 12 points. Text that is not numeric throws FormatException here.
		float size = float.Parse(value, CultureInfo.InvariantCulture);
		font = new Font("焆潲凙剪", size, GraphicsUnit.Pixel);
		return font.SizeInPoints;
	}

	private float ParseRoundedSize(string value, float baseSize)
	{
		// Rounds the point size to one decimal, so 13.333 becomes 13.3.
		return (float)Math.Round(ParseFontSize(value, baseSize), 1);
	}

	private WelriTec.Documents.HorizontalAlignment ParseAlignment(string value, WelriTec.Documents.HorizontalAlignment defaultAlignment)
	{
		// The value is trimmed and lowercased before it is compared with the four constants.
		// Anything else returns the caller's default.
		value = value.Trim().ToLower();
		if (value == BookmarkStart.b("", 17))
		{
			return WelriTec.Documents.HorizontalAlignment.Center;
		}
		if (value == BookmarkStart.b("憔懬", 17))
		{
			return WelriTec.Documents.HorizontalAlignment.Justify;
		}
		if (value == BookmarkStart.b("查慥慨愧", 17))
		{
			return WelriTec.Documents.HorizontalAlignment.Left;
		}
		if (value == BookmarkStart.b("憔懭", 17))
		{
			return WelriTec.Documents.HorizontalAlignment.Right;
		}
		return defaultAlignment;
	}

	private WelriTec.Documents.SubSuperScript ParseSubSuperScript(string value)
	{
		// The value is compared as given, with no trimming or lowercasing. These are the same
		// constants that ParseAlignment maps to Justify and Left.
		if (value == BookmarkStart.b("憔懬", 17))
		{
			return WelriTec.Documents.SubSuperScript.SuperScript;
		}
		if (value == BookmarkStart.b("查慥慨愧", 17))
		{
			return WelriTec.Documents.SubSuperScript.SubScript;
		}
		return WelriTec.Documents.SubSuperScript.None;
	}

	private float ParseNumberBeforeSuffix(string value, string suffix)
	{
		// The caller has already checked EndsWith, so IndexOf finds the suffix. Only the text
		// before its first occurrence is parsed.
		value = value.Substring(0, value.IndexOf(suffix));
		return float.Parse(value, CultureInfo.InvariantCulture);
	}

	private void OnValidationError(object sender, ValidationEventArgs e)
	{
		// Every schema validation event, whatever its severity, stops processing with a
		// NotSupportedException that wraps the original exception.
		throw new NotSupportedException(e.Message, (Exception)e.Exception);
	}

	private void ApplyListStyle(XmlNode node)
	{
		// When HasPreviousSiblingTag is true, a new list level is started and no existing style is
		// reused.
		if (HasPreviousSiblingTag(node))
		{
			BeginList(node);
			return;
		}
		// When the attribute is present, the top style is replaced by one built from this node,
		// and the stack depth stays the same.
		if (!string.IsNullOrEmpty(this.GetAttributeValue(node, BookmarkStart.b("鐎鉮", 3))))
		{
			GetListStyleStack().Pop();
			WelriTec.Documents.ListStyle listStyle = GetOrCreateListStyle(node);
			GetListStyleStack().Push(listStyle);
		}
		// If there is no usable top style (null, unnamed, or not registered in the document), a
		// new list is opened. Otherwise the paragraph joins that style at the current level, and
		// listLevel is not changed.
		if (PeekListStyle() == null || string.IsNullOrEmpty(PeekListStyle().Name) || currentParagraph.Document.ListStyles.FindByName(PeekListStyle().Name) == null)
		{
			BeginList(node);
			return;
		}
		currentParagraph.ListFormat.ApplyStyle(PeekListStyle().Name);
		currentParagraph.ListFormat.ListLevelNumber = listLevel;
	}

	private void BeginList(XmlNode node)
	{
		// Each call raises listLevel by one and pushes exactly one style, so the level and the
		// stack grow together.
		listLevel++;
		WelriTec.Documents.ListStyle listStyle = GetOrCreateListStyle(node);
		currentParagraph.ListFormat.ApplyStyle(listStyle.Name);
		currentParagraph.ListFormat.ListLevelNumber = listLevel;
		currentParagraph.ListFormat.IsRestartNumbering = true;
		// Only numbered lists with a resolved level and state copy the current character
		// formatting onto the list level's character format.
		if (currentParagraph.ListFormat.CurrentListLevel != null && currentParagraph.ListFormat.ListType == WelriTec.Documents.ListType.Numbered && ResolveState() != null)
		{
			this.ApplyCharacterStyle(ResolveState(), currentParagraph.ListFormat.CurrentListLevel.CharacterFormat);
		}
		GetListStyleStack().Push(listStyle);
	}
}
