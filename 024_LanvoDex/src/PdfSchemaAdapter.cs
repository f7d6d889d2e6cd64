/*
 * Exposes a PDF XMP schema over an XmpMetadata: it reports its schema type, supplies a prefix and
 * namespace URI, and offers get/set pairs for three string values. Each accessor builds a key by
 * calling PdfNamedAction.b on one shared string with an index, passes that key to ᜆ, then reads
 * through ᜆ() or writes through ᜀ on the returned sprḼ.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.Xmp;

internal class PdfSchemaAdapter : XmpSchema
{
    [System.Runtime.CompilerServices.SpecialName]
    public override XmpSchemaType SchemaType()
    {
        return XmpSchemaType.PDFSchema;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string Prefix()
    {
        // Prefix and namespace URI come from the same source string, differing only in the index
        // argument (16 versus 2).
        return PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 16);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string NamespaceUri()
    {
        return PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 2);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public String GetStoredValue()
    {
        sprḼ ps = ᜆ(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 9));
        return ps.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetStoredValue(String value)
    {
        // Null is rejected before ᜆ is called, so this method does no lookup on failure; the
        // exception's parameter name is the same key text used for the lookup below.
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 18));

        sprḼ ps = ᜆ(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 18));
        ps.ᜀ(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public String GetTitle()
    {
        sprḼ ps = ᜆ(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 15));
        return ps.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTitle(String value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 7));

        sprḼ ps = ᜆ(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 7));
        ps.ᜀ(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public String GetAuthor()
    {
        sprḼ ps = ᜆ(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 13));
        return ps.ᜆ();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAuthor(String value)
    {
        if (value == null)
            throw new ArgumentNullException(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 19));

        sprḼ ps = ᜆ(PdfNamedAction.b("汦汰几极汴氦氼汸氨汄氰汔氼氀汬氼汸汪汆決", 19));
        ps.ᜀ(value);
    }

    protected internal PdfSchemaAdapter(XmpMetadata metadata)
        : base(metadata)
    {
    }
}
