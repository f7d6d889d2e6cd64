/*
 * Builds list numbering from a document context. BuildNumbering turns each numbering source record
 * into an AbstractNumbering with one level link per paragraph style. It then turns each list in
 * the context's list table into a NumberingOverride that points at the matching abstract record
 * and sets its own start values. HasNoEntries and CreateLevelEntries read the two collections it
 * fills, so they report nothing until BuildNumbering has run.
 */
using System.Collections;
using LanvoDex.Actions;

internal class ListNumbering : ActionBase2
{
    public ActionItem[] GetGoTos()
    {
        return new ActionItem[0];
    }

    public bool HasNoEntries()
    {
        // The result is true only when both collections are empty.
        if (numberingOverrides.Count == 0)
        {
            return abstractNumberings.Count == 0;
        }
        return false;
    }

    public ActionEntry[] CreateLevelEntries()
    {
        // Abstract numberings come first in the result, followed by the overrides, each wrapped in
        // its own ActionEntry.
        ArrayList entries = new ArrayList();
        foreach (AbstractNumbering numbering in abstractNumberings)
        {
            entries.Add(new ActionEntry(PdfNamedAction.b("", 9), numbering));
        }
        foreach (NumberingOverride numberingOverride in numberingOverrides)
        {
            entries.Add(new ActionEntry(PdfNamedAction.b("", 9), numberingOverride));
        }
        return (ActionEntry[])entries.ToArray(typeof(ActionEntry));
    }

    public void BuildNumbering(DocumentContext3 context)
    {
        NumberingSource source = context.GetNumberingSource();
        // With no numbering source nothing is built, including the overrides, since they look up
        // record indexes in the source.
        if (source == null)
        {
            return;
        }

        for (int index = 0; index < source.GetRecords().Count; index++)
        {
            SaveRecord record = (SaveRecord)source.GetRecords()[index];
            AbstractNumbering numbering = new AbstractNumbering();
            // Abstract ids are the record positions starting at 0, while the override ids below
            // start at 1.
            numbering.SetId(new ActionTarget(index));
            numbering.SetNsid(new NumericValue2((uint)record.GetId()));
            // Hybrid wins over single-level when a record reports both, and anything else is
            // treated as multilevel.
            if (record.IsHybrid())
            {
                numbering.SetMultiLevelType(AbstractNumbering.MultiLevelType.HybridMultilevel);
            }
            else if (record.IsSingleLevel())
            {
                numbering.SetMultiLevelType(AbstractNumbering.MultiLevelType.SingleLevel);
            }
            else
            {
                numbering.SetMultiLevelType(AbstractNumbering.MultiLevelType.Multilevel);
            }
            numbering.SetTemplate(new NumericValue2(record.GetTemplateCode()));
            for (int level = 0; level < record.GetStyles().Length; level++)
            {
                ParagraphStyle style = record.GetStyles()[level];
                NumberingLink link = new NumberingLink();
                // Start values are read by the same index as the styles, so the start value array
                // must be at least as long as the style array.
                link.Initialize(context, style, level, record.GetStartValues()[level]);
                numbering.GetLevels().Add(link);
            }
            abstractNumberings.Add(numbering);
        }

        for (int listIndex = 0; listIndex < context.GetListTable().GetLists().Count; listIndex++)
        {
            ListLevelData list = (ListLevelData)context.GetListTable().GetLists()[listIndex];
            NumberingOverride numberingOverride = new NumberingOverride();
            numberingOverride.SetId(new ActionTarget(listIndex + 1));
            // The abstract id is the index of the record whose id matches the list's abstract id,
            // which ties the override to the AbstractNumbering created at that position.
            numberingOverride.SetAbstractId(new ActionTarget(LevelHelper.FindRecordIndex(source.GetRecords(), list.GetAbstractId())));
            for (int level = 0; level < list.GetLevelDefinitions().Length; level++)
            {
                ActionList levelOverride = new ActionList();
                LevelDefinition definition = list.GetLevelDefinitions()[level];
                // Level and start come from the list's own level definition, and the loop counter
                // is passed only to the link.
                levelOverride.SetLevel(new ActionTarget((int)definition.GetLevel()));
                levelOverride.SetStartOverride(new ActionTarget(definition.GetStartAt()));
                NumberingLink link = new NumberingLink();
                link.Initialize(context, definition.GetStyle(), level, (short)4095);
                levelOverride.GetItems().Add(link);
                numberingOverride.GetLevelOverrides().Add(levelOverride);
            }
            numberingOverrides.Add(numberingOverride);
        }
    }

    /// <summary>
    /// Both lists hold untyped entries, AbstractNumbering here and NumberingOverride below, and
    /// they only grow; nothing here clears them, so calling BuildNumbering twice appends a second
    /// set.
    /// </summary>
    private ArrayList abstractNumberings = new ArrayList();

    private ArrayList numberingOverrides = new ArrayList();
}
