/*
 * Holds a document's descriptive strings, three dates and an encryption DescriptorMap. Each sits
 * behind a Get/Set pair that stores or returns the value as given, with no validation or
 * conversion. Fields keep their initial values until a setter runs, and setters may be called in
 * any order.
 */
using System;

/// <summary>
/// Holds the descriptive metadata of a document.
/// </summary>
internal class DocumentProperties
{
    /// <summary>
    /// String fields start as null, so each getter returns null until its setter has run.
    /// </summary>
    private string title;
    private string author;
    private string subject;
    private string keywords;
    private string creator;
    private string producer;
    private string creationTool;
    private string language;
    private string format;
    private string comments;
    /// <summary>
    /// Dates start at DateTime.MinValue, so a getter returns that value for any date that was never
    /// set.
    /// </summary>
    private DateTime createdDate = DateTime.MinValue;
    /// <summary>
    /// Starts as a new DescriptorMap built with false, so GetEncryption returns that map rather
    /// than nothing before any call to SetEncryption.
    /// </summary>
    private DescriptorMap encryption = new DescriptorMap(false);
    private DateTime modifiedDate = DateTime.MinValue;
    private DateTime releaseDate = DateTime.MinValue;

    public DocumentProperties()
    {
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetAuthor()
    {
        return author;
    }

    public void SetAuthor(string value)
    {
        author = value;
    }

    public string GetSubject()
    {
        return subject;
    }

    public void SetSubject(string value)
    {
        subject = value;
    }

    public string GetKeywords()
    {
        return keywords;
    }

    public void SetKeywords(string value)
    {
        keywords = value;
    }

    public string GetCreator()
    {
        return creator;
    }

    public void SetCreator(string value)
    {
        creator = value;
    }

    public string GetProducer()
    {
        return producer;
    }

    public void SetProducer(string value)
    {
        producer = value;
    }

    public string GetCreationTool()
    {
        return creationTool;
    }

    public void SetCreationTool(string value)
    {
        creationTool = value;
    }

    public string GetLanguage()
    {
        return language;
    }

    public void SetLanguage(string value)
    {
        language = value;
    }

    public string GetFormat()
    {
        return format;
    }

    public void SetFormat(string value)
    {
        format = value;
    }

    public string GetComments()
    {
        return comments;
    }

    public void SetComments(string value)
    {
        comments = value;
    }

    /// <summary>
    /// The modified, created and release dates are independent, and no setter checks them against
    /// the others.
    /// </summary>
    public DateTime GetModifiedDate()
    {
        return modifiedDate;
    }

    public void SetModifiedDate(DateTime value)
    {
        modifiedDate = value;
    }

    public DateTime GetCreatedDate()
    {
        return createdDate;
    }

    public void SetCreatedDate(DateTime value)
    {
        createdDate = value;
    }

    public DateTime GetReleaseDate()
    {
        return releaseDate;
    }

    public void SetReleaseDate(DateTime value)
    {
        releaseDate = value;
    }

    public DescriptorMap GetEncryption()
    {
        return encryption;
    }

    /// <summary>
    /// Replaces the map created at construction with the given value.
    /// </summary>
    public void SetEncryption(DescriptorMap value)
    {
        encryption = value;
    }
}
