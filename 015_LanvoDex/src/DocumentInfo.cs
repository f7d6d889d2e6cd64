/*
 * Holds document metadata (title, author, subject, keywords, creator and two dates) and writes it
 * as one object through an XrefWriter. WriteTo2 records the object with the writer and opens it.
 * When the context has a Fallback, it hands this instance to it and installs it as the writer's
 * text encoder. It then writes the five strings and the two dates in a fixed order and closes the
 * object.
 */
using System;
using LanvoDex.Actions;

internal partial class DocumentInfo : NamedResource
{
    public DocumentInfo(RenderContext renderContext)
        : base(renderContext)
    {
    }

    public string Title
    {
        get { return pom; }
        set { pom = value; }
    }

    public string Author
    {
        get { return pon; }
        set { pon = value; }
    }

    public string Subject
    {
        get { return poo; }
        set { poo = value; }
    }

    public string Keywords
    {
        get { return pop; }
        set { pop = value; }
    }

    public DateTime CreationDate
    {
        get { return por; }
        set { por = value; }
    }

    public DateTime ModificationDate
    {
        get { return pot; }
        set { pot = value; }
    }

    internal string Creator
    {
        get { return poq; }
        set { poq = value; }
    }

    public override void WriteTo2(XrefWriter writer)
    {
        writer.RecordObject(this);
        writer.WriteStartObject();
        // When there is no Fallback, the writer keeps whatever TextEncoder it already had for the
        // strings below.
        if (context.Fallback != null)
        {
            context.Fallback.__n4523540f1504cd17100c4835(this);
            writer.TextEncoder = context.Fallback;
        }
        writer.WriteUnicodeString(PdfNamedAction.b("", 8), pom);
        writer.WriteUnicodeString(PdfNamedAction.b("", 8), pon);
        writer.WriteUnicodeString(PdfNamedAction.b("", 8), poo);
        writer.WriteUnicodeString(PdfNamedAction.b("", 8), pop);
        // Creator, stored in poq, is written after the keywords and before both dates.
        writer.WriteUnicodeString(PdfNamedAction.b("", 8), poq);
        writer.WriteDate(PdfNamedAction.b("", 8), por);
        writer.WriteDate(PdfNamedAction.b("", 8), pot);
        // WriteEndObject closes the object opened by WriteStartObject, and WriteEnd follows it as
        // the last call.
        writer.WriteEndObject();
        writer.WriteEnd();
    }
}
