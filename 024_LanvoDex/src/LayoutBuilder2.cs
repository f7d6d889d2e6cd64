/*
 * Builds one LineLayout per entry in the document's style table, plus a TextBuilder seeded from
 * three styles picked by the default position's style indices, and exposes them as named children.
 * Layout must run before BuildLabel or GetChildren, since both read the lines array and
 * textBuilder that it fills. When options are given, each line also receives the font record whose
 * index equals its position in the style table.
 */
using LanvoDex.Actions;

internal class LayoutBuilder2 : PropertyBase
{
    private TextBuilder textBuilder;

    private LineLayout[] lines;

    internal void Layout(DocumentContext2 context)
    {
        Layout(context, null);
    }

    internal void Layout(DocumentContext2 context, LayoutOptions options)
    {
        ResourceRegistry registry = context.GetDocument().Registry;
        lines = new LineLayout[registry.StyleTable.GetStyles().Count];
        for (int index = 0; index < registry.StyleTable.GetStyles().Count; ++index)
        {
            lines[index] = new LineLayout();
            FontRecord font = null;
            if (options != null)
            {
                // Every font is checked, so if several share the index the last one wins; without
                // options the font stays null.
                foreach (FontRecord candidate in registry.GetJournal().GetFonts())
                {
                    if (candidate.GetIndex() == index)
                        font = candidate;
                }
            }
            // A style entry that is not an ActionEntry reaches Initialize as null.
            lines[index].Initialize(registry.StyleTable.GetStyles()[index] as ActionEntry, options, font);
        }

        textBuilder = new TextBuilder();
        LayoutPosition position = context.GetSettings().GetDefaults().GetPosition();
        // The position's index is cast to int and used directly into the style table; an entry
        // that is not an ActionEntry gives null and that step is skipped.
        ActionEntry primary = registry.StyleTable.GetStyles()[(int)position.GetStyleIndices().GetPrimaryIndex()] as ActionEntry;
        if (primary != null)
            textBuilder.ApplyPrimary(primary.GetProperties());
        ActionEntry secondary = registry.StyleTable.GetStyles()[(int)position.GetStyleIndices().GetSecondaryIndex()] as ActionEntry;
        if (secondary != null)
            textBuilder.ApplySecondary(secondary.GetProperties());
        ActionEntry tertiary = registry.StyleTable.GetStyles()[(int)position.GetStyleIndices().GetTertiaryIndex()] as ActionEntry;
        if (tertiary != null)
            textBuilder.ApplyTertiary(tertiary.GetProperties());
    }

    internal string BuildLabel(string name)
    {
        // The first line whose name matches decides: no alias returns the name as given, an alias
        // formats name and alias together, and no match at all returns an empty string.
        foreach (LineLayout line in lines)
        {
            if (line.GetName() == name)
            {
                if (line.GetAlias() == null)
                    return name;
                else
                    return string.Format(PdfNamedAction.b("", 5), name, line.GetAlias());
            }
        }
        return "";
    }

    public ChildNode[] GetAttributes()
    {
        return new ChildNode[0];
    }

    public NamedActionItem[] GetChildren()
    {
        System.Collections.ArrayList items = new System.Collections.ArrayList();
        // The text builder always comes first, followed by the lines in style table order.
        items.Add(new NamedActionItem(PdfNamedAction.b("", 2), textBuilder));
        foreach (LineLayout line in lines)
            items.Add(new NamedActionItem(PdfNamedAction.b("", 2), line));
        return (NamedActionItem[])items.ToArray(typeof(NamedActionItem));
    }
}
