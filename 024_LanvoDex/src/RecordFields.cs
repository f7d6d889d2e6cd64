/*
 * Holds nine free-text values and three timestamps for one record; every property passes its value
 * straight to or from a private field with no validation, trimming or change tracking.
 */
using System;

internal class RecordFields
{
    /// <summary>
    /// The string fields start as null until a caller sets them, and the setters accept null or
    /// empty text, so readers must handle null.
    /// </summary>
    private string title;
    private string subtitle;
    private string author;
    private string summary;
    private string category;
    private string tags;
    private string notes;
    private string keywords;
    private string remarks;
    /// <summary>
    /// DateTime is a value type and cannot be null, so MinValue marks a date that was never
    /// assigned; a caller can compare against it to detect that case.
    /// </summary>
    private DateTime createdOn = DateTime.MinValue;
    private DateTime modifiedOn = DateTime.MinValue;
    private DateTime publishedOn = DateTime.MinValue;

    public string Title
    {
        get
        {
            return this.title;
        }
        set
        {
            this.title = value;
        }
    }

    public string Subtitle
    {
        get
        {
            return this.subtitle;
        }
        set
        {
            this.subtitle = value;
        }
    }

    public string Author
    {
        get
        {
            return this.author;
        }
        set
        {
            this.author = value;
        }
    }

    public string Summary
    {
        get
        {
            return this.summary;
        }
        set
        {
            this.summary = value;
        }
    }

    public string Category
    {
        get
        {
            return this.category;
        }
        set
        {
            this.category = value;
        }
    }

    public string Tags
    {
        get
        {
            return this.tags;
        }
        set
        {
            this.tags = value;
        }
    }

    public string Notes
    {
        get
        {
            return this.notes;
        }
        set
        {
            this.notes = value;
        }
    }

    public string Keywords
    {
        get
        {
            return this.keywords;
        }
        set
        {
            this.keywords = value;
        }
    }

    public string Remarks
    {
        get
        {
            return this.remarks;
        }
        set
        {
            this.remarks = value;
        }
    }

    /// <summary>
    /// No rule ties the three dates together: ModifiedOn may be earlier than CreatedOn, and each
    /// value's Kind is kept exactly as given.
    /// </summary>
    public DateTime CreatedOn
    {
        get
        {
            return this.createdOn;
        }
        set
        {
            this.createdOn = value;
        }
    }

    public DateTime ModifiedOn
    {
        get
        {
            return this.modifiedOn;
        }
        set
        {
            this.modifiedOn = value;
        }
    }

    /// <summary>
    /// Reading PublishedOn before any assignment returns MinValue, not the current time.
    /// </summary>
    public DateTime PublishedOn
    {
        get
        {
            return this.publishedOn;
        }
        set
        {
            this.publishedOn = value;
        }
    }
}
