/*
 * Holds a document's summary fields as a plain property bag: ten strings, such as title, author
 * and company, plus created, modified and printed times. Each getter and setter reads or writes
 * its own field directly, with no validation or change tracking, so any string may stay null.
 */
using System;

internal class DocumentProperties
{
    #region Properties

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    public string Keywords
    {
        get { return keywords; }
        set { keywords = value; }
    }

    public string Author
    {
        get { return author; }
        set { author = value; }
    }

    public string Comments
    {
        get { return comments; }
        set { comments = value; }
    }

    public string Category
    {
        get { return category; }
        set { category = value; }
    }

    public string Manager
    {
        get { return manager; }
        set { manager = value; }
    }

    public string Company
    {
        get { return company; }
        set { company = value; }
    }

    public string Revision
    {
        get { return revision; }
        set { revision = value; }
    }

    public string Template
    {
        get { return template; }
        set { template = value; }
    }

    public DateTime CreatedOn
    {
        get { return createdOn; }
        set { createdOn = value; }
    }

    public DateTime ModifiedOn
    {
        get { return modifiedOn; }
        set { modifiedOn = value; }
    }

    public DateTime PrintedOn
    {
        get { return printedOn; }
        set { printedOn = value; }
    }
    #endregion

    #region Fields

    private string title;
    private string subject;
    private string author;
    private string keywords;
    private string comments;
    private string category;
    private string manager;
    private string company;
    private string revision;
    private string template;
    /// <summary>
    /// The dates start at DateTime.MinValue, which is also the value a DateTime field would get
    /// without an initializer; the string fields start null.
    /// </summary>
    private DateTime createdOn = DateTime.MinValue;
    private DateTime modifiedOn = DateTime.MinValue;
    private DateTime printedOn = DateTime.MinValue;
    #endregion
}
