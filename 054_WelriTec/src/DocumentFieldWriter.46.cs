/*
 * Writes list-level, picture-bullet, theme and style XML through the shared writer and
 * namespaceMap fields. SaveThemePart and SaveStylesPart each set namespaceMap from a table in
 * document.DocxNameSpace, create a new writer over a MemoryStream, write the root element and its
 * children, flush, and pass the stream to archive.tjb. The helper methods write into whatever
 * writer is current, so they only produce output correctly between that setup and the flush.
 * WriteListStyles goes through every level of every list style and writes a picture bullet for
 * each level that has image bytes.
 */
using System.Collections.Generic;
using System.Text;
#region Using Directives
using System;
using System.IO;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
#endregion
internal partial class DocumentFieldWriter : System.IDisposable
{
	/// <summary>
	/// Writes one element with three attributes only when Word6Legacy is set. Otherwise it writes
	/// nothing, so the caller's output for that level simply has no such element.
	/// </summary>
	private void WriteLegacyLevel(ListLevel level)
	{
		if (level.Word6Legacy)
		{
			writer.StartElementInNamespace(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
			writer.WriteEncodedAttribute(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], BookmarkStart.b("", 0));
			writer.WriteEncodedAttribute(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], level.LegacySpace.ToString());
			writer.WriteEncodedAttribute(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], level.LegacyIndent.ToString());
			writer.EndElement();
		}
	}

	private void WriteFollowCharacter(ListLevel level)
	{
		string text;
		// Any FollowCharacter other than Space or Tab reaches the final branch. The element below
		// is written in every case.
		if (level.FollowCharacter == FollowCharacterType.Space)
		{
			text = BookmarkStart.b("", 10);
		}
		else if (level.FollowCharacter == FollowCharacterType.Tab)
		{
			text = BookmarkStart.b("", 10);
		}
		else
		{
			text = BookmarkStart.b("", 10);
		}
		writer.StartElementInNamespace(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
		writer.WriteEncodedAttribute(BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)], text);
		writer.EndElement();
	}

	/// <summary>
	/// Bullet levels write BulletCharacter as the value. Numbered levels build the value from the
	/// marker-replaced prefix, a literal, levelIndex and the cleaned suffix.
	/// </summary>
	private void WriteLevelText(ListLevel level, int levelIndex)
	{
		writer.StartElementInNamespace(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
		if (level.PatternType == ListPatternType.Bullet)
		{
			writer.WriteEncodedAttribute(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], level.BulletCharacter);
		}
		else
		{
			string prefix = string.Empty;
			// The prefix stays empty when NumberPrefix is null or zero length, so ReplaceMarkers
			// only receives non-empty text.
			if (level.NumberPrefix != null && level.NumberPrefix.Length > 0)
			{
				prefix = ReplaceMarkers(level.NumberPrefix);
			}
			string text = prefix;
			if (!level.NoLevelText && level.NumberSufix != null)
			{
				// Every occurrence of the level's control-char marker is removed from the suffix,
				// and the result is stored back on the level. This changes the model, so a later
				// call sees the already-stripped suffix.
				char marker = IndexToControlChar(level.LevelNumber);
				level.NumberSufix = level.NumberSufix.Replace(marker.ToString(), string.Empty);
				// Trim(new char[1]) removes NUL characters from both ends. For example, suffix
				// "\0." with levelIndex 2 gives prefix + literal + "2" + ".".
				text = text + BookmarkStart.b("", 2) + levelIndex.ToString() + level.NumberSufix.Trim(new char[1]);
			}
			else if (level.PatternType == ListPatternType.None)
			{
				text = level.LevelText;
			}
			writer.WriteEncodedAttribute(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], text);
		}
		writer.EndElement();
	}

	private void WriteListStyles(ListStyleCollection listStyles)
	{
		foreach (ListStyle listStyle in listStyles)
		{
			int count = listStyle.Levels.Count;
			for (int i = 0; i < count; i++)
			{
				ListLevel listLevel = listStyle.Levels[i];
				// Levels with no picture, or with a picture whose ImageBytes is null, are skipped,
				// so WritePictureBullet never sees a missing image.
				if (listLevel.PicBullet != null && listLevel.PicBullet.ImageBytes != null)
				{
					WritePictureBullet(listLevel);
				}
			}
		}
	}

	/// <summary>
	/// Looks up the image's relationship id, sets HasWatermark, and takes the next sequence number.
	/// That number is written as the id attribute and also kept on the level as a short
	/// PicBulletId.
	/// </summary>
	private void WritePictureBullet(ListLevel level)
	{
		DocPicture picBullet = level.PicBullet;
		string imageRelationId = FindImageKey(kmk(), picBullet.ImageRecord);
		HasWatermark = true;
		int imageID = NextSequenceNumber();
		level.PicBulletId = (short)imageID;
		// Builds the size string as literal, Width, literal, Height, literal, then applies Replace
		// to the finished text.
		StringBuilder stringBuilder = new StringBuilder(BookmarkStart.b("", 2));
		stringBuilder.Append(picBullet.Width.ToString());
		stringBuilder.Append(BookmarkStart.b("", 2));
		stringBuilder.Append(picBullet.Height.ToString());
		stringBuilder.Append(BookmarkStart.b("", 2));
		stringBuilder.Replace(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
		writer.StartElementInNamespace(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
		writer.WriteEncodedAttribute(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], imageID.ToString());
		writer.StartElementInNamespace(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
		writer.StartElementInNamespace(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 2), stringBuilder.ToString());
		writer.WriteEncodedAttribute(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], BookmarkStart.b("", 2));
		// The inner element that points to the image relationship is written only for non-empty
		// pictures. The three elements opened above are closed in either case, which keeps the
		// nesting balanced.
		if (!level.IsEmptyPicture)
		{
			writer.StartElementInNamespace(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)]);
			writer.WriteEncodedAttribute(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], imageRelationId);
			writer.WriteEncodedAttribute(BookmarkStart.b("", 2), namespaceMap[BookmarkStart.b("", 2)], string.Empty);
			writer.EndElement();
		}
		writer.EndElement();
		writer.EndElement();
		writer.EndElement();
	}

	/// <summary>
	/// Returns before touching namespaceMap or writer when Themes is null, so no theme part is
	/// added to the archive.
	/// </summary>
	private void SaveThemePart()
	{
		if (document.Themes == null)
		{
			return;
		}
		namespaceMap = document.DocxNameSpace.xjj()[BookmarkStart.b("", 6)];
		MemoryStream stream = new MemoryStream();
		writer = CreateXmlWriter(stream);
		kmu(true);
		writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteFullAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		// The enclosing font element is always opened and closed; only its contents depend on the
		// font entries being non-empty.
		if (document.Themes.hoj().Count > 0)
		{
			WriteThemeFonts();
		}
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		// Major entries are written before minor ones inside the same parent element. Each group
		// is written only when its dictionary has items.
		if (document.Themes.hol().Count > 0)
		{
			WriteThemeEntries(true);
		}
		if (document.Themes.hok().Count > 0)
		{
			WriteThemeEntries(false);
		}
		writer.EndElement();
		// Count is checked before ContainsKey, and the stored stream is copied only when the one
		// expected key is present.
		if (document.Themes.hom().Count > 0 && document.Themes.hom().ContainsKey(BookmarkStart.b("", 6)))
		{
			Stream themeStream = document.Themes.hom()[BookmarkStart.b("", 6)];
			WriteStreamPart(themeStream);
		}
		// Closes the element opened just before the font group. The next two elements are written
		// empty, and the last EndElement closes the root.
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.EndElement();
		writer.StartFullElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.EndElement();
		writer.EndElement();
		// Flush is needed so all buffered XML reaches the MemoryStream before the archive takes
		// it.
		writer.Flush();
		archive.tjb(BookmarkStart.b("", 6), stream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// ScriptFont entries get an inner element with two attributes (hqa, hqb). Font entries get one
	/// attribute (hqb). Entries of any other kind are skipped.
	/// </summary>
	private void WriteThemeFonts()
	{
		foreach (KeyValuePair<string, ThemeEntry> current in document.Themes.hoj())
		{
			ThemeEntryKind kind = current.Value.hqc();
			switch (kind)
			{
			case ThemeEntryKind.ScriptFont:
				writer.StartFullElement(BookmarkStart.b("", 11), current.Value.hpz(), namespaceMap[BookmarkStart.b("", 11)]);
				writer.StartFullElement(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
				writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), current.Value.hqa());
				writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), current.Value.hqb());
				writer.EndElement();
				writer.EndElement();
				break;
			case ThemeEntryKind.Font:
				writer.StartFullElement(BookmarkStart.b("", 11), current.Value.hpz(), namespaceMap[BookmarkStart.b("", 11)]);
				writer.StartFullElement(BookmarkStart.b("", 11), BookmarkStart.b("", 11), namespaceMap[BookmarkStart.b("", 11)]);
				writer.WriteQualifiedAttribute(BookmarkStart.b("", 11), current.Value.hqb());
				writer.EndElement();
				writer.EndElement();
				break;
			}
		}
	}

	private void WriteThemeEntries(bool isMajor)
	{
		string elementName = isMajor ? BookmarkStart.b("", 12) : BookmarkStart.b("", 12);
		writer.StartFullElement(BookmarkStart.b("", 12), elementName, namespaceMap[BookmarkStart.b("", 12)]);
		Dictionary<string, ThemeItem> items = isMajor ? document.Themes.hol() : document.Themes.hok();
		foreach (KeyValuePair<string, ThemeItem> current in items)
		{
			string left = current.Value.hpl();
			// Entries whose hpl matches one of three literal names use that name as the element
			// and write only hpp. All other entries use a fixed element and write both hpo and
			// hpp.
			if (left != null && (left == BookmarkStart.b("", 12) || left == BookmarkStart.b("", 12) || left == BookmarkStart.b("", 12)))
			{
				writer.StartFullElement(BookmarkStart.b("", 12), current.Value.hpl(), namespaceMap[BookmarkStart.b("", 12)]);
				writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), current.Value.hpp());
				writer.EndElement();
			}
			else
			{
				writer.StartFullElement(BookmarkStart.b("", 12), BookmarkStart.b("", 12), namespaceMap[BookmarkStart.b("", 12)]);
				writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), current.Value.hpo());
				writer.WriteQualifiedAttribute(BookmarkStart.b("", 12), current.Value.hpp());
				writer.EndElement();
			}
		}
		writer.EndElement();
	}

	private void SaveStylesPart()
	{
		// There is no null check here, unlike SaveThemePart. ExportDocumentDefaults runs before
		// WriteStyles, so the defaults come before the styles inside the root element.
		namespaceMap = document.DocxNameSpace.xjj()[BookmarkStart.b("", 10)];
		MemoryStream stream = new MemoryStream();
		writer = CreateXmlWriter(stream);
		writer.StartFullElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10), namespaceMap[BookmarkStart.b("", 10)]);
		writer.WriteFullAttribute(BookmarkStart.b("", 10), BookmarkStart.b("", 10), null, namespaceMap[BookmarkStart.b("", 10)]);
		writer.WriteFullAttribute(BookmarkStart.b("", 10), BookmarkStart.b("", 10), null, namespaceMap[BookmarkStart.b("", 10)]);
		writer.WriteFullAttribute(BookmarkStart.b("", 10), BookmarkStart.b("", 10), null, namespaceMap[BookmarkStart.b("", 10)]);
		writer.WriteFullAttribute(BookmarkStart.b("", 10), BookmarkStart.b("", 10), null, namespaceMap[BookmarkStart.b("", 10)]);
		writer.WriteFullAttribute(BookmarkStart.b("", 10), BookmarkStart.b("", 10), null, BookmarkStart.b("", 10));
		ExportDocumentDefaults();
		WriteStyles();
		writer.EndElement();
		writer.Flush();
		archive.tjb(BookmarkStart.b("", 10), stream, false, FileAttributes.Archive);
	}

	private void WriteStyles()
	{
		// Maps each name already written to the next counter to append for that name.
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		foreach (Style style in document.Styles)
		{
			// A duplicate name marks the style as custom and renames it to name + literal +
			// counter, then increments that name's counter. The loop repeats if the new name is
			// also taken. For example, a second "X" becomes X+literal+"0" and X's counter becomes
			// 1, so a third "X" gets suffix 1.
			while (dictionary.ContainsKey(style.Name))
			{
				style.IsCustomStyle = true;
				string name = style.Name;
				style.iwi(style.Name + BookmarkStart.b("", 15) + dictionary[style.Name].ToString());
				dictionary[name] = dictionary[name] + 1;
			}
			WriteStyle(style, document);
			// The name is added after writing. The loop above guarantees it is not already in the
			// dictionary, so Add cannot throw.
			dictionary.Add(style.Name, 0);
		}
		document.Styles.cka();
	}
}
