/*
 * Reads display and view settings from one document part into a DocumentModel by walking nested
 * elements with a single BookmarkCursor. LoadPage sets that cursor on the model, and each nested
 * reader fetches it again with GetCursor, so SetCursor must run before any of them. Control
 * descends from "S" elements to containers, then to settings or matching groups and their items,
 * and ends in ReadSetting. ReadSetting maps a keyword to one of seven setters. Elements with
 * unexpected names are skipped at every level.
 */
using System.Collections.Generic;

using WelriTec;

internal class DocumentPageLoader
{
	private DocumentPageLoader()
	{
	}

	internal static void LoadPage(DocumentModel model)
	{
		// The primary option is turned on before the part lookup, so it stays on even when the
		// part is missing; a setting read later can turn it off again through case 2.
		model.GetDocument().Settings.GetDisplaySettings().SetPrimaryOption(true);

		DocumentPart part = model.GetParts().FindPart(Strings.FILLIN);
		// Without the part, no cursor is installed and nothing else is read.
		if (part == null)
		{
			return;
		}

		BookmarkCursor reader = new BookmarkCursor(part.GetStream());
		model.SetCursor(reader);

		while (reader.MoveToNextChild(Strings.FILLIN))
		{
			if (reader.GetLocalName() == "S")
			{
				ReadRoot(model);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static void ReadRoot(DocumentModel model)
	{
		BookmarkCursor reader = model.GetCursor();

		while (reader.MoveToNextChild(Strings.RootChildName))
		{
			if (reader.GetLocalName() == Strings.ContainerName)
			{
				ReadContainer(model);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static void ReadContainer(DocumentModel model)
	{
		BookmarkCursor reader = model.GetCursor();

		while (reader.MoveToNextChild(Strings.ContainerChildName))
		{
			string name = reader.GetLocalName();
			if (name == Strings.SettingName)
			{
				ReadSetting(model);
			}
			else if (name == Strings.GroupName)
			{
				ReadGroupIfMatching(model);
			}
			else
			{
				model.GetCursor().Skip();
			}
		}
	}

	private static void ReadGroup(DocumentModel model)
	{
		BookmarkCursor reader = model.GetCursor();

		while (reader.MoveToNextChild(Strings.GroupItemChildName))
		{
			if (reader.GetLocalName() == Strings.GroupSettingName)
			{
				ReadSetting(model);
			}
			else
			{
				model.GetCursor().Skip();
			}
		}
	}

	private static void ReadGroupIfMatching(DocumentModel model)
	{
		BookmarkCursor reader = model.GetCursor();

		// The attribute is read with an empty namespace; if its value differs from the expected
		// one, none of this group's children are read.
		if (reader.GetAttribute(Strings.GroupAttributeName, "") != Strings.GroupAttributeValue)
		{
			return;
		}

		while (reader.MoveToNextChild(Strings.GroupChildName))
		{
			if (reader.GetLocalName() == Strings.GroupItemName)
			{
				ReadGroup(model);
			}
			else
			{
				model.GetCursor().Skip();
			}
		}
	}

	private static void ReadSetting(DocumentModel model)
	{
		DisplaySettings settings = model.GetDocument().Settings.GetDisplaySettings();
		BookmarkCursor reader = model.GetCursor();

		// Moves node by node with Read until it reaches an item whose key is in the table; each
		// switch case returns, so one call applies at most one value.
		while (reader.Read())
		{
			if (reader.GetLocalName() != Strings.SettingItemName)
			{
				continue;
			}

			string key = reader.GetValueKey();
			if (key == null)
			{
				continue;
			}

			// The key table is built only on the first call and then kept in the static
			// KeywordTable.ZoomValues for all later calls. Each key's number picks a case below,
			// for example SettingKey4 gives 4, which sets ZoomType.
			if (KeywordTable.ZoomValues == null)
			{
				Dictionary<string, int> values = new Dictionary<string, int>(7);
				values.Add(Strings.SettingKey0, 0);
				values.Add(Strings.SettingKey1, 1);
				values.Add(Strings.SettingKey2, 2);
				values.Add(Strings.SettingKey3, 3);
				values.Add(Strings.SettingKey4, 4);
				values.Add(Strings.SettingKey5, 5);
				values.Add(Strings.SettingKey6, 6);
				KeywordTable.ZoomValues = values;
			}

			int index;
			// A key that is not in the table is ignored, and the scan goes on to the next node.
			if (!KeywordTable.ZoomValues.TryGetValue(key, out index))
			{
				continue;
			}

			switch (index)
			{
				case 0:
					model.SetViewOption(reader.ReadBoolean());
					return;

				case 1:
					model.GetDocument().Settings.SetOption(reader.ReadBoolean());
					return;

				case 2:
					settings.SetPrimaryOption(reader.ReadBoolean());
					return;

				case 3:
					// The stored value is inverted, so a read value of true sets the secondary
					// option to false.
					settings.SetSecondaryOption(!reader.ReadBoolean());
					return;

				case 4:
					// The integer read is cast straight to ZoomType.
					model.GetDocument().ViewSetup.ZoomType = (ZoomType)reader.ReadInt32();
					return;

				case 5:
					model.GetDocument().ViewSetup.ZoomPercent = reader.ReadInt32();
					return;

				case 6:
					settings.SetTertiaryOption(reader.ReadBoolean());
					return;
			}
		}
	}
}
