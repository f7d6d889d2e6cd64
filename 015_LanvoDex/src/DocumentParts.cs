/*
 * Holds a bundle of part values plus a Document reference and a Label, and records an entry in the
 * public Changes list whenever a part is assigned. Instances come only from Create, which starts
 * empty, or from Clone, which copies part fields from another instance. Every setter except those
 * of Document and Label assigns its field and then appends the result of PdfNamedAction.b, called
 * with a fixed number, to Changes. Changes therefore grows by one per assignment.
 */
using System.Drawing.Drawing2D;
using System.Collections;
using System.CodeDom;
using LanvoDex.Actions;

internal class DocumentParts
{
    private wm document;
    private sprᾨ destination;
    private sprᢴ target;
    private sprᥦ border;
    private agl content;
    private spr᧗ appearance;
    private wn sizing;
    private sprᴧ shadow;
    private sprᶏ margin;
    private axo alignment;
    private sprᣛ background;
    private sprᤉ foreground;
    private axp highlight;
    private spr᪗ padding;
    private StreamSerializer overflow;
    private sprᲵ spacing;
    private string label;
    /// <summary>
    /// Clone points the copy at the source's list, so later assignments on either instance add to
    /// the same list.
    /// </summary>
    public ArrayList Changes = new ArrayList();

    private DocumentParts()
    {
    }

    public static DocumentParts Create()
    {
        return new DocumentParts();
    }

    /// <summary>
    /// Document and Label are not copied, so they start null on the copy. The other fields are
    /// assigned straight across, except Content and Appearance, which go through new sprᲴ and agk
    /// objects built from the source's values. The source must not be null.
    /// </summary>
    public static DocumentParts Clone( DocumentParts source)
    {
        DocumentParts copy = new DocumentParts();
        copy.destination = source.destination;
        copy.target = source.target;
        copy.border = source.border;
        // Setting Content and Appearance through their properties appends two entries to the
        // copy's own new Changes list. That list is replaced at the end, so those two entries are
        // dropped.
        copy.Content = new sprᲴ( source.Content);
        copy.Appearance = new agk( source.Appearance);
        copy.sizing = source.sizing;
        copy.shadow = source.shadow;
        copy.margin = source.margin;
        copy.alignment = source.alignment;
        copy.background = source.background;
        copy.foreground = source.foreground;
        copy.highlight = source.highlight;
        copy.padding = source.padding;
        copy.overflow = source.overflow;
        copy.spacing = source.spacing;
        // This runs last, so the copy ends up sharing the source's list rather than keeping its
        // own list with the two entries added above.
        copy.Changes = source.Changes;
        return copy;
    }

    public wm Document
    {
        get
        {
            return this.document;
        }
        set
        {
            this.document = value;
        }
    }

    public sprᾨ Destination
    {
        get
        {
            return this.destination;
        }
        set
        {
            int num = 13;
            this.destination = value;
            // An entry is added on every set, even when the value equals the current field, and
            // nothing here ever removes entries.
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᢴ Target
    {
        get
        {
            return this.target;
        }
        set
        {
            int num = 5;
            this.target = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᥦ Border
    {
        get
        {
            return this.border;
        }
        set
        {
            int num = 2;
            this.border = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public spr᧗ Appearance
    {
        get
        {
            return this.appearance;
        }
        set
        {
            int num = 4;
            this.appearance = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public agl Content
    {
        get
        {
            return this.content;
        }
        set
        {
            int num = 15;
            this.content = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public wn Sizing
    {
        get
        {
            return this.sizing;
        }
        set
        {
            int num = 14;
            this.sizing = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᴧ Shadow
    {
        get
        {
            return this.shadow;
        }
        set
        {
            int num = 5;
            this.shadow = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᶏ Margin
    {
        get
        {
            return this.margin;
        }
        set
        {
            int num = 11;
            this.margin = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public axo Alignment
    {
        get
        {
            return this.alignment;
        }
        set
        {
            int num = 1;
            this.alignment = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᣛ Background
    {
        get
        {
            return this.background;
        }
        set
        {
            int num = 17;
            this.background = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᤉ Foreground
    {
        get
        {
            return this.foreground;
        }
        set
        {
            int num = 15;
            this.foreground = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public axp Highlight
    {
        get
        {
            return this.highlight;
        }
        set
        {
            int num = 13;
            this.highlight = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public spr᪗ Padding
    {
        get
        {
            return this.padding;
        }
        set
        {
            int num = 9;
            this.padding = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public StreamSerializer Overflow
    {
        get
        {
            return this.overflow;
        }
        set
        {
            int num = 0;
            this.overflow = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public sprᲵ Spacing
    {
        get
        {
            return this.spacing;
        }
        set
        {
            int num = 2;
            this.spacing = value;
            this.Changes.Add( PdfNamedAction.b("", num));
        }
    }

    public string Label
    {
        get
        {
            return this.label;
        }
        // Unlike the part setters, Label and Document record nothing in Changes.
        set
        {
            this.label = value;
        }
    }
}
