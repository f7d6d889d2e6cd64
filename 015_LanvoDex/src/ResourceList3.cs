/*
 * Builds a bookmark tree from a flat sequence of Insert calls and writes it. A root item is made
 * at construction, and current tracks the last item inserted, which decides where the next one
 * attaches. WriteTo writes the root's dictionary and then each top-level item in sibling order.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ResourceList3
{
    private RenderContext context;

    private BookmarkItem root;

    private BookmarkItem current;

    internal ResourceList3(RenderContext context)
    {
        this.context = context;
        this.root = new BookmarkItem(this.context, LanvoDex.Actions.PdfNamedAction.b("", 7), -1, null, true);
        this.current = this.root;
    }

    internal void Insert(string title, int level, AnnotationPoint target, bool expanded)
    {
        BookmarkItem item = new BookmarkItem(this.context, title, level, target, expanded);
        // A larger aipt than current's makes the item a child of current, and an equal one makes
        // it a sibling through current's parent. A smaller one climbs parents until one has an
        // aipt below the new item's. For example, after items with aipt 0 then 1, a new item with
        // aipt 0 climbs past both and attaches to the first ancestor below 0.
        if (item.aipt > this.current.aipt)
        {
            this.current.AppendChild(item);
        }
        else if (item.aipt >= this.current.aipt)
        {
            this.current.Parent.AppendChild(item);
        }
        else
        {
            while (this.current.aipt >= item.aipt)
            {
                this.current = this.current.Parent;
            }
            this.current.AppendChild(item);
        }
        this.current = item;
    }

    internal void WriteTo(XrefWriter writer)
    {
        // The root is recorded with the writer before its dictionary is written; only the
        // first-child and last-child keys that exist are included.
        writer.RecordObject(this.root);
        writer.WriteStartObject();
        writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11));
        if (this.root.aipy != null)
        {
            writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 11), this.root.aipy.Key());
        }
        if (this.root.LastChild != null)
        {
            writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 11), this.root.LastChild.Key());
        }
        writer.WriteEndObject();
        writer.WriteEnd();
        // Only top-level items are visited here, following Next from the root's aipy.
        for (BookmarkItem item = this.root.aipy; item != null; item = item.Next)
        {
            item.WriteTo(writer);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEmpty()
    {
        return this.root.aipy == null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string CurrentKey()
    {
        // Returns the root item's key, not current's.
        return this.root.Key();
    }
}
