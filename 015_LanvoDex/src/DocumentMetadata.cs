/*
 * Holds a creation date, a modification date and a revision number, and mirrors each into a PDF
 * object dictionary that IProvider2.Content exposes. Each setter updates the field and the
 * dictionary together.
 */
using LanvoDex.Graphics;
using System;
using LanvoDex;
using LanvoDex.Actions;

class DocumentMetadata : IProvider2
{
    private int revision;

    private DateTime creationDate = DateTime.Now;

    private DateTime modificationDate = DateTime.Now;

    private PdfObjectDictionary dictionary = new PdfObjectDictionary();

    /// <summary>
    /// The dates are set again through the properties so that the dictionary receives them; the
    /// field initializers alone write nothing there.
    /// </summary>
    public DocumentMetadata()
    {
        CreationDate = DateTime.Now;

        ModificationDate = DateTime.Now;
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

            dictionary.SetDate(PdfNamedAction.b("", 2), value);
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

            dictionary.SetDate(PdfNamedAction.b("", 7), value);
        }
    }

    internal int Revision
    {
        get
        {
            return revision;
        }
        set
        {
            // Only a changed value is written, so revision 0 reaches the dictionary only after it
            // is set to another number and back.
            if (revision != value)
            {
                revision = value;
                dictionary.SetInteger(PdfNamedAction.b("", 7), revision);
            }
        }
    }

    IEnabledState IProvider2.Content
    {
        get
        {
            return dictionary;
        }
    }
}
