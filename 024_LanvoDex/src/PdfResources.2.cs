/*
 * Holds an ActionList and a PdfResourceDictionary built on the writer context. Write emits
 * key/value pairs through actx between acub and acuc, framed by akci(this) and akcj. The action
 * list and the dictionary entries are written only after that object is closed.
 */
using LanvoDex.Actions;

internal class PdfResources : PdfObject
{
    private PdfResourceDictionary resourceDictionary;

    internal PdfResources(PdfWriterContext context)
        : base(context)
    {
        nuh = context;
        asix = new ActionList(context);
        resourceDictionary = new PdfResourceDictionary(context);
    }

    public override void Write(ContentWriter writer)
    {
        string typeKey = PdfNamedAction.b("\nনᘷᰃᤪ", 16);
        string typeValue = PdfNamedAction.b("\n নᄚᰚᔐᤊ慣捘摬汭灯", 16);

        writer.akci(this);
        writer.acub();
        writer.actx(typeKey, typeValue);
        writer.actx(PdfNamedAction.b("", 16), asix.nul());
        // The two extra pairs are written only when the dictionary has content.
        if (!resourceDictionary.IsEmpty())
        {
            writer.actx(PdfNamedAction.b("", 16), PdfNamedAction.b("", 16));
            writer.actx(PdfNamedAction.b("", 16), resourceDictionary.Content());
        }
        writer.acuc();
        writer.akcj();
        asix.Write(writer);
        resourceDictionary.WriteEntries(writer);
    }

    internal ActionList Appearance
    {
        get
        {
            return asix;
        }
    }

    internal PdfResourceDictionary Highlight
    {
        get
        {
            return resourceDictionary;
        }
    }
}
