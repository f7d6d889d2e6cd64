/*
 * Holds a document's creation time, modification time and revision. Each setter also writes its
 * value into a PdfDictionary under a key from PdfNamedAction.b, and the IMetadataSource member
 * returns that dictionary.
 */
using LanvoDex.Actions;
using System;

internal class DocumentInfo : IMetadataSource
{ 

    private DateTime createdAt = DateTime.Now;
    private DateTime modifiedAt = DateTime.Now;
    private PdfDictionary dictionary = new PdfDictionary();

    /// <summary>
    /// The field initializers set only the fields, so the setters run again here to put both times
    /// into the dictionary.
    /// </summary>
    public DocumentInfo()
    {
        this.CreatedAt(DateTime.Now);
        this.ModifiedAt(DateTime.Now);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime CreatedAt()
    {
        return this.createdAt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void CreatedAt(System.DateTime value)
    {
        this.createdAt = value;
        this.dictionary.fva(PdfNamedAction.b("", 19), value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime ModifiedAt()
    {
        return this.modifiedAt;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ModifiedAt(System.DateTime value)
    {
        this.modifiedAt = value;
        this.dictionary.fva(PdfNamedAction.b("", 7), value);
    }

    private int revision;

    [System.Runtime.CompilerServices.SpecialName]
    internal int Revision()
    {
        return this.revision;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRevision(int value)
    {
        // The dictionary is written only when the value changes; because revision starts at 0,
        // SetRevision(0) on a new instance adds no entry.
        if (this.revision != value)
        {
            this.revision = value;
            this.dictionary.fva(PdfNamedAction.b("", 7), this.revision);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    IPdfPrimitive IMetadataSource.__n6b86b273ff34fce19d6b804e()
    {
        return this.dictionary;
    }
}
