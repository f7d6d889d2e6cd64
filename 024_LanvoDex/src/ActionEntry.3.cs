/*
 * Stores a named entry with a key, a prefix, an optional parent group and a string value, each
 * read and set through paired methods of the same name. Each constructor first sets a default name
 * and a prefix built from a numeric argument, then stores its arguments; the chained ones replace
 * that default prefix afterwards. CountEntries walks a group and counts the non-empty values it
 * finds there, descending into parent groups.
 */
using System;
using LanvoDex.Actions;

internal class ActionEntry
{
	private string name;

	private string key;

	private string prefix;

	private PropertyBase2 parent;

	private string value;

	public string Name()
	{
		return name;
	}

	public void Name(string newName)
	{
		name = newName;
	}

	public string Value()
	{
		return value;
	}

	public void Value(string newValue)
	{
		value = newValue;
	}

	/// <summary>
	/// Title reads and writes the same field as Name, so setting either changes both unless a
	/// subclass overrides these.
	/// </summary>
	public virtual string Title()
	{
		return name;
	}

	public virtual void Title(string newTitle)
	{
		name = newTitle;
	}

	public string Key()
	{
		return key;
	}

	public void Key(string newKey)
	{
		key = newKey;
	}

	public virtual string Prefix()
	{
		return prefix;
	}

	public virtual void Prefix(string newPrefix)
	{
		prefix = newPrefix;
	}

	public PropertyBase2 Parent()
	{
		return parent;
	}

	public void Parent(PropertyBase2 newParent)
	{
		parent = newParent;
	}

	internal ActionEntry(string entryKey, PropertyBase2 entryParent)
	{
		name = AppConfig.afyp().afyn();
		prefix = PdfNamedAction.b("", 12);
		key = entryKey;
		parent = entryParent;
	}

	internal ActionEntry(string entryPrefix, string entryKey, PropertyBase2 entryParent)
		: this(entryKey, entryParent)
	{
		// This runs after the chained constructor, so the given prefix replaces the default one.
		prefix = entryPrefix;
	}

	internal ActionEntry(string entryPrefix, string entryKey, PropertyBase2 entryParent, string entryName)
		: this(entryKey, entryParent)
	{
		prefix = entryPrefix;
		name = entryName;
	}

	internal ActionEntry(string entryKey, string entryValue)
	{
		name = AppConfig.afyp().afyn();
		prefix = PdfNamedAction.b("", 12);
		key = entryKey;
		value = entryValue;
	}

	internal ActionEntry(string entryKey, bool hasEmptyValue)
	{
		name = AppConfig.afyp().afyn();
		prefix = PdfNamedAction.b("", 18);
		key = entryKey;
		// When the flag is false, value stays null, which CountEntries treats the same as an empty
		// string.
		if (hasEmptyValue)
		{
			value = "";
		}
	}

	internal ActionEntry(string entryKey, Enum entryValue)
	{
		name = AppConfig.afyp().afyn();
		prefix = PdfNamedAction.b("", 11);
		key = entryKey;
		value = ActionInfo.GetDescription(entryValue);
	}

	/// <summary>
	/// For example, a group holding one info valued "x" and one valueless entry whose parent holds
	/// two valued infos gives 1 + 2 = 3.
	/// </summary>
	internal static int CountEntries(PropertyBase2 group)
	{
		int num = 0;
		ActionInfo[] array = group.__n5feceb66ffc86f38d952786c();
		foreach (ActionInfo info in array)
		{
			if (info.Value() != null && info.Value().Length > 0)
			{
				num++;
			}
		}
		ActionEntry[] array2 = group.__n6b86b273ff34fce19d6b804e();
		foreach (ActionEntry entry in array2)
		{
			if (entry.value != null && entry.value.Length > 0)
			{
				num++;
			}
			else if (entry.parent != null)
			{
				num += CountEntries(entry.parent);
			}
		}
		return num;
	}
}
