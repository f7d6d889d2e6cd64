/*
 * Holds one entry of a bookmark tree and writes it, then its descendants, as dictionary objects.
 * AddChild links children into a doubly linked sibling list with first and last pointers.
 * WriteOutline writes the title, optional color and style, links to parent, siblings and child
 * ends, a signed child count and the destination, then recurses through the children.
 */
using System.Drawing;
using System.Globalization;
using LanvoDex.Actions;

internal class BookmarkItem : PdfDictionary
{

    #region Fields
    internal FontStyle fontStyle;
    internal ColorValue2 color;
    internal string title;
    internal int level;
    internal NodeStyle destination;
    /// <summary>
    /// AddChild sets parent, and it must be non-null before WriteOutline, which writes its
    /// reference unconditionally; previous and next chain siblings, while firstChild and lastChild
    /// bound the child chain.
    /// </summary>
    internal BookmarkItem parent;
    internal BookmarkItem previous;
    internal BookmarkItem next;
    internal BookmarkItem firstChild;
    internal BookmarkItem lastChild;
    internal bool isOpen;
    #endregion

    #region Constructors

    internal BookmarkItem(DocumentContext2 context, string title, int level,
        NodeStyle destination, bool isOpen)
        : base(context)
    {
        this.title = title;
        this.level = level;
        this.destination = destination;
        this.isOpen = isOpen;
    }

    #endregion

    #region Overrides

    public override void WriteOutline(PdfWriter2 writer)
    {
        const int keyValue = 13;

        BookmarkItem node;
        int index;
        writer.BeginObject(this);
        writer.WriteSeparator();
        writer.WriteUnicodeText(PdfNamedAction.b("", keyValue), title);
        // Color is written only when present and not empty, and style only when not Regular, so
        // plain entries omit both keys.
        if (ColorValue2.NotEquals(color, null) && !color.IsEmpty)
        {
            writer.WriteNamedText(PdfNamedAction.b("", keyValue), SerializeColor(color));
        }
        if (fontStyle != FontStyle.Regular)
        {
            writer.WriteInteger(PdfNamedAction.b("", keyValue), GetFontStyle(fontStyle));
        }
        writer.WriteNamedText(PdfNamedAction.b("", keyValue), parent.GetReference());
        if (previous != null)
        {
            writer.WriteNamedText(PdfNamedAction.b("", keyValue), previous.GetReference());
        }
        if (next != null)
        {
            writer.WriteNamedText(PdfNamedAction.b("", keyValue), next.GetReference());
        }
        if (firstChild != null)
        {
            writer.WriteNamedText(PdfNamedAction.b("", keyValue), firstChild.GetReference());
        }
        if (lastChild != null)
        {
            writer.WriteNamedText(PdfNamedAction.b("", keyValue), lastChild.GetReference());
        }
        // The count key appears only for entries with children; Count decides its sign.
        if (firstChild != null)
        {
            index = Count;
            writer.WriteInteger(PdfNamedAction.b("", keyValue), index);
        }
        writer.WriteAscii(PdfNamedAction.b("", keyValue));
        destination.Write(writer);
        writer.WriteCarriageReturn();
        writer.EndObject();
        // Children are written after EndObject, so each is its own object rather than nested; the
        // walk is depth-first, parent before children.
        node = firstChild;
        while (node != null)
        {
            node.WriteOutline(writer);
            node = node.next;
        }
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Counts direct children only, by walking the next chain; three children give 3 when isOpen
    /// and -3 when closed, and no children give 0.
    /// </summary>
    private int Count
    {
        get
        {
            BookmarkItem node;
            int value;
                value = 0;
                node = firstChild;
                while (node != null)
                {
                    value++;
                    node = node.next;
                }
                if (!isOpen)
                {
                    return -value;
                }
                return value;
        }
    }

    /// <summary>
    /// Scales each 0–255 channel into 0–1, so 255, 128, 0 becomes 1, about 0.502, 0; the invariant
    /// culture keeps a period as decimal separator under any locale.
    /// </summary>
    private string SerializeColor(ColorValue2 color)
    {
        const int keyValue = 7;
        string str;
        str = string.Format(CultureInfo.InvariantCulture,
            PdfNamedAction.b("", keyValue), new object[]{
            color.R / (float)255,
            color.G / (float)255,
            color.B / (float)255});
        return str;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Appends a child node.
    /// </summary>
    /// <param name="node">The new node being appended.</param>
    internal void AddChild(BookmarkItem node)
    {
        // With no children lastChild is also null, so the node becomes both ends; otherwise it is
        // linked after the old last child, keeping insertion order.
        if (firstChild == null)
        {
            firstChild = node;
        }
        else
        {
            lastChild.next = node;
            node.previous = lastChild;
        }
        lastChild = node;
        node.parent = this;
    }

    /// <summary>
    /// Only the exact Italic and Bold values give nonzero flags, 1 and 2; any other value, Regular
    /// included, gives 0.
    /// </summary>
    private int GetFontStyle(FontStyle style)
    {

        switch (style)
        {
            case FontStyle.Italic:
                return 1;
            case FontStyle.Bold:
                return 2;
        }
        return 0;

    }

    #endregion

}
