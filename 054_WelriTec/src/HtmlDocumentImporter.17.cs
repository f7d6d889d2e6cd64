/*
 * Helper methods of the HTML importer that turn a list item node and its parent into a document
 * list style, and that test where a node sits among its siblings and ancestors.
 * GetOrCreateListStyle collects style text from the parent and the item and hands it to
 * ParseListPattern, which picks a numbering pattern and a bullet glyph. It then either reuses an
 * existing list style or adds a new one and sets that style's start number, using GetLetterOrdinal
 * when the start value is not an integer. ParseListPattern fills the shared
 * LookupTables.SymbolIndexes table on first use. The sibling and ancestor checks only read the XML
 * tree.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
	private ListStyle GetOrCreateListStyle(XmlNode node)
	{
		// The initial pattern depends only on the parent element's lowercased name, and
		// ParseListPattern may override it.
		ListPatternType patternType = (node.ParentNode.Name.ToLower() == BookmarkStart.b("", 17))
			? ListPatternType.Arabic
			: ListPatternType.Bullet;
		string fontName = string.Empty;
		string bulletCharacter = string.Empty;
		string pattern = string.Empty;

		foreach (XmlAttribute attribute in node.ParentNode.Attributes)
		{
			string name = attribute.Name;
			if (name != null && name == BookmarkStart.b("", 17))
			{
				pattern = attribute.Value;
			}
		}

		// The parent's own text goes before its attribute, and the item's attribute value is
		// appended after a separator. When both carry the key that ParseListPattern reads, the
		// item's later pair wins.
		pattern = string.Concat(ElementStates.fup(node.ParentNode), pattern);
		if (node.Attributes[BookmarkStart.b("", 17)] != null)
		{
			pattern = string.Concat(pattern, BookmarkStart.b("", 17), node.Attributes[BookmarkStart.b("", 17)].Value);
		}
		this.ParseListPattern(pattern, ref patternType, ref fontName, ref bulletCharacter);

		// An existing current list style takes precedence over everything parsed above, and in
		// that case the parsed values are not applied.
		if (CurrentListStyle != null)
		{
			return CurrentListStyle;
		}

		WelriTec.Documents.ParagraphStyle paragraphStyle = this.ParagraphStyle as WelriTec.Documents.ParagraphStyle;
		// A list style on the paragraph style is reused only when its kind agrees: bulleted with a
		// bullet pattern, or numbered with any other pattern.
		if (paragraphStyle != null && paragraphStyle.ListFormat != null && paragraphStyle.ListFormat.ListType != ListType.NoList)
		{
			if (paragraphStyle.ListFormat.ListType == ListType.Bulleted && patternType == ListPatternType.Bullet)
			{
				return paragraphStyle.ListFormat.CurrentListStyle;
			}
			if (paragraphStyle.ListFormat.ListType == ListType.Numbered && patternType != ListPatternType.Bullet)
			{
				return paragraphStyle.ListFormat.CurrentListStyle;
			}
		}

		string styleName;
		ListStyle listStyle;
		if (patternType != ListPatternType.Bullet)
		{
			string prefix = BookmarkStart.b("", 17);
			// The new style name is a fixed prefix plus the document's current list style count,
			// so with 3 styles already present the name ends in 3.
			int count = currentParagraph.Document.ListStyles.Count;
			styleName = string.Concat(prefix, count.ToString());
			listStyle = currentParagraph.Document.AddListStyle(ListType.Numbered, styleName);
		}
		else
		{
			string prefix = BookmarkStart.b("", 17);
			int count = currentParagraph.Document.ListStyles.Count;
			styleName = string.Concat(prefix, count.ToString());
			listStyle = currentParagraph.Document.AddListStyle(ListType.Bulleted, styleName);
		}

		// Only the level at the current listLevel index is configured, and the other levels keep
		// whatever AddListStyle gave them.
		ListLevel level = listStyle.Levels[listLevel];
		// The font is set only together with a bullet glyph.
		if (!string.IsNullOrEmpty(bulletCharacter))
		{
			level.BulletCharacter = bulletCharacter;
			if (!string.IsNullOrEmpty(fontName))
			{
				level.CharacterFormat.FontName = fontName;
			}
		}
		level.PatternType = patternType;
		level.TabSpaceAfter = 10f;
		level.FollowCharacter = FollowCharacterType.Tab;

		string start = this.GetAttributeValue(node, BookmarkStart.b("", 17));
		string parentStart = this.GetAttributeValue(node.ParentNode, BookmarkStart.b("", 17));
		// The item's start value takes priority over the parent's. A value that Convert.ToInt32
		// rejects, such as a letter, falls back to GetLetterOrdinal.
		if (!string.IsNullOrEmpty(start))
		{
			try
			{
				level.StartAt = Convert.ToInt32(start);
			}
			catch
			{
				level.StartAt = this.GetLetterOrdinal(start, this.GetAttributeValue(node.ParentNode, BookmarkStart.b("", 17)));
			}
		}
		else if (!string.IsNullOrEmpty(parentStart))
		{
			try
			{
				level.StartAt = Convert.ToInt32(parentStart);
			}
			catch
			{
				level.StartAt = this.GetLetterOrdinal(parentStart, this.GetAttributeValue(node.ParentNode, BookmarkStart.b("", 17)));
			}
		}
		return listStyle;
	}

	private void ParseListPattern(string pattern, ref ListPatternType patternType, ref string fontName, ref string bulletCharacter)
	{
		// Splitting on both separators yields alternating key and value entries, so "k: v; k2: v2"
		// gives k, v, k2, v2. A trailing unpaired entry is skipped by the loop bound.
		string[] parts = pattern.Split(new char[] { ';', ':' });
		for (int i = 0; i < parts.Length - 1; i += 2)
		{
			string key = parts[i].ToLower().Trim();
			string value = parts[i + 1].ToLower().Trim();
			if (key != BookmarkStart.b("", 11))
			{
				continue;
			}

			// Each matching key clears the earlier font and bullet results, so the last matching
			// pair decides the output.
			fontName = string.Empty;
			bulletCharacter = string.Empty;

			// The table is static, built once on the first call with indexes 0 to 19, and shared
			// by later calls.
			if (LookupTables.SymbolIndexes == null)
			{
				Dictionary<string, int> indexes = new Dictionary<string, int>(20);
				indexes.Add(BookmarkStart.b("", 11), 0);
				indexes.Add(BookmarkStart.b("", 11), 1);
				indexes.Add(BookmarkStart.b("", 11), 2);
				indexes.Add(BookmarkStart.b("", 11), 3);
				indexes.Add(BookmarkStart.b("", 11), 4);
				indexes.Add(BookmarkStart.b("", 11), 5);
				indexes.Add(BookmarkStart.b("", 11), 6);
				indexes.Add(BookmarkStart.b("", 11), 7);
				indexes.Add(BookmarkStart.b("", 11), 8);
				indexes.Add(BookmarkStart.b("", 11), 9);
				indexes.Add(BookmarkStart.b("", 11), 10);
				indexes.Add(BookmarkStart.b("", 11), 11);
				indexes.Add(BookmarkStart.b("", 11), 12);
				indexes.Add(BookmarkStart.b("", 11), 13);
				indexes.Add(BookmarkStart.b("", 11), 14);
				indexes.Add(BookmarkStart.b("", 11), 15);
				indexes.Add(BookmarkStart.b("", 11), 16);
				indexes.Add(BookmarkStart.b("", 11), 17);
				indexes.Add(BookmarkStart.b("", 11), 18);
				indexes.Add(BookmarkStart.b("", 11), 19);
				LookupTables.SymbolIndexes = indexes;
			}

			int index;
			// An unknown value maps to -1, and index 19 has no case, so both reach the default
			// bullet settings.
			if (!LookupTables.SymbolIndexes.TryGetValue(value, out index))
			{
				index = -1;
			}

			switch (index)
			{
				case 0:
					patternType = ListPatternType.Bullet;
					fontName = BookmarkStart.b("", 11);
					bulletCharacter = BookmarkStart.b("", 11);
					break;
				case 1:
					patternType = ListPatternType.Bullet;
					fontName = BookmarkStart.b("", 11);
					bulletCharacter = BookmarkStart.b("", 11);
					break;
				case 2:
					patternType = ListPatternType.Arabic;
					break;
				case 3:
					patternType = ListPatternType.LeadingZero;
					break;
				case 4:
					patternType = ListPatternType.LowRoman;
					break;
				case 5:
					patternType = ListPatternType.UpRoman;
					break;
				case 6:
				case 7:
					patternType = ListPatternType.LowLetter;
					break;
				case 8:
				case 9:
					patternType = ListPatternType.UpLetter;
					break;
				case 10:
					patternType = ListPatternType.LowLetter;
					fontName = BookmarkStart.b("", 11);
					bulletCharacter = BookmarkStart.b("", 11);
					break;
				case 11:
					patternType = ListPatternType.Hebrew1;
					break;
				case 12:
				case 13:
					patternType = ListPatternType.Arabic;
					break;
				case 14:
					patternType = ListPatternType.IdeographDigital;
					break;
				case 15:
					patternType = ListPatternType.Arabic;
					break;
				case 16:
					patternType = ListPatternType.AiueoFullWidth;
					break;
				case 17:
					patternType = ListPatternType.Arabic;
					break;
				case 18:
					patternType = ListPatternType.IrohaFullWidth;
					break;
				default:
					patternType = ListPatternType.Bullet;
					fontName = BookmarkStart.b("", 11);
					bulletCharacter = BookmarkStart.b("", 11);
					break;
			}
		}
	}

	private int GetLetterOrdinal(string value, string listType)
	{
		// For two particular list type values the conversion is delegated to shr.
		if (listType == BookmarkStart.b("", 6) || listType == BookmarkStart.b("", 6))
		{
			return this.shr(value);
		}
		// Only the first character counts, cast to a byte. ASCII letters give their alphabet
		// position, so "C" or "c" gives 3, and anything else gives 1. Callers pass a non-empty
		// value.
		byte code = (byte)value.ToCharArray()[0];
		if (code >= 65 && code <= 90)
		{
			return code - 64;
		}
		if (code >= 97 && code <= 122)
		{
			return code - 96;
		}
		return 1;
	}

	private bool HasNextSiblingTag(XmlNode node)
	{
		// Returns true when there are no following siblings or every one of them carries the fixed
		// name; the first sibling with another name gives false.
		while (node.NextSibling != null)
		{
			if (node.NextSibling.Name != BookmarkStart.b("", 7))
			{
				return false;
			}
			node = node.NextSibling;
		}
		return true;
	}

	private bool HasPreviousSiblingTag(XmlNode node)
	{
		// Same walk as HasNextSiblingTag, but backwards over preceding siblings and against a
		// different fixed name.
		while (node.PreviousSibling != null)
		{
			if (node.PreviousSibling.Name != BookmarkStart.b("", 5))
			{
				return false;
			}
			node = node.PreviousSibling;
		}
		return true;
	}

	private bool IsNestedInsideList(XmlNode node)
	{
		// Returns false only when both the parent and the grandparent carry the same fixed name,
		// compared in upper case; a missing parent or grandparent gives true.
		if (node.ParentNode == null)
		{
			return true;
		}
		if (node.ParentNode.Name.ToUpper() != BookmarkStart.b("", 14))
		{
			return true;
		}
		if (node.ParentNode.ParentNode == null)
		{
			return true;
		}
		if (node.ParentNode.ParentNode.Name.ToUpper() == BookmarkStart.b("", 14))
		{
			return false;
		}
		return true;
	}

	private bool IsOutsideNamedAncestor(XmlNode node)
	{
		XmlNode parentNode = node.ParentNode;
		// Walks up the ancestors and returns true at the first element with the fixed lowercased
		// name. Reaching a non-element node, such as the document node, or running out of
		// ancestors gives false.
		while (parentNode != null)
		{
			if (parentNode.NodeType != XmlNodeType.Element)
			{
				return false;
			}
			if (parentNode.Name.ToLower() == BookmarkStart.b("", 4))
			{
				return true;
			}
			parentNode = parentNode.ParentNode;
		}
		return false;
	}
}
