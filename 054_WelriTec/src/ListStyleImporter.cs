/*
 * Imports a list-style group from the reader's token stream into the target document, creating a
 * named list style and, when that name already exists, possibly a list override under a unique
 * name. The three methods call one another as groups nest. LastParagraphIndex acts as the nesting
 * level: it is raised on entry, lowered on exit, and used to index Levels.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal class ListStyleImporter
{
	private ListStyleImporter()
	{
	}

	internal static void ImportListStyle(RtfDocumentReader reader, DocumentObject owner, INamedStyleList listStyle)
	{
		int key = 19;
		NodeCursor cursor = reader.CurrentToken();
		// Runs before the name is read, because it clears LastText and then scans the group's
		// attributes; it returns -1 when none of them matched.
		int direction = ReadListDirection(reader);
		// -1 marks the outermost group: a nested group always turns protection on, while the
		// outermost one changes it only when the scan gave 1 or 0.
		if (reader.LastParagraphIndex() != -1)
		{
			reader.IsProtected(true);
		}
		else
		{
			if (direction == 1)
			{
				reader.IsProtected(true);
			}
			if (direction == 0)
			{
				reader.IsProtected(false);
			}
		}
		// Enters a level, so an outermost group moves from -1 to 0 and its start value is written
		// to Levels[0].
		reader.LastParagraphIndex(reader.LastParagraphIndex() + 1);
		string name = reader.LastText();
		Document document = reader.TargetDocument();
		if (listStyle == null || (name != null && name != listStyle.bqd()))
		{
			listStyle = reader.StyleTable().ᜀ(name, null, reader.IsFieldResult()) as INamedStyleList;
			listStyle.ᜂ().Name = name;
			if (document.ListStyles.FindByName(name) == null)
			{
				document.ListStyles.Add(listStyle.ᜂ());
			}
			else if (direction != 1)
			{
				// The Guid suffix keeps the override name from clashing with earlier ones.
				string overrideName = string.Concat(BookmarkStart.b("", key), Guid.NewGuid());
				if (document.ListOverrides.ᜀ(overrideName) == null)
				{
					int count = document.ListOverrides.Count;
					sprឹ listOverride = new sprឹ(document, count + 1);
					listOverride.Name = overrideName;
					document.ListOverrides.ᜀ(listOverride);
					listStyle.ᜀ(overrideName);
				}
			}
		}
		while (cursor.ᜃ(BookmarkStart.b("", key)))
		{
			string childName = cursor.ᜭ();
			if (childName != null && childName == BookmarkStart.b("", key))
			{
				ReadListGroup(reader, owner, BookmarkStart.b("", key), listStyle);
			}
			else if (childName != null && childName == BookmarkStart.b("", key))
			{
				ApplyStartAt(reader, owner, listStyle);
			}
			else
			{
				cursor.ᜂ();
			}
			reader.IsProtected(true);
		}
		// Leaving the group undoes the increment, and protection is cleared once the level is back
		// at -1.
		reader.LastParagraphIndex(reader.LastParagraphIndex() - 1);
		if (reader.LastParagraphIndex() == -1)
		{
			reader.IsProtected(false);
		}
	}

	private static int ReadListDirection(RtfDocumentReader reader)
	{
		int key = 0;
		reader.LastText(null);
		NodeCursor cursor = reader.CurrentToken();
		int result = -1;
		while (cursor.ᜧ())
		{
			if (reader.ReadNamedValue(cursor))
			{
				continue;
			}
			string value = cursor.ᜭ();
			if (value == null)
			{
				continue;
			}
			if (value == BookmarkStart.b("", key))
			{
				result = (cursor.ᜪ() == BookmarkStart.b("", key)) ? 1 : 0;
			}
			else if (value == BookmarkStart.b("", key))
			{
				result = 1;
			}
		}
		return result;
	}

	private static void ApplyStartAt(RtfDocumentReader reader, DocumentObject owner, INamedStyleList listStyle)
	{
		int key = 5;
		NodeCursor cursor = reader.CurrentToken();
		// Defaults to 1; if the matching token appears more than once, the last value wins.
		int startAt = 1;
		while (cursor.ᜧ())
		{
			string text = cursor.ᜭ();
			if (text != null && text == BookmarkStart.b("", key))
			{
				if (listStyle != null)
				{
					listStyle.ᜂ().Levels[reader.LastParagraphIndex()].StartAt = cursor.ᜩ();
				}
				startAt = cursor.ᜩ();
			}
		}
		// Only a style that was given an override name earlier gets an override level, which
		// points at the named style's level and carries startAt.
		if (listStyle.ᜁ() != null)
		{
			string overrideName = listStyle.ᜁ();
			sprឹ listOverride = reader.TargetDocument().ListOverrides.ᜀ(overrideName);
			OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(reader.TargetDocument());
			listOverride.ᜅ().ᜀ(reader.LastParagraphIndex(), overrideLevelFormat);
			overrideLevelFormat.OverrideStartAtValue = true;
			overrideLevelFormat.OverrideListLevel = reader.TargetDocument().ListStyles.FindByName(listStyle.bqd()).Levels[reader.LastParagraphIndex()];
			listOverride.ᜅ().ᜀ(reader.LastParagraphIndex()).StartAt = startAt;
		}
		ReadListGroup(reader, owner, BookmarkStart.b("", key), listStyle);
	}

	private static void ReadListGroup(RtfDocumentReader reader, DocumentObject owner, string endName, INamedStyleList listStyle)
	{
		int key = 11;
		NodeCursor cursor = reader.CurrentToken();
		// Only the first formatting child gets isFirst set to true; owner is passed by ref, so
		// later children see any replacement.
		bool isFirst = true;
		while (cursor.ᜃ(endName))
		{
			string name = cursor.ᜭ();
			if (name != null && (name == BookmarkStart.b("", key) || name == BookmarkStart.b("", key)))
			{
				ParagraphWriter.ApplyListFormatting(reader, cursor.ᜭ(), ref owner, listStyle, isFirst);
				isFirst = false;
			}
			else if (name != null && name == BookmarkStart.b("", key))
			{
				ImportListStyle(reader, owner, listStyle);
			}
			else
			{
				cursor.ᜂ();
			}
		}
	}
}
