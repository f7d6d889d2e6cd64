/*
 * Builds one property entry per name-table item of the document's resource registry, optionally
 * paired with an image object, and stores three default names in an operand builder. Apply must
 * run before FormatAttribute or GetChildNodes, which read what it builds, and each call replaces
 * it.
 */
using System.Collections;
using LanvoDex.Actions;

internal class PropertyGroup : ElementBase
{
	private OperandBuilder operandBuilder;

	private PropertyEntry[] entries;

	internal void Apply(WordDocument document)
	{
		// A null context skips the image lookup for every entry.
		Apply(document, null);
	}

	internal void Apply(WordDocument document, ApplyContext context)
	{
		ResourceRegistry registry = document.GetResources().resourceRegistry;
		entries = new PropertyEntry[registry.nameTable.GetList().Count];
		for (int i = 0; i < registry.nameTable.GetList().Count; i++)
		{
			entries[i] = new PropertyEntry();
			ImageObject image = null;
			if (context != null)
			{
				// The scan never stops early, so when several objects share index i the last one
				// found is used.
				foreach (ImageObject value in registry.Objects().GetValues())
				{
					if (value.GetIndex() == i)
					{
						image = value;
					}
				}
			}
			entries[i].Initialize(registry.nameTable.GetList()[i] as KeyedEntry, context, image);
		}
		operandBuilder = new OperandBuilder();
		StyleDefaults defaults = document.GetStyles().GetDefaults().GetInfo();
		// Each default index must lie within the name table; an item that is not a KeyedEntry
		// leaves that builder slot unset.
		KeyedEntry firstEntry = registry.nameTable.GetList()[defaults.GetIndices().GetFirst()] as KeyedEntry;
		if (firstEntry != null)
		{
			operandBuilder.SetFirst(firstEntry.GetName());
		}
		KeyedEntry secondEntry = registry.nameTable.GetList()[defaults.GetIndices().GetSecond()] as KeyedEntry;
		if (secondEntry != null)
		{
			operandBuilder.SetSecond(secondEntry.GetName());
		}
		KeyedEntry thirdEntry = registry.nameTable.GetList()[defaults.GetIndices().GetThird()] as KeyedEntry;
		if (thirdEntry != null)
		{
			operandBuilder.SetThird(thirdEntry.GetName());
		}
	}

	internal string FormatAttribute(string name)
	{
		string text = "";
		PropertyEntry[] array = entries;
		foreach (PropertyEntry entry in array)
		{
			// Only the first matching entry counts; no match yields an empty string and a null
			// value yields the bare name.
			if (entry.GetName() == name)
			{
				if (entry.GetValue() != null)
				{
					text = string.Format(PdfNamedAction.b("", 18), name, entry.GetValue());
				}
				else
				{
					text = name;
				}
				break;
			}
		}
		return text;
	}

	public Operand[] GetOperands()
	{
		return new Operand[0];
	}

	Operand[] ElementBase.GetOperands()
	{
		return GetOperands();
	}

	public ChildElement[] GetChildNodes()
	{
		ArrayList arrayList = new ArrayList();
		// The operand builder comes first, then the entries in name-table order.
		arrayList.Add(new ChildElement(PdfNamedAction.b("", 5), operandBuilder));
		PropertyEntry[] array = entries;
		foreach (PropertyEntry value in array)
		{
			arrayList.Add(new ChildElement(PdfNamedAction.b("", 5), value));
		}
		return (ChildElement[])arrayList.ToArray(typeof(ChildElement));
	}

	ChildElement[] ElementBase.GetChildren()
	{
		return GetChildNodes();
	}
}
