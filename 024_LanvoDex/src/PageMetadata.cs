/*
 * Holds a page's created time, modified time and revision in fields and copies each change into a
 * PdfDictionary, which GetBrush returns. Because the dictionary is written only by the property
 * setters, the constructor's property assignments are what first put the two dates into it.
 */
using System;
internal class PageMetadata : IBrushProvider
{
    private int revision;

    private DateTime createdTime;

    private DateTime modifiedTime;

    private PdfDictionary dictionary;

    public PageMetadata()
    {
        createdTime = DateTime.Now;
        modifiedTime = DateTime.Now;
        dictionary = new PdfDictionary();
        // Going through the setters, not just the fields, writes both date entries.
        CreatedTime = DateTime.Now;
        ModifiedTime = DateTime.Now;
    }

    public DateTime CreatedTime
    {
        get
        {
            return createdTime;
        }
        set
        {
            createdTime = value;
            dictionary.SetDate(LanvoDex.Actions.PdfNamedAction.b("", 16), value);
        }
    }

    public DateTime ModifiedTime
    {
        get
        {
            return modifiedTime;
        }
        set
        {
            modifiedTime = value;
            dictionary.SetDate(LanvoDex.Actions.PdfNamedAction.b("", 11), value);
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
            // Revision starts at 0, so setting 0 first never adds an entry.
            if (revision == value)
            {
                return;
            }

            revision = value;
            dictionary.SetInteger(LanvoDex.Actions.PdfNamedAction.b("", 17), revision);
        }
    }

    /// <summary>
    /// Returns the same dictionary the setters keep writing to.
    /// </summary>
    PdfObject IBrushProvider.GetBrush()
    {
        return dictionary;
    }
}
