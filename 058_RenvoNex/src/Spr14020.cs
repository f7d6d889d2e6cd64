/*
 * Holds parsed items that carry a line and column. LookupTable keeps a name, a collection of named
 * parts, metadata, cache options and an enabled flag. IfBlock is a LookupTable named "if" that
 * adds a condition and a child, while LabeledElement pairs an element with a label string.
 */
using System;

internal class TypeWrapper
{
	private readonly Type type;

	public TypeWrapper(Type type)
	{
		this.type = type;
	}

	public Type WrappedType()
	{
		return type;
	}
}

internal class LookupTable : BaseItem
{
	private readonly string name;
	private readonly PartCollection parts = new PartCollection();
	private readonly ItemMetadata metadata = new ItemMetadata();
	private CacheOptions options;
	private bool enabled;

	public LookupTable(int line, int column, string name)
		: base(line, column)
	{
		this.name = name;
	}

	public PartCollection Items()
	{
		return parts;
	}

	/// <summary>
	/// Scans parts in enumeration order and returns the context of the first part whose name
	/// matches case-insensitively, so with duplicate names the earlier part wins; returns null on
	/// no match or an empty collection.
	/// </summary>
	public Element FindByName(string name)
	{
		PartCollection.PartEnumerator enumerator = parts.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				NamedContext item = enumerator.CurrentPart();
				if (string.Compare(item.GetName(), name, true) == 0)
				{
					return item.GetContext();
				}
			}
		}
		finally
		{
			// Disposes the enumerator only when it implements IDisposable, matching foreach.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return null;
	}

	public ItemMetadata Metadata()
	{
		return metadata;
	}

	public string Name()
	{
		return name;
	}

	public CacheOptions Options()
	{
		return options;
	}

	public void SetOptions(CacheOptions value)
	{
		options = value;
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}
}

internal class IfBlock : LookupTable
{
	private LookupTable child;
	private readonly Element condition;

	/// <summary>
	/// The name is always "if"; the child stays null until SetChild is called.
	/// </summary>
	public IfBlock(int line, int column, Element condition)
		: base(line, column, "if")
	{
		this.condition = condition;
	}

	public LookupTable Child()
	{
		return child;
	}

	public void SetChild(LookupTable value)
	{
		child = value;
	}

	public Element Condition()
	{
		return condition;
	}
}

internal class LabeledElement : Element
{
	private readonly Element inner;
	private readonly string label;

	public LabeledElement(int line, int column, Element inner, string label)
		: base(line, column)
	{
		this.inner = inner;
		this.label = label;
	}

	public Element Inner()
	{
		return inner;
	}

	public string Label()
	{
		return label;
	}
}
