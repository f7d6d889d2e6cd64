/*
 * Represents one node of a document outline tree and writes it as an object, with references to
 * its parent, siblings and first and last children. AddChild builds the tree as doubly linked
 * sibling lists under each parent. Write emits this node's object and then recurses into each
 * child in sibling order, so a whole subtree comes out depth-first. Parent must be set before
 * Write runs, because its reference is written without a null check.
 */
using System.Drawing;

internal class OutlineItem : ContentElement2
{
    internal System.Drawing.FontStyle Style;
    internal ColorValue TextColor;
    internal string Title;
    internal int Number;
    internal DestinationRef Destination;
    /// <summary>
    /// Parent, Previous, Next, First and Last together form the tree: each parent holds its first
    /// and last child, and siblings are chained both ways.
    /// </summary>
    internal OutlineItem Parent;
    internal OutlineItem Previous;
    internal OutlineItem Next;
    internal OutlineItem First;
    internal OutlineItem Last;
    internal bool IsOpen;
    internal OutlineItem(PageContext context, string title, int
        number, DestinationRef destination, bool isOpen) : base(context)
    {
        Title = title;
        Number = number;
        Destination = destination;
        IsOpen = isOpen;
    }

    public override void Write(PdfWriter writer)
    {
        // The object opened here through akup is closed by akuq, before the children are written.
        writer.akup((ContentElement2) this);
        writer.WriteSpace();
        writer.WriteTextEntry(LanvoDex.Actions.PdfNamedAction.b("", 19), Title);
        // The colour entry is written only when TextColor is not null and its abhl() check is
        // false.
        if (ColorValue.abhk(TextColor, (ColorValue) null) && !TextColor.abhl())
            writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 19), GetColorText(TextColor));
        if (Style != System.Drawing.FontStyle.Regular)
            writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", 19), GetStyleFlags(Style));
        writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 19), Parent.olq());
        if (Previous != null)
            writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 19), Previous.olq());
        if (Next != null)
            writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 19), Next.olq());
        if (First != null)
            writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 19), First.olq());
        if (Last != null)
            writer.WriteNameValue(LanvoDex.Actions.PdfNamedAction.b("", 19), Last.olq());
        // A count entry exists only for nodes with children.
        if (First != null)
        {
            int count = GetCount();
            writer.WriteIntEntry(LanvoDex.Actions.PdfNamedAction.b("", 19), count);
        }
        writer.WriteAscii(LanvoDex.Actions.PdfNamedAction.b("", 19));
        Destination.uoz((PdfStreamWriter) writer);
        writer.WriteDelimiter();
        writer.akuq();
        // Children are written only after this object is closed, so each one is a separate object
        // that follows its parent.
        OutlineItem child = First;
        while (child != null)
        {
            child.Write(writer);
            child = child.Next;
        }
    }

    private int GetStyleFlags(System.Drawing.FontStyle style)
    {
        // Only exact values match: a combined Bold | Italic style, or any other style, yields 0.
        switch (style)
        {
        case System.Drawing.FontStyle.Bold:
            return 2;
        case System.Drawing.FontStyle.Italic:
            return 1;
        }
        return 0;
    }

    private string GetColorText(ColorValue color)
    {
        // Each of the three components is divided by 255, so 255, 128, 0 becomes 1, ≈0.502, 0.
        // InvariantCulture keeps the decimal point a '.' whatever the current culture.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            LanvoDex.Actions.PdfNamedAction.b("", 5), color.abhi() / 255f,
            color.abhj() / 255f, color.abhk() / 255f);
    }

    internal void AddChild(OutlineItem child)
    {
        // The first child becomes both First and Last. Later children are linked after the current
        // Last, so insertion order is preserved.
        if (First == null)
        {
            First = child;
        }
        else
        {
            Last.Next = child;
            child.Previous = Last;
        }
        Last = child;
        child.Parent = this;
    }

    /// <summary>
    /// Counts only direct children, not deeper descendants. The result is made negative when the
    /// node is closed, so three children under a closed node give −3.
    /// </summary>
    private int GetCount()
    {
        int count = 0;
        OutlineItem child = First;
        while (child != null)
        {
            count++;
            child = child.Next;
        }
        if (IsOpen)
            return count;
        return -count;
    }
}
