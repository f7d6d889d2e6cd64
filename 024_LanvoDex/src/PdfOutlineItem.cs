/*
 * Holds one node of a PDF document outline and writes it as a dictionary object. Nodes form a tree
 * through Parent and doubly linked sibling lists built by AddChild; Emit writes and closes the
 * node's dictionary, then emits each child, so every subtree follows its parent in the output.
 */
using System;
using System.Globalization;

internal class PdfOutlineItem : ResourceObject
{
    internal System.Drawing.FontStyle Style;
    internal ArgbColor TextColor;
    internal string Title;
    internal int Index;
    internal ChainOptions Options;
    internal PdfOutlineItem Parent;
    internal PdfOutlineItem Previous;
    internal PdfOutlineItem Next;
    internal PdfOutlineItem First;
    internal PdfOutlineItem Last;
    internal bool IsOpen;

    internal PdfOutlineItem(HostAdapterOwner owner, string title, int index, ChainOptions options, bool isOpen) : base(owner)
    {
        Title = title;
        Index = index;
        Options = options;
        IsOpen = isOpen;
    }

    public override void Emit(ContentWriter writer)
    {
        writer.akty(this);
        writer.adlq();
        writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 1), Title);
        if (ArgbColor.abhg(TextColor, null) && !TextColor.abhh())
        {
            writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 1), FormatColor(TextColor));
        }
        if (Style != 0)
        {
            writer.adlm(LanvoDex.Actions.PdfNamedAction.b("", 1), GetStyleFlags(Style));
        }
        // Parent must be set through AddChild before Emit; a null Parent throws here.
        writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 1), Parent.IndexKey());
        if (Previous != null)
        {
            writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 1), Previous.IndexKey());
        }
        if (Next != null)
        {
            writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 1), Next.IndexKey());
        }
        if (First != null)
        {
            writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 1), First.IndexKey());
        }
        if (Last != null)
        {
            writer.adlp(LanvoDex.Actions.PdfNamedAction.b("", 1), Last.IndexKey());
        }
        if (First != null)
        {
            int count = CountChildren();
            writer.adlm(LanvoDex.Actions.PdfNamedAction.b("", 1), count);
        }
        writer.adlk(LanvoDex.Actions.PdfNamedAction.b("", 1));
        // Options adds its own entries before the dictionary is closed.
        Options.uoz(writer);
        writer.adlo();
        writer.aktz();
        // Children follow once this object is finished, depth first.
        for (PdfOutlineItem child = First; child != null; child = child.Next)
        {
            child.Emit(writer);
        }
    }

    /// <summary>
    /// Only exact Italic gives 1 and exact Bold gives 2; Bold | Italic falls to 0.
    /// </summary>
    private int GetStyleFlags(System.Drawing.FontStyle style)
    {
        switch (style)
        {
            case System.Drawing.FontStyle.Italic:
                return 1;
            case System.Drawing.FontStyle.Bold:
                return 2;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Components go from 0–255 to 0–1, formatted with the invariant culture so output doesn't
    /// depend on the current culture.
    /// </summary>
    private string FormatColor(ArgbColor color)
    {
        return string.Format(CultureInfo.InvariantCulture, LanvoDex.Actions.PdfNamedAction.b("", 14), new object[] { color.abhe() / 255f, color.abhf() / 255f, color.abhg() / 255f });
    }

    /// <summary>
    /// Appends child at the end of the sibling list and links it back to this item.
    /// </summary>
    internal void AddChild(PdfOutlineItem child)
    {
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
    /// Counts direct children only: 3 children give 3 when IsOpen, otherwise -3.
    /// </summary>
    private int CountChildren()
    {
        int count = 0;
        for (PdfOutlineItem child = First; child != null; child = child.Next)
        {
            count++;
        }
        if (IsOpen)
        {
            return count;
        }
        return -count;
    }
}
