/*
 * Keeps the current list id and nesting level on a ListPropertyWriter while lists are written, and
 * creates lists through ListTableWriter. BeginList and BeginListStyle make a new list and remember
 * its id. WriteLevel and WriteLevelOptions remember the level, and EndList puts both remembered
 * values back. Two dictionaries map LFO style names and custom style names to list override ids,
 * so a style seen again reuses its id instead of creating another override.
 */
using System.Collections.Generic;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class ListStateWriter
{
	private ListTableWriter listTable;

	private ListPropertyWriter propertyWriter;

	private short savedListId;

	private byte savedLevel;

	private Dictionary<string, short> lfoStyleIds = new Dictionary<string, short>();

	private Dictionary<string, short> customStyleIds = new Dictionary<string, short>();

	internal ListStateWriter(ListTableWriter table, ListPropertyWriter writer)
	{
		listTable = table;
		propertyWriter = writer;
	}

	public byte GetByte()
	{
		return propertyWriter.GetLevel();
	}

	public void WriteLevel(byte level)
	{
		propertyWriter.SetLevel(level);
		savedLevel = propertyWriter.GetLevel();
	}

	internal Dictionary<string, short> GetCustomStyles()
	{
		return customStyleIds;
	}

	public void BeginList()
	{
		propertyWriter.SetListId(listTable.CreateList());
		savedListId = propertyWriter.GetListId();
		// The new list starts at level 0, but savedLevel is not changed, so EndList restores the
		// level that was saved earlier.
		propertyWriter.SetLevel(0);
	}

	public void EndList()
	{
		propertyWriter.SetListId(savedListId);
		propertyWriter.SetLevel(savedLevel);
	}

	public void BeginListStyle()
	{
		propertyWriter.SetListId(listTable.CreateListStyle());
		savedListId = propertyWriter.GetListId();
		propertyWriter.SetLevel(0);
	}

	public void IncrementLevel()
	{
		// The byte cast wraps, so level 255 plus one becomes 0.
		WriteLevel((byte)(GetByte() + 1));
	}

	public void DecrementLevel()
	{
		// Level 0 minus one wraps to 255.
		WriteLevel((byte)(GetByte() - 1));
	}

	public void Reset()
	{
		propertyWriter.SetListId(0);
		propertyWriter.SetLevel(0);
	}

	internal void WriteListStyle(Element2 element, ListFormat listFormat, StyleCollection3 styles)
	{
		string lFOStyleName = listFormat.LFOStyleName;
		// An LFO style name takes precedence. Without one, only a custom style already cached
		// changes the list id; otherwise the current id stays as it is.
		if (lFOStyleName != null)
		{
			if (lfoStyleIds.ContainsKey(lFOStyleName))
			{
				propertyWriter.SetListId(lfoStyleIds[lFOStyleName]);
			}
			else
			{
				propertyWriter.SetListId(listTable.CreateListOverride(element, listFormat, styles));
				lfoStyleIds.Add(lFOStyleName, propertyWriter.GetListId());
			}
		}
		else
		{
			if (customStyleIds.ContainsKey(listFormat.CustomStyleName))
			{
				propertyWriter.SetListId(customStyleIds[listFormat.CustomStyleName]);
			}
		}
		// The level is set in every branch.
		propertyWriter.SetLevel((byte)listFormat.ListLevelNumber);
	}

	internal int GetListStyleId(Element2 element, ListFormat listFormat, StyleCollection3 styles, bool apply)
	{
		// A new override is created on every call; apply only decides whether it becomes current.
		short num = listTable.CreateStyleListOverride(element, listFormat, styles);
		if (apply)
		{
			propertyWriter.SetListId(num);
			propertyWriter.SetLevel((byte)listFormat.ListLevelNumber);
		}
		if (listFormat.LFOStyleName != null)
		{
			// The first id stored for an LFO name is kept, while the custom-name entry below is
			// overwritten with the latest id.
			if (!lfoStyleIds.ContainsKey(listFormat.LFOStyleName))
			{
				lfoStyleIds.Add(listFormat.LFOStyleName, num);
			}
		}
		if (customStyleIds.ContainsKey(listFormat.CustomStyleName))
		{
			customStyleIds[listFormat.CustomStyleName] = num;
		}
		else
		{
			customStyleIds.Add(listFormat.CustomStyleName, num);
		}
		return num;
	}

	internal int AddCustomStyle(Element2 element, ListFormat listFormat, StyleCollection3 styles)
	{
		short num = listTable.CreateStyleListOverride(element, listFormat, styles);
		// Dictionary.Add throws if this custom style name is already registered.
		customStyleIds.Add(listFormat.CustomStyleName, num);
		return num;
	}

	internal void WriteLevelOptions(byte level, bool apply)
	{
		if (apply)
		{
			propertyWriter.SetLevel(level);
			savedLevel = propertyWriter.GetLevel();
		}
		else
		{
			// Without apply, the writer's current level is only recorded and left unchanged.
			savedLevel = propertyWriter.GetLevel();
		}
	}

	internal ListPropertyWriter GetWriter()
	{
		return propertyWriter;
	}
}
