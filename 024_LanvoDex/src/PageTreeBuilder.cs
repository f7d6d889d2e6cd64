/*
 * Populate reads the context's record collection, turning each record whose Enabled flag is false
 * into a CharacterStyle entry, and rebuilds Pages from the collection header. BuildActions then
 * wraps Parent and every stored entry in named action items, so Populate must run first for
 * entries to appear.
 */
using System.Collections;

class PageTreeBuilder : PropertyBase
{
	IntegerItem parent;
	public IntegerItem Parent
	{
		get
		{
			return parent;
		}
		set
		{
			parent = value;
		}
	}
	NumberingLevel pages;
	public NumberingLevel Pages
	{
		get
		{
			return pages;
		}
		set
		{
			pages = value;
		}
	}
	ArrayList entries = new ArrayList();
	public CharacterStyle[] Entries
	{
		get
		{
			// ToArray returns a new typed array on each call, so callers editing it leave the list
			// unchanged.
			return (CharacterStyle[])entries.ToArray(typeof (CharacterStyle));
		}
	}
	public void Populate(DocumentContext2 context)
	{
		RecordCollection collection = context.agvh();
		foreach (FlaggedValue record in collection.Records)
		{
			// Records with Enabled true are skipped.
			if (record.Enabled)
			{
				continue;
			}
			CharacterStyle style = new CharacterStyle();
			style.aofr(context, collection, record);
			entries.Add(style);
		}
		// Pages is replaced on every call, but entries keep accumulating, so a second Populate
		// appends the styles again.
		pages = new NumberingLevel();
		pages.LevelId = new IntegerItem((int)collection.Header.akin().astq().akgk());
		for (int index = 0; index < collection.Header.akin().astp().apxj().Count; index++)
		{
			NamedSetting setting = new NamedSetting();
			// Each setting is named from its index and carries that header item's Enabled flag as
			// a toggle.
			setting.SetName(CharacterStyle.aofr(index));
			setting.SetValue(new ToggleProperty((((PackedFlagsRecord)collection.Header.akin().astp().apxj()[index]).get_Enabled())));
			pages.Children.Add(setting);
		}
	}

	public ChildNode[] GetChildNodes()
	{
		// Always empty.
		return new ChildNode[0];
	}
	public NamedActionItem[] BuildActions()
	{
		int key = 0xE;
		ArrayList actions = new ArrayList();
		// The parent's action comes first, then one per entry in insertion order, so with no
		// entries the result holds one item.
		actions.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", key), parent));
		foreach (CharacterStyle style in entries)
		{
			actions.Add(new NamedActionItem(LanvoDex.Actions.PdfNamedAction.b("", key), style));
		}
		return (NamedActionItem[])actions.ToArray(typeof (NamedActionItem));
	}
}
