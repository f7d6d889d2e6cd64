/*
 * Converts a WordDocument's list collection into ListFormat children and its list override table
 * into ListInstance children. BuildItems then exposes them as named child elements, and this part
 * has no attributes. Populate must run before BuildItems or IsEmpty reflect the document. The
 * collections are never cleared, so calling Populate twice appends duplicates.
 */
using System.Collections;
using LanvoDex.Actions;
using System.Runtime.CompilerServices;

internal class StylesPart : ElementBase
{
	private ArrayList listFormats = new ArrayList();

	private ArrayList listInstances = new ArrayList();

	public NamedValue[] GetLevels()
	{
		return new NamedValue[0];
	}

	NamedValue[] ElementBase.GetAttributes()
	{
		return this.GetLevels();
	}
	/// <summary>
	/// 没有任何列表时返回true，否则返回false
	/// </summary>
	public bool IsEmpty()
	{
		return this.listInstances.Count == 0 && this.listFormats.Count == 0;
	}

	public NamedElement[] BuildItems()
	{
		ArrayList arrayList = new ArrayList();
		int num = 13;
		// Every ListFormat is emitted before any ListInstance, and all of them are named with the
		// same DecodeString arguments.
		foreach (ListFormat item in this.listFormats)
		{
			arrayList.Add(new NamedElement(PdfNamedAction.DecodeString("", num), (ElementBase)item));
		}
		foreach (ListInstance item2 in this.listInstances)
		{
			arrayList.Add(new NamedElement(PdfNamedAction.DecodeString("", num), (ElementBase)item2));
		}
		return (NamedElement[])arrayList.ToArray(typeof(NamedElement));
	}

	NamedElement[] ElementBase.GetElements()
	{
		return this.BuildItems();
	}

	internal void Populate(WordDocument A_0)
	{
		ListCollection lists = A_0.GetLists();
		// With no list collection, Populate returns before it reads the override table, so both
		// collections stay empty.
		if (lists == null)
		{
			return;
		}
		for (int i = 0; i < lists.GetItems().Count; i++)
		{
			AbstractList abstractList = (AbstractList)lists.GetItems()[i];
			ListFormat listFormat = new ListFormat();
			// The abstract number id is the list's zero-based position i in the collection, while
			// the list's own id goes into the Nsid.
			listFormat.SetAbstractNumberId(new MergeSpan(i));
			listFormat.SetNsid(new Numbering((uint)abstractList.GetListId()));
			// Hybrid is checked first, so a list that reports both hybrid and single-level becomes
			// HybridMultilevel.
			if (abstractList.IsHybrid())
			{
				listFormat.SetMultiLevelType(ListFormat.MultiLevelType.HybridMultilevel);
			}
			else if (abstractList.IsSingleLevel())
			{
				listFormat.SetMultiLevelType(ListFormat.MultiLevelType.SingleLevel);
			}
			else
			{
				listFormat.SetMultiLevelType(ListFormat.MultiLevelType.Multilevel);
			}
			listFormat.SetTemplate(new Numbering(abstractList.GetTemplateCode()));
			for (int j = 0; j < abstractList.GetLevelData().Length; j++)
			{
				LevelData levelData = abstractList.GetLevelData()[j];
				ListLevel level = new ListLevel();
				// Each level gets its index j and the matching entry of GetLevelFlags, so the
				// flags array must be at least as long as the level data.
				level.ApplyLevel(A_0, levelData, j, abstractList.GetLevelFlags()[j]);
				listFormat.GetLevels().Add(level);
			}
			this.listFormats.Add(listFormat);
		}
		for (int h = 0; h < A_0.GetListOverrideTable().GetItems().Count; h++)
		{
			ListDescriptor descriptor = (ListDescriptor)A_0.GetListOverrideTable().GetItems()[h];
			ListInstance instance = new ListInstance();
			// Number ids start at 1, so override h=0 gets number id 1. Its abstract number id is
			// whatever index ListLookup.FindIndex returns for the descriptor's list id.
			instance.SetNumberId(new MergeSpan(h + 1));
			instance.SetAbstractNumberId(new MergeSpan(ListLookup.FindIndex(lists.GetItems(), descriptor.GetListId())));
			for (int m = 0; m < descriptor.GetLevelOverrides().Length; m++)
			{
				ListLevelOverride levelOverride = new ListLevelOverride();
				LevelOverrideInfo overrideInfo = descriptor.GetLevelOverrides()[m];
				levelOverride.SetLevel(new MergeSpan((int)overrideInfo.GetLevel()));
				levelOverride.SetStartOverride(new MergeSpan(overrideInfo.GetStartAt()));
				ListLevel overrideLevel = new ListLevel();
				// Override levels pass the override's position m rather than its stored level,
				// together with a fixed flags value of 4095.
				overrideLevel.ApplyLevel(A_0, overrideInfo.GetLevelData(), m, 4095);
				levelOverride.GetLevels().Add(overrideLevel);
				instance.GetLevelOverrides().Add(levelOverride);
			}
			this.listInstances.Add(instance);
		}
	}
}
