/*
 * Turns the document's list table and list-override settings into numbering objects and exposes
 * them as named items for output. Build appends one AbstractNumbering per list-table entry and one
 * TableCellProperties per override to two lists that are never cleared. CollectItems then returns
 * the abstract numberings first and the instances after them. IsEmpty reports whether both lists
 * are still empty.
 */
using System.Collections;
using LanvoDex.Actions;

class NumberingBuilder : PropertyBase
{
	private ArrayList abstractNumberings = new ArrayList();

	private ArrayList numberingInstances = new ArrayList();

	public ChildNode[] GetAttributes()
	{
		return new ChildNode[0];
	}

	public bool IsEmpty()
	{
		// Returns true only when both lists are empty.
		if (numberingInstances.Count <= 0)
		{
			return abstractNumberings.Count == 0;
		}
		return false;
	}

	public NamedActionItem[] CollectItems()
	{
		ArrayList arrayList = new ArrayList();
		foreach (AbstractNumbering item in abstractNumberings)
		{
			arrayList.Add(new NamedActionItem(PdfNamedAction.b("긊乌녎姐", 4), item));
		}
		foreach (TableCellProperties item2 in numberingInstances)
		{
			arrayList.Add(new NamedActionItem(PdfNamedAction.b("긊乌녎姐", 4), item2));
		}
		return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
	}

	public void Build(DocumentContext2 document)
	{
		ItemContainer listTable = document.GetListTable();
		if (listTable == null)
		{
			// Without a list table nothing is built, and the overrides are skipped as well.
			return;
		}
		for (int i = 0; i < listTable.GetItems().Count; i++)
		{
			CacheState entry = (CacheState)listTable.GetItems()[i];
			AbstractNumbering numbering = new AbstractNumbering();
			// The id is the zero-based position in the list table, which is the index that
			// overrides later refer to.
			numbering.SetId(new IntegerItem(i));
			numbering.SetNsid(new LevelInfo((uint)entry.GetRevision()));
			// Locked takes precedence over enabled, and an entry that is neither becomes
			// Multilevel.
			if (entry.GetIsLocked())
			{
				numbering.SetMultiLevelType(AbstractNumbering.MultiLevelType.HybridMultilevel);
			}
			else if (entry.GetIsEnabled())
			{
				numbering.SetMultiLevelType(AbstractNumbering.MultiLevelType.SingleLevel);
			}
			else
			{
				numbering.SetMultiLevelType(AbstractNumbering.MultiLevelType.Multilevel);
			}
			numbering.SetTemplate(new LevelInfo(entry.GetChecksum()));
			for (int j = 0; j < entry.GetEntries().Length; j++)
			{
				StreamSection section = entry.GetEntries()[j];
				FieldWriter2 levelWriter = new FieldWriter2();
				// Each level receives its index j and the value at the same index, so GetValues
				// must be at least as long as GetEntries.
				levelWriter.Initialize(document, section, j, entry.GetValues()[j]);
				numbering.GetLevels().Add(levelWriter);
			}
			abstractNumberings.Add(numbering);
		}
		for (int k = 0; k < document.GetListSettings().GetOverrides().Count; k++)
		{
			ListLevel listLevel = (ListLevel)document.GetListSettings().GetOverrides()[k];
			TableCellProperties instance = new TableCellProperties();
			// Instance numbers start at 1: the override at k = 0 gets 1, and k = 1 gets 2.
			instance.MinWidth = new IntegerItem(k + 1);
			// Stores the list-table index found for the override's list id, which matches the
			// abstract numbering id assigned above.
			instance.PreferredWidth = new IntegerItem(DocumentTreeBuilder.FindIndex(listTable.GetItems(), listLevel.GetListId()));
			for (int l = 0; l < listLevel.GetOverrides().Length; l++)
			{
				ChildNode2 node = new ChildNode2();
				ExtendedRecord2 record = listLevel.GetOverrides()[l];
				node.SetLevel(new IntegerItem((int)record.Kind));
				node.SetStart(new IntegerItem(record.Code));
				FieldWriter2 overrideWriter = new FieldWriter2();
				// Override levels pass the fixed value 4095 where list-table levels pass a
				// per-level value.
				overrideWriter.Initialize(document, record.Extra, l, 4095);
				node.GetLevels().Add(overrideWriter);
				instance.Children.Add(node);
			}
			numberingInstances.Add(instance);
		}
	}
}
