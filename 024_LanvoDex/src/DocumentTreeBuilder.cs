/*
 * Builds a tree of list definitions and field entries from a document context and exposes them as
 * named children. BuildTree turns each cached state in the context's item container into a
 * WordListDefinition in pages. It then turns each list level into a FieldEntry2 in fields, whose
 * key points back into pages by revision through FindIndex. GetChildren emits header, footer,
 * pages and fields in that order, so BuildTree must run first for pages and fields to appear.
 * Nothing clears the lists, so a second BuildTree call appends another full set.
 */
using System.Collections;
using LanvoDex.Actions;

internal class DocumentTreeBuilder : PropertyBase
{
    private IntegerItem header;
    private IntegerItem footer;
    private ArrayList pages = new ArrayList();
    private ArrayList fields = new ArrayList();

    public DocumentTreeBuilder()
    {
    }

    public IntegerItem Header
    {
        get { return header; }
        set { header = value; }
    }

    public ArrayList Pages
    {
        get { return pages; }
    }

    public ArrayList Fields
    {
        get { return fields; }
        set { fields = value; }
    }

    public IntegerItem Footer
    {
        get { return footer; }
        set { footer = value; }
    }

    public void BuildTree(DocumentContext2 context)
    {
        ItemContainer container = context.agvi();
        if (container == null)
        {
            // With no container, both loops are skipped and pages and fields stay as they were,
            // because the level loop also reads container.aafj() through FindIndex.
            return;
        }

        for (int index = 0; index < container.aafj().Count; index++)
        {
            CacheState state = (CacheState)container.aafj()[index];
            WordListDefinition definition = new WordListDefinition();
            pages.Add(definition);
            definition.SetLeadingLevel(new LevelInfo((uint)state.GetRevision()));
            // The template records this state's position. Since one definition is appended per
            // state, it matches the index in pages that FindIndex later returns for the same
            // revision, provided pages started empty.
            definition.SetTemplate(new IntegerItem(index));

            // Locked outranks enabled. A state that is both locked and enabled becomes
            // HybridMultilevel, and one that is neither becomes Multilevel.
            if (state.GetIsLocked())
            {
                definition.SetListType(WordListDefinition.WlistTypeValues.HybridMultilevel);
            }
            else if (state.GetIsEnabled())
            {
                definition.SetListType(WordListDefinition.WlistTypeValues.SingleLevel);
            }
            else
            {
                definition.SetListType(WordListDefinition.WlistTypeValues.Multilevel);
            }

            definition.SetTrailingLevel(new LevelInfo(state.GetChecksum()));

            // entryIndex indexes both GetEntries() and GetValues(), so the values array must be at
            // least as long as the entries array.
            for (int entryIndex = 0; entryIndex < state.GetEntries().Length; entryIndex++)
            {
                StreamSection section = state.GetEntries()[entryIndex];
                FieldWriter2 writer = new FieldWriter2();
                writer.wcm(context, section, entryIndex, state.GetValues()[entryIndex]);
                definition.GetItems().Add(writer);
            }
        }

        for (int levelIndex = 0; levelIndex < context.agvg().astv().Count; levelIndex++)
        {
            ListLevel level = (ListLevel)context.agvg().astv()[levelIndex];
            FieldEntry2 entry = new FieldEntry2();
            // The key is the index of the first state whose revision equals the level's value, or
            // -1 if none match. For example, with states of revisions 7, 9 and 9, a level value of
            // 9 gives key 1.
            entry.Key = new IntegerItem(FindIndex(container.aafj(), level.qyq()));
            // Positions are 1-based, so the first level gets 1.
            entry.Position = new IntegerItem(levelIndex + 1);
            entry.Value = new ChildNode2();

            for (int recordIndex = 0; recordIndex < level.qyr().Length; recordIndex++)
            {
                ExtendedRecord2 record = level.qyr()[recordIndex];
                entry.Value.yil(new IntegerItem((int)record.Kind));
                entry.Value.yij(new IntegerItem(record.Code));
                FieldWriter2 writer = new FieldWriter2();
                // Level records pass the fixed short 4095 where page entries pass a per-entry
                // value from the state.
                writer.wcm(context, record.Extra, recordIndex, (short)4095);
                entry.Value.yik().Add(writer);
            }

            fields.Add(entry);
        }
    }

    public static int FindIndex(ArrayList states, int revision)
    {
        // An empty list or no match returns -1. With duplicate revisions, the first match wins
        // because of the break.
        int result = -1;
        for (int index = 0; index < states.Count; index++)
        {
            CacheState state = (CacheState)states[index];
            if (state.GetRevision() == revision)
            {
                result = index;
                break;
            }
        }
        return result;
    }

    public ChildNode[] GetAttributes()
    {
        // The builder contributes no attributes. All of its content is carried as children.
        return new ChildNode[0];
    }

    public NamedActionItem[] GetChildren()
    {
        ArrayList children = new ArrayList();
        // Header and footer are always emitted first, even when they were never set.
        children.Add(new NamedActionItem(PdfNamedAction.b("", 11), (PropertyBase)header));
        children.Add(new NamedActionItem(PdfNamedAction.b("", 11), (PropertyBase)footer));
        foreach (WordListDefinition definition in pages)
        {
            children.Add(new NamedActionItem(PdfNamedAction.b("", 11), (PropertyBase)definition));
        }
        foreach (FieldEntry2 entry in fields)
        {
            children.Add(new NamedActionItem(PdfNamedAction.b("", 11), (PropertyBase)entry));
        }
        return (NamedActionItem[])children.ToArray(typeof(NamedActionItem));
    }
}
