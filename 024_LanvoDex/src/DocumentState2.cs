/*
 * Holds descriptive metadata for a document: a set of text fields, three timestamps and a
 * LookupTable of settings, each kept as a plain field behind getter and setter methods. No setter
 * validates or copies its argument; each one assigns what it is given, and each getter returns the
 * stored value or reference as is. Fields start as null or DateTime.MinValue and keep those values
 * until a setter runs.
 */
using System;

internal class DocumentState2
{
    #region Members

    /// <summary>
    /// DateTime.MinValue is the starting value for all three timestamps, so a reader cannot tell a
    /// real minimum date from one that was never set.
    /// </summary>
    DateTime modifiedOn = DateTime.MinValue;
    string title = null;
    string author = null;
    string subject = null;
    string keywords2 = null;
    string keywords = null;
    string template = null;
    string creator = null;
    string producer = null;
    string version = null;
    string comments = null;
    DateTime createdOn = DateTime.MinValue;
    DateTime printedOn = DateTime.MinValue;
    /// <summary>
    /// Created per instance with LookupTable(false), so Settings() returns a non-null table unless
    /// SetSettings has been given null.
    /// </summary>
    LookupTable settings = new LookupTable(false);

    #endregion
    #region Properties

    public string Title()
    {
        return this.title;
    }

    public void Author(string value)
    {
        this.title = value;
    }

    public string Author()
    {
        return this.author;
    }

    public void SetAuthor(string value)
    {
        this.author = value;
    }

    public string Subject()
    {
        return this.subject;
    }

    public void Title(string value)
    {
        this.subject = value;
    }

    public string Keywords2()
    {
        return this.keywords2;
    }

    public void SetKeywords2(string value)
    {
        this.keywords2 = value;
    }

    public string Keywords()
    {
        return this.keywords;
    }

    public void SetKeywords(string value)
    {
        this.keywords = value;
    }

    public string Template()
    {
        return this.template;
    }

    public void Template(string value)
    {
        this.template = value;
    }

    public string Creator()
    {
        return this.creator;
    }

    public void Language(string value)
    {
        this.creator = value;
    }

    public string Producer()
    {
        return this.producer;
    }

    public void SetProducer(string value)
    {
        this.producer = value;
    }

    public string Version()
    {
        return this.version;
    }

    public void SetVersion(string value)
    {
        this.version = value;
    }

    public string Comments()
    {
        return this.comments;
    }

    public void SetComments(string value)
    {
        this.comments = value;
    }

    public DateTime CreatedOn()
    {
        return this.createdOn;
    }

    public void SetCreatedOn(DateTime value)
    {
        this.createdOn = value;
    }

    public DateTime ModifiedOn()
    {
        return this.modifiedOn;
    }

    public void SetModifiedOn(DateTime value)
    {
        this.modifiedOn = value;
    }

    public DateTime PrintedOn()
    {
        return this.printedOn;
    }

    public void SetPrintedOn(DateTime value)
    {
        this.printedOn = value;
    }

    /// <summary>
    /// Returns the stored table itself, not a copy, so changes made through it change this object's
    /// settings.
    /// </summary>
    public LookupTable Settings()
    {
        return this.settings;
    }

    /// <summary>
    /// Replaces the table reference outright; null is accepted, and later Settings() calls then
    /// return null.
    /// </summary>
    public void SetSettings(LookupTable value)
    {
        this.settings = value;
    }

    #endregion
}
