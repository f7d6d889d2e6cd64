/*
 * Exposes typed accessors over the entries of an XMP structure. Most accessors build the string
 * they pass to this.ᜇ through PdfNamedAction.b from a small integer key, then read text with ᜆ or
 * a bool with ᜀ(), or write a string or bool with ᜀ. The string setters reject null with
 * ArgumentNullException before any lookup, while Published takes a bool with no check. Prefix and
 * NamespaceUri come from the same helper, and Contributors returns an array of type Seq.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpTextStructure : LanvoDex.Xmp.XmpStructure
{
    protected override string Prefix()
    {
        int key = 3;
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    protected override string NamespaceUri()
    {
        int key = 2;
        return LanvoDex.Actions.PdfNamedAction.b("", key);
    }

    public string Author()
    {
        int key = 19;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    public void ModifiedDate(string value)
    {
        int key = 11;
        // The null check runs first, so a null value leaves the entry untouched and no lookup
        // happens. The same keyed string serves as both the exception's parameter name and the
        // lookup string.
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public string Title()
    {
        int key = 13;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    public void Description(string value)
    {
        int key = 15;
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public string Keywords()
    {
        int key = 5;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    public void Author(string value)
    {
        int key = 11;
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public string Rights()
    {
        int key = 4;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    public void Title(string value)
    {
        int key = 10;
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public string AuthorText()
    {
        int key = 19;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    public void Rights(string value)
    {
        int key = 4;
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public bool HasValue()
    {
        int key = 19;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        // Reads the entry's bool through ᜀ() instead of its text; the lookup string is built from
        // key 19, as in Author() and AuthorText().
        return entry.ᜀ();
    }

    public void Published(bool value)
    {
        int key = 6;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public string Description()
    {
        int key = 18;
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        return entry.ᜆ();
    }

    public void Format(string value)
    {
        int key = 1;
        if (value == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        XmpValue entry = this.ᜇ(LanvoDex.Actions.PdfNamedAction.b("", key));
        entry.ᜀ(value);
    }

    public sprᩘ Contributors()
    {
        int key = 9;
        // The array is requested through this.ᜀ as XmpArrayType.Seq, not through ᜇ like the other
        // accessors.
        sprᩘ array = this.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), XmpArrayType.Seq);
        return array;
    }

    /// <summary>
    /// All arguments go to the base constructor unchanged.
    /// </summary>
    internal XmpTextStructure(XmpMetadata metadata, XmlNode node, string A_2, string A_3, string A_4, bool A_5)
        : base(metadata, node, A_2, A_3, A_4, A_5)
    {
    }

    protected override void InitializeEntities()
    {
    }
}
