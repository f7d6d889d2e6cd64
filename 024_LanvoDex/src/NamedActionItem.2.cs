/*
 * Stores a named item with a key, label, action string and owning PropertyBase, and counts
 * labelled entries across a PropertyBase tree. Every constructor seeds the key from the config's
 * default title. The constructors that take an action chain to the two-argument one and then
 * overwrite its action, and the four-argument one also overwrites its key.
 */
using System;
using LanvoDex.Actions;

internal class NamedActionItem
{
	private string key;

	private string name;

	private string action;

	private PropertyBase owner;

	private string label;

	public string Key
	{
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	/// <summary>
	/// Tag reads and writes the same key field as Key, so setting either one changes both.
	/// </summary>
	public virtual string Tag
	{
		get
		{
			return key;
		}
		set
		{
			key = value;
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		set
		{
			name = value;
		}
	}

	public virtual string Action
	{
		get
		{
			return action;
		}
		set
		{
			action = value;
		}
	}

	public PropertyBase Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}

	internal NamedActionItem(string name, PropertyBase owner)
	{
		key = AppConfig.GetInstance().GetDefaultTitle();
		action = PdfNamedAction.b("", 5);
		this.name = name;
		this.owner = owner;
	}

	internal NamedActionItem(string action, string name, PropertyBase owner)
		: this(name, owner)
	{
		this.action = action;
	}

	internal NamedActionItem(string action, string name, PropertyBase owner, string key)
		: this(name, owner)
	{
		this.action = action;
		this.key = key;
	}

	internal NamedActionItem(string name, string label)
	{
		key = AppConfig.GetInstance().GetDefaultTitle();
		action = PdfNamedAction.b("", 2);
		this.name = name;
		this.label = label;
	}

	internal NamedActionItem(string name, bool withEmptyLabel)
	{
		key = AppConfig.GetInstance().GetDefaultTitle();
		action = PdfNamedAction.b("", 15);
		this.name = name;
		// Without the flag, label stays null, which CountNodes treats the same as an empty label.
		if (withEmptyLabel)
		{
			label = "";
		}
	}

	internal NamedActionItem(string name, Enum value)
	{
		key = AppConfig.GetInstance().GetDefaultTitle();
		action = PdfNamedAction.b("", 6);
		this.name = name;
		label = ActionInfo.GetDescription(value);
	}

	/// <summary>
	/// Counts children with a non-empty Value, plus items with a non-empty label; an unlabelled
	/// item with an owner adds that owner's count instead. Example: two valued children and one
	/// unlabelled item whose owner has three labelled items gives 5.
	/// </summary>
	internal static int CountNodes(PropertyBase parent)
	{
		int num = 0;
		ActionInfo[] children = parent.__n5feceb66ffc86f38d952786c();
		foreach (ActionInfo child in children)
		{
			if (child.Value != null && child.Value.Length > 0)
			{
				num++;
			}
		}
		NamedActionItem[] items = parent.__n6b86b273ff34fce19d6b804e();
		foreach (NamedActionItem item in items)
		{
			if (item.label != null && item.label.Length > 0)
			{
				num++;
			}
			else if (item.owner != null)
			{
				num += CountNodes(item.owner);
			}
		}
		return num;
	}
}
