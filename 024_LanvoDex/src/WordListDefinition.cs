/*
 * Stores list settings (a list type, two LevelInfo levels, three strings, an integer template and
 * a list of extra items) and serializes them two ways. The overridden child-node method writes
 * only the template, while BuildChildren writes every other field in a fixed order as named action
 * items, followed by one entry per element of the items list.
 */
using System.Collections;
using System;
using System.Linq;

internal class WordListDefinition : PropertyBase
{
    internal enum WlistTypeValues
    {
        [System.ComponentModel.DescriptionAttribute("SingleLevel")]
        SingleLevel,

        [System.ComponentModel.DescriptionAttribute("Multilevel")]
        Multilevel,

        [System.ComponentModel.DescriptionAttribute("HybridMultilevel")]
        HybridMultilevel,

        /// <summary>
        /// NullValue is the default for listType until SetListType is called.
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("null value")]
        NullValue,
    }

    private WlistTypeValues listType = WlistTypeValues.NullValue;

    private LevelInfo leadingLevel;

    public LevelInfo GetLeadingLevel()
    {
        return leadingLevel;
    }

    public void SetLeadingLevel(LevelInfo value)
    {
        leadingLevel = value;
    }

    public WlistTypeValues GetListType()
    {
        return listType;
    }

    public void SetListType(WlistTypeValues value)
    {
        listType = value;
    }

    private LevelInfo trailingLevel;

    public LevelInfo GetTrailingLevel()
    {
        return trailingLevel;
    }

    public void SetTrailingLevel(LevelInfo value)
    {
        trailingLevel = value;
    }

    private string title;

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    private string description;

    public string GetDescription()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    private string prefix;

    public string GetPrefix()
    {
        return prefix;
    }

    public void SetPrefix(string value)
    {
        prefix = value;
    }

    /// <summary>
    /// The list is shared by reference through GetItems, and BuildChildren casts each element to
    /// FieldWriter2, so any element of another type makes it throw InvalidCastException.
    /// </summary>
    private ArrayList items = new ArrayList();

    public ArrayList GetItems()
    {
        return items;
    }

    private IntegerItem template;

    public IntegerItem GetTemplate()
    {
        return template;
    }

    public void SetTemplate(IntegerItem value)
    {
        template = value;
    }

    public override ChildNode[] __n5feceb66ffc86f38d952786c()
    {
        return new ChildNode[] 
        { 
            new ChildNode("MentionType", (AttributeValue)template), 
        };
    }

    /// <summary>
    /// The key order is fixed and "MentionLabel" is reused, first for prefix and then for each
    /// item. With two items, the array has 8 entries: six field entries, then two labelled items.
    /// </summary>
    public NamedActionItem[] BuildChildren()
    {
        ArrayList properties = new ArrayList();
        properties.Add(new NamedActionItem("MentionValue", (PropertyBase)leadingLevel));
        properties.Add(new NamedActionItem("MentionValueType", (System.Enum)listType));
        properties.Add(new NamedActionItem("MentionPrefix", (PropertyBase)trailingLevel));
        properties.Add(new NamedActionItem("MentionPrefixString", title));
        properties.Add(new NamedActionItem("MentionSuffixString", description));
        properties.Add(new NamedActionItem("MentionLabel", prefix));
        foreach (FieldWriter2 container in items)
        {
            properties.Add(new NamedActionItem("MentionLabel", (PropertyBase)container));
        }
        return (NamedActionItem[])properties.ToArray(typeof(NamedActionItem));
    }
}
