/*
 * Reads view settings from one package part into the document's settings and view options. Read
 * turns the display flag on before looking for the part, so that value remains when the part is
 * absent. Read then installs a reader on the converter, and every nested method fetches that same
 * reader through GetReader. Elements are walked in nesting order: root, settings groups, then
 * single settings or conditional groups whose item lists lead back to ReadSetting. Any child
 * element with an unmatched name is skipped.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;

internal class ViewSettingsReader
{
	/// <summary>
	/// Maps attribute qualified names to the cases of the switch in ReadSetting. It is built once,
	/// on the first attribute whose name matches, and is reused by all later calls.
	/// </summary>
	private static Dictionary<string, int> settingIndices;

	private ViewSettingsReader()
	{
	}

	internal static void Read(Convertor converter)
	{
		const int key = 5;
		converter.GetDocument().Settings.GetViewOptions().SetDisplayFlag(true);
		DocumentPart part = converter.GetPackage().FindPart(ColumnCollection.DecodeString("", key));
		// Without the part, no reader is installed and no other setting changes.
		if (part == null)
		{
			return;
		}
		AttributeReader reader = new AttributeReader(part.GetStream());
		// Installed before descending, because every helper reads through converter.GetReader().
		converter.SetReader(reader);
		while (reader.MoveToNextChild(ColumnCollection.DecodeString("", key)))
		{
			string name;
			if ((name = reader.Name()) != null && name == ColumnCollection.DecodeString("", key))
			{
				ReadRoot(converter);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static void ReadRoot(Convertor converter)
	{
		const int key = 1;
		AttributeReader reader = converter.GetReader();
		while (reader.MoveToNextChild(ColumnCollection.DecodeString("", key)))
		{
			string name;
			if ((name = reader.Name()) != null && name == ColumnCollection.DecodeString("", key))
			{
				ReadSettingsGroup(converter);
			}
			else
			{
				reader.Skip();
			}
		}
	}

	private static void ReadSettingsGroup(Convertor converter)
	{
		const int key = 2;
		AttributeReader reader = converter.GetReader();
		while (reader.MoveToNextChild(ColumnCollection.DecodeString("", key)))
		{
			string name;
			// A child without a name is skipped rather than compared.
			if ((name = reader.Name()) == null)
			{
				converter.GetReader().Skip();
			}
			else if (name == ColumnCollection.DecodeString("", key))
			{
				ReadSetting(converter);
			}
			else if (name == ColumnCollection.DecodeString("", key))
			{
				ReadConditionalGroup(converter);
			}
			else
			{
				converter.GetReader().Skip();
			}
		}
	}

	private static void ReadItems(Convertor converter)
	{
		const int key = 9;
		AttributeReader reader = converter.GetReader();
		while (reader.MoveToNextChild(ColumnCollection.DecodeString("", key)))
		{
			string name;
			if ((name = reader.Name()) != null && name == ColumnCollection.DecodeString("", key))
			{
				ReadSetting(converter);
			}
			else
			{
				converter.GetReader().Skip();
			}
		}
	}

	private static void ReadConditionalGroup(Convertor converter)
	{
		const int key = 4;
		AttributeReader reader = converter.GetReader();
		// The group's children are read only when this attribute has the expected value.
		if (reader.GetAttribute(ColumnCollection.DecodeString("", key), "") != ColumnCollection.DecodeString("", key))
		{
			return;
		}
		while (reader.MoveToNextChild(ColumnCollection.DecodeString("", key)))
		{
			string name;
			if ((name = reader.Name()) != null && name == ColumnCollection.DecodeString("", key))
			{
				ReadItems(converter);
			}
			else
			{
				converter.GetReader().Skip();
			}
		}
	}

	private static void ReadSetting(Convertor converter)
	{
		const int key = 2;
		ViewOptions options = converter.GetDocument().Settings.GetViewOptions();
		AttributeReader reader = converter.GetReader();
		while (reader.ReadNext())
		{
			string name;
			string qualifiedName;
			int index;
			// Only attributes whose local name matches are looked up; all others are passed over.
			if ((name = reader.Name()) == null || name != ColumnCollection.DecodeString("", key))
			{
				continue;
			}
			if ((qualifiedName = reader.QualifiedName()) == null)
			{
				continue;
			}
			if (settingIndices == null)
			{
				// Seven entries, one for each switch case from 0 through 6.
				Dictionary<string, int> indices = new Dictionary<string, int>(7);
				indices.Add(ColumnCollection.DecodeString("", key), 0);
				indices.Add(ColumnCollection.DecodeString("", key), 1);
				indices.Add(ColumnCollection.DecodeString("", key), 2);
				indices.Add(ColumnCollection.DecodeString("", key), 3);
				indices.Add(ColumnCollection.DecodeString("", key), 4);
				indices.Add(ColumnCollection.DecodeString("", key), 5);
				indices.Add(ColumnCollection.DecodeString("", key), 6);
				settingIndices = indices;
			}
			// A qualified name missing from the map is ignored, and scanning continues with the
			// next attribute.
			if (!settingIndices.TryGetValue(qualifiedName, out index))
			{
				continue;
			}
			// Each case reads its value and returns, so a call applies at most one setting.
			switch (index)
			{
				case 0:
					converter.SetRenderFlag(reader.ReadBool());
					return;
				case 1:
					converter.GetDocument().Settings.SetViewFlag(reader.ReadBool());
					return;
				case 2:
					options.SetDisplayFlag(reader.ReadBool());
					return;
				case 3:
					// The value is stored inverted: reading true clears the hidden flag, and
					// reading false sets it.
					options.SetHiddenFlag(!reader.ReadBool());
					return;
				case 4:
					// The raw number is cast straight to ZoomType.
					converter.GetDocument().ViewSetup.ZoomType = (ZoomType)reader.ReadNumber();
					return;
				case 5:
					converter.GetDocument().ViewSetup.ZoomPercent = reader.ReadNumber();
					return;
				case 6:
					options.SetExtraFlag(reader.ReadBool());
					return;
			}
		}
	}
}
