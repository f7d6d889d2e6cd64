/*
 * Turns a document's lists and list templates into abstract numbering records and numbering
 * instances, kept in two lists, and hands them out as wrapped entries through the link-provider
 * interface. BuildNumbering must run first: until then IsEmpty is true and
 * CreateNumberingOverrides returns an empty array.
 */
using System.Linq;
using System.Collections;
using System.Xml.Serialization;

class ListNumberingProvider : ILinkProvider
{
    /// <summary>
    /// Returns an empty array whatever BuildNumbering has stored.
    /// </summary>
    public AbstractListInfo[] CreateAbstractNums() { return new AbstractListInfo[0]; }
    AbstractListInfo[] ILinkProvider.ᜀ() { return CreateAbstractNums(); }

    public bool IsEmpty()
    {
        return abstractNums.Count == 0 && numberingInstances.Count == 0;
    }

    public sprᤠ[] CreateNumberingOverrides()
    {
        // Every entry gets its label from the same call with this key; abstract records come
        // first, then instances, each in build order.
        int key = 15;
        ArrayList result = new ArrayList();
        foreach (spr᫅ abstractNum in abstractNums)
            result.Add(new sprᤠ(LanvoDex.Actions.PdfNamedAction.b((default(string)), key), abstractNum));
        foreach (NumberingInstance instance in numberingInstances)
            result.Add(new sprᤠ(LanvoDex.Actions.PdfNamedAction.b((default(string)), key), instance));
        return (sprᤠ[])result.ToArray(typeof(sprᤠ));
    }
    sprᤠ[] ILinkProvider.ᜁ() { return CreateNumberingOverrides(); }

    public void BuildNumbering(sprἻ document)
    {
        ParagraphListCollection lists = document.ᜄ();
        // Returning here also skips the template loop, so no instances are built either.
        if (lists == null)
            return;

        for (int listIndex = 0; listIndex < lists.ᜀ().Count; listIndex++)
        {
            ListInfo list = (ListInfo)lists.ᜀ()[listIndex];
            spr᫅ abstractNum = new spr᫅();
            // Abstract ids are the zero-based list positions, while instance ids below start at 1.
            abstractNum.ᜀ(new NumericValue(listIndex));
            abstractNum.ᜀ(new UnsignedValue((uint)list.ᜄ()));
            // ᜂ is tested first, so a list for which both flags are true becomes hybrid
            // multilevel.
            if (list.ᜂ())
                abstractNum.ᜀ(spr᫅.MultiLevelType.HybridMultilevel);
            else if (list.ᜁ())
                abstractNum.ᜀ(spr᫅.MultiLevelType.SingleLevel);
            else
                abstractNum.ᜀ(spr᫅.MultiLevelType.Multilevel);
            abstractNum.ᜁ(new UnsignedValue(list.ᜀ()));
            for (int levelIndex = 0; levelIndex < list.ᜅ().Length; levelIndex++)
            {
                sprᾞ level = list.ᜅ()[levelIndex];
                LevelBuilder builder = new LevelBuilder();
                // Needs list.ᜃ() to be at least as long as list.ᜅ(), since both are read at
                // levelIndex.
                builder.ᜀ(document, level, levelIndex, list.ᜃ()[levelIndex]);
                abstractNum.ᜈ().Add(builder);
            }
            abstractNums.Add(abstractNum);
        }

        for (int templateIndex = 0; templateIndex < document.ᜇ().ᜀ().Count; templateIndex++)
        {
            ListTemplate template = (ListTemplate)document.ᜇ().ᜀ()[templateIndex];
            NumberingInstance instance = new NumberingInstance();
            instance.ᜀ(new NumericValue(templateIndex + 1));
            // The instance's abstract reference comes from NumberingUtility matching the
            // template's value against the document's lists.
            instance.ᜁ(new NumericValue(NumberingUtility.ᜀ(lists.ᜀ(), template.ᜁ())));
            for (int overrideIndex = 0; overrideIndex < template.ᜂ().Length; overrideIndex++)
            {
                LevelDefinition definition = new LevelDefinition();
                LevelInfo levelInfo = template.ᜂ()[overrideIndex];
                definition.ᜁ(new NumericValue((int)levelInfo.ᜁ()));
                definition.ᜀ(new NumericValue(levelInfo.ᜀ()));
                LevelBuilder builder = new LevelBuilder();
                // Override levels pass a fixed 4095 where the list levels above pass a per-level
                // value.
                builder.ᜀ(document, levelInfo.ᜂ(), overrideIndex, (short)4095);
                definition.ᜃ().Add(builder);
                instance.ᜁ().Add(definition);
            }
            numberingInstances.Add(instance);
        }
    }

    /// <summary>
    /// Only BuildNumbering adds to these, so calling it twice appends a second set of entries.
    /// </summary>
    private System.Collections.ArrayList abstractNums = new System.Collections.ArrayList();
    private System.Collections.ArrayList numberingInstances = new System.Collections.ArrayList();
}
