/*
 * Builds numbering data from a DocumentModel: Populate turns each list table entry into a
 * LevelDefinition and each list override table entry into a ListOverride, and GetItems wraps both
 * as NumberingItem objects, definitions first. Populate appends to the stored lists, so calling it
 * twice duplicates entries.
 */
using System.Collections;
using LanvoDex.Actions;

internal class NumberingDefinition : INumberingSource
{
	private ArrayList levelDefinitions = new ArrayList();

	private ArrayList listOverrides = new ArrayList();

	public NumberingElement[] EmptyChildren()
	{
		return new NumberingElement[0];
	}

	NumberingElement[] INumberingSource.GetElements()
	{
		return EmptyChildren();
	}

	/// <summary>
	/// True only when neither definitions nor overrides have been added.
	/// </summary>
	public bool IsEmpty()
	{
		if (listOverrides.Count == 0)
		{
			return levelDefinitions.Count == 0;
		}
		return false;
	}

	public NumberingItem[] GetItems()
	{
		ArrayList arrayList = new ArrayList();
		// Every item, definition or override, gets its name from the same call with this same code
		// and an empty string.
		int code = 11;
		foreach (LevelDefinition definition in levelDefinitions)
		{
			arrayList.Add(new NumberingItem(PdfNamedAction.b("", code), definition));
		}
		foreach (ListOverride listOverride in listOverrides)
		{
			arrayList.Add(new NumberingItem(PdfNamedAction.b("", code), listOverride));
		}
		return (NumberingItem[])arrayList.ToArray(typeof(NumberingItem));
	}

	NumberingItem[] INumberingSource.GetEntries()
	{
		return GetItems();
	}

	public void Populate(DocumentModel document)
	{
		ListTable listTable = document.GetListTable();
		// Without a list table nothing is loaded, overrides included, since each override's
		// definition index is looked up in that table.
		if (listTable == null)
		{
			return;
		}
		for (int i = 0; i < listTable.Items().Count; i++)
		{
			ListItem item = (ListItem)listTable.Items()[i];
			LevelDefinition definition = new LevelDefinition();
			// Definition ids are zero-based positions in the list table, while override ids below
			// start at one.
			definition.SetId(new NumericValue(i));
			definition.SetListId(new IntegerValue((uint)item.ListId()));
			if (item.IsMultilevel())
			{
				definition.SetMultiLevelType(LevelDefinition.MultiLevelType.Multilevel);
			}
			else if (item.IsHybrid())
			{
				definition.SetMultiLevelType(LevelDefinition.MultiLevelType.HybridMultilevel);
			}
			else
			{
				definition.SetMultiLevelType(LevelDefinition.MultiLevelType.SingleLevel);
			}
			definition.SetTemplateId(new IntegerValue(item.TemplateId()));
			for (int j = 0; j < item.Levels().Length; j++)
			{
				ListLevel level = item.Levels()[j];
				LevelFormat format = new LevelFormat();
				// Each level is loaded with the flag at the same index, so LevelFlags needs at
				// least as many entries as Levels.
				format.Load(document, level, j, item.LevelFlags()[j]);
				definition.Levels().Add(format);
			}
			levelDefinitions.Add(definition);
		}
		for (int k = 0; k < document.GetListOverrideTable().Items().Count; k++)
		{
			LevelInfo info = (LevelInfo)document.GetListOverrideTable().Items()[k];
			ListOverride listOverride = new ListOverride();
			listOverride.SetId(new NumericValue(k + 1));
			// Links the override to its definition through the list table position of the item
			// whose list id matches.
			listOverride.SetDefinitionIndex(new NumericValue(ListIndex.Find(listTable.Items(), info.ListId())));
			for (int l = 0; l < info.Overrides().Length; l++)
			{
				OverrideEntry entry = new OverrideEntry();
				LevelOverrideInfo overrideInfo = info.Overrides()[l];
				entry.SetStartAt(new NumericValue((int)overrideInfo.StartAt()));
				entry.SetLevel(new NumericValue(overrideInfo.Level()));
				LevelFormat format = new LevelFormat();
				format.Load(document, overrideInfo.Format(), l, (short)4095);
				entry.Formats().Add(format);
				listOverride.Overrides().Add(entry);
			}
			listOverrides.Add(listOverride);
		}
	}
}
