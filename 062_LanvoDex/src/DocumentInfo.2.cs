/*
 * Keeps creation and modification times and a revision number in fields and mirrors each into a
 * PdfDictionary, which GetElement returns as this object's PDF form. Every setter writes its field
 * and then the matching dictionary entry, so the two agree only while changes go through the
 * setters.
 */
using System;

internal class DocumentInfo : IPdfWrapper
{
    private int revision;
    private System.DateTime created = System.DateTime.Now;
    private System.DateTime modified = System.DateTime.Now;
    private PdfDictionary dictionary = new PdfDictionary();

    public DocumentInfo() 
    {
        // The field initializers alone write nothing to the dictionary. These setter calls are
        // what put both date entries into it.
        this.Created(System.DateTime.Now);
        this.Modified(System.DateTime.Now);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DateTime Created()
    {
        return this.created;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Created(DateTime value)
    {
        this.created = value;
        this.dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85e79",1), value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DateTime Modified()
    {
        return this.modified;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Modified(DateTime value)
    {
        this.modified = value;
        this.dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f8d",11), value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int Revision()
    {
        return this.revision;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Revision(int value)
    {
        // The revision starts at 0, so Revision(0) on a new instance returns here and no revision
        // entry is ever added. Only a value that differs from the current one is written.
        if (this.revision == value)
        {
            return;
        }

        this.revision = value;
        this.dictionary.SetProperty(LanvoDex.Actions.PdfNamedAction.DecryptString("0x85f50",13), this.revision);
    }

    /// <summary>
    /// Returns the live dictionary, so later setter calls still show up in an element that was
    /// already handed out.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    PdfObject IPdfWrapper.GetElement()
    {
        return this.dictionary;
    }
}
