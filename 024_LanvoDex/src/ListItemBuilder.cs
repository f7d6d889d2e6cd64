/*
 * Places a detected list entry into one of the list definitions held by the visitor, or starts a
 * new one. CollectListItems builds a format from the entry's marker, walks the visitor's lists for
 * the first one the entry belongs to, and adds the entry there. It matches either when the entry
 * goes deeper than that list's levels or when the existing level's format agrees. If nothing
 * matches, it registers a new list under a name from the builder's own counter.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using System.Drawing;

internal class ListItemBuilder
{
    private int nameCounter;
    private readonly ActionVisitor visitor;
    internal ListItemBuilder(ActionVisitor visitor)
    {
        this.visitor = visitor;
    }
    private string NextName()
    {
        // The counter is incremented before use, so the first name is "heading_others_1", then
        // "heading_others_2".
        return "heading_others_" + (this.nameCounter += 1);
    }
    private FormatAttributes BuildFormat(ListEntry entry)
    {
        var format = new FormatAttributes();
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontFace, entry.GetMarker().GetFontName());
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontSize, entry.GetMarker().GetFontSize());
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.FontStyle, entry.GetMarker().GetFontStyle());
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListLevel, entry.GetLevel());
        if (entry.GetListType() == 0)
        {
            // List type 0 stores the marker text minus its last character as the number format,
            // e.g. "1." becomes "1"; the marker text must not be empty.
            format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberFormat, entry.GetMarker().GetText().Substring(0, entry.GetMarker().GetText().Length - 1));
        }
        // The marker's top-left corner is converted to page coordinates using the container three
        // parents up.
        LayoutContainer container = entry.GetMarker().GetParent().GetParent().GetParent();
        PointF origin = container.ToPageCoordinates(new PointF(entry.GetMarker().GetBounds().Left, entry.GetMarker().GetBounds().Top));
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberPosition, origin.X);
        // Number space and text indent are the same value: origin X plus marker width plus marker
        // spacing. For example, 72 + 10 + 8 = 90.
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListNumberSpace, origin.X + entry.GetMarker().GetBounds().Width + entry.GetMarkerSpacing());
        format.SetAttribute(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.FormatAttributeEnum.ListTextIndent, origin.X + entry.GetMarker().GetBounds().Width + entry.GetMarkerSpacing());
        return format;
    }
    internal NamedAction CollectListItems(ListEntry entry, out int level)
    {
        var list = default(NamedAction);
        level = entry.GetLevel();
        var addLevel = false;
        var format = BuildFormat(entry);
        var found = false;
        foreach (NamedAction candidate in visitor)
        {
            if (!entry.BelongsTo(candidate.GetKey()))
            {
                continue;
            }
            // A level beyond those the candidate defines counts as a match without comparing
            // formats; a new level is added later only if the entry is nested in this list.
            if (entry.GetLevel() >= candidate.GetLevelCount())
            {
                addLevel = entry.IsNestedIn(candidate.GetKey());
                found = true;
            }
            else
            {
                var levelItem = (ListLevelItem)candidate.GetLevelItem(entry.GetLevel());
                if (levelItem.Matches(format, candidate.GetListType() == LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType.BulletList))
                {
                    found = true;
                }
            }
            // The first matching candidate wins, and the loop stops there.
            if (found)
            {
                list = candidate;
                candidate.AddEntry(entry);
                break;
            }
        }
        if (!found)
        {
            list = new NamedAction(NextName(), entry);
            list.Initialize(format, entry);
            visitor.Visit(list);
            return list;
        }
        if (addLevel)
        {
            var newLevel = new ListLevelItem(format, entry);
            list.Accept(newLevel);
        }
        return list;
    }
}
