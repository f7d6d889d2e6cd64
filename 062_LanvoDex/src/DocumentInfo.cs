/*
 * Stores a document's descriptive fields, five strings and two dates, and writes them out as one
 * object through a CrossReferenceWriter. Write records the object's offset, writes a delimiter,
 * optionally writes a reference to the owner's metadata, and writes each field in a fixed order
 * under a key from PdfNamedAction.DecryptString. It ends with a separator and the cross-reference
 * header.
 */
using System;
using LanvoDex.Actions;

internal class DocumentInfo : PdfObject2
{
    private string title;
    private string author;
    private string subject;
    private string creator;
    private string producer;
    /// <summary>
    /// Dates that are never set keep DateTime's default, DateTime.MinValue, and Write still writes
    /// them.
    /// </summary>
    private DateTime creationDate;
    private DateTime modificationDate;

    public DocumentInfo(FontContext2 context) :
        base(context)
    {}

    public string Title
    {
        get
        {
            return title;
        }
        set
        {
            title = value;
        }
    }

    public string Author
    {
        get
        {
            return author;
        }
        set
        {
            author = value;
        }
    }

    public string Subject
    {
        get
        {
            return subject;
        }
        set
        {
            subject = value;
        }
    }

    public string Creator
    {
        get
        {
            return creator;
        }
        set
        {
            creator = value;
        }
    }

    public DateTime CreationDate
    {
        get
        {
            return creationDate;
        }
        set
        {
            creationDate = value;
        }
    }

    public DateTime ModificationDate
    {
        get
        {
            return modificationDate;
        }
        set
        {
            modificationDate = value;
        }
    }

    /// <summary>
    /// Unlike the other properties this one is internal, so only code in the same assembly can set
    /// the producer.
    /// </summary>
    internal string Producer
    {
        get
        {
            return producer;
        }
        set
        {
            producer = value;
        }
    }

    public override void Write(CrossReferenceWriter writer)
    {
        // The offset is recorded before anything is written, so it marks where this object starts
        // in the output.
        writer.RecordObjectOffset(this);
        writer.WriteDelimiter();
        if (owner.Metadata != null)
        {
            // The metadata is attached to this object before the reference to it is written. When
            // metadata exists, the writer must be a PdfFileStreamWriter, or the cast throws
            // InvalidCastException.
            owner.Metadata.Attach(this);
            ((PdfFileStreamWriter)writer).WriteReference(owner.Metadata);
        }
        writer.WriteUnicodeString(PdfNamedAction.DecryptString("", 5), title);
        writer.WriteUnicodeString(PdfNamedAction.DecryptString("", 5), author);
        writer.WriteUnicodeString(PdfNamedAction.DecryptString("", 5), subject);
        writer.WriteUnicodeString(PdfNamedAction.DecryptString("", 5), creator);
        writer.WriteUnicodeString(PdfNamedAction.DecryptString("", 5), producer);
        writer.WriteDate(PdfNamedAction.DecryptString("", 5), creationDate);
        writer.WriteDate(PdfNamedAction.DecryptString("", 5), modificationDate);
        writer.WriteSeparator();
        writer.WriteXrefHeader();
    }
}
