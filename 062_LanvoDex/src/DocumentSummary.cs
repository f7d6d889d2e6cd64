using System;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

/// <summary>
/// This class holds various information about the document including the
/// creation date, modification date and date last printed.
/// </summary>
internal class DocumentSummary
{
    /// <summary>
    /// Gets the document's title.
    /// </summary>
    /// <value>String containing the document's title.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Title() { return title; }

    /// <summary>
    /// Sets the document's title.
    /// </summary>
    /// <value>String containing the document's title.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Title(string value) { title = value; }

    /// <summary>
    /// Gets the document's author.
    /// </summary>
    /// <value>String containing the author's name.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Author() { return author; }

    /// <summary>
    /// Sets the document's author.
    /// </summary>
    /// <value>String containing the author's name.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Author(string value) { author = value; }

    /// <summary>
    /// Gets subject of file.
    /// </summary>
    /// <value>String containing the file's subject.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Subject() { return subject; }

    /// <summary>
    /// Sets subject of file.
    /// </summary>
    /// <value>String containing the file's subject.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Subject(string value) { subject = value; }

    /// <summary>
    /// Gets keywords for file.
    /// </summary>
    /// <value>String containing the file's keywords.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Keywords() { return keywords; }

    /// <summary>
    /// Sets keywords for file.
    /// </summary>
    /// <value>String containing the file's keywords.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Keywords(string value) { keywords = value; }

    /// <summary>
    /// Gets comments about the document.
    /// </summary>
    /// <value>String containing comments.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Comments() { return comments; }

    /// <summary>
    /// Sets comments about the document.
    /// </summary>
    /// <value>String containing comments.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Comments(string value) { comments = value; }

    /// <summary>
    /// Gets the document's category.
    /// </summary>
    /// <value>String containing the file's category.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Category() { return category; }

    /// <summary>
    /// Sets the document's category.
    /// </summary>
    /// <value>String containing the file's category.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Category(string value) { category = value; }

    /// <summary>
    /// Gets the document's manager.
    /// </summary>
    /// <value>String containing the manager's name.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Manager() { return manager; }

    /// <summary>
    /// Sets the document's manager.
    /// </summary>
    /// <value>String containing the manager's name.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Manager(string value) { manager = value; }

    /// <summary>
    /// Gets the document's company.
    /// </summary>
    /// <value>String containing the company name.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Company() { return company; }

    /// <summary>
    /// Sets the document's company.
    /// </summary>
    /// <value>String containing the company name.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Company(string value) { company = value; }

    /// <summary>
    /// Gets file's template.
    /// </summary>
    /// <value>String containing the file's template.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Template() { return template; }

    /// <summary>
    /// Sets file's template.
    /// </summary>
    /// <value>String containing the file's template.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Template(string value) { template = value; }

    /// <summary>
    /// Gets the revision number.
    /// </summary>
    /// <value>String containing the file's revision number.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public string get_Revision() { return revision; }

    /// <summary>
    /// Sets the revision number.
    /// </summary>
    /// <value>String containing the file's revision number.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Revision(string value) { revision = value; }

    /// <summary>
    /// Gets the creation date. The default value is DateTime.MinValue.
    /// </summary>
    /// <value>Date when the document was initially created.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime get_Created() { return created; }

    /// <summary>
    /// Sets the creation date. The default value is DateTime.MinValue.
    /// </summary>
    /// <value>Date when the document was initially created.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Created(DateTime value) { created = value; }

    /// <summary>
    /// Gets the modification date. The default value is DateTime.MinValue.
    /// </summary>
    /// <value>Date when the document was last modified.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime get_Modified() { return modified; }

    /// <summary>
    /// Sets the modification date. The default value is DateTime.MinValue.
    /// </summary>
    /// <value>Date when the document was last modified.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Modified(DateTime value) { modified = value; }

    /// <summary>
    /// Gets the date when the document was last printed.
    /// The default value is DateTime.MinValue.
    /// </summary>
    /// <value>Date when the document was last printed.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public DateTime get_Printed() { return printed; }

    /// <summary>
    /// Sets the date when the document was last printed.
    /// The default value is DateTime.MinValue.
    /// </summary>
    /// <value>Date when the document was last printed.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Printed(DateTime value) { printed = value; }

    /// <summary>
    /// Gets the document's options.
    /// </summary>
    /// <value>Document options.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public sprᴡ get_Options() { return options; }

    /// <summary>
    /// Sets the document's options.
    /// </summary>
    /// <value>Document options.</value>
    [System.Runtime.CompilerServices.SpecialName]
    public void set_Options(sprᴡ value) { options = value; }
    /// <summary>
    /// The string fields stay null until they are set, and the getters return them without any
    /// default.
    /// </summary>
    string title;
    string author;
    string subject;
    string keywords;
    string comments;
    string category;
    string manager;
    string company;
    string template;
    string revision;
    /// <summary>
    /// DateTime.MinValue marks a date that has not been set, so callers can compare against it.
    /// </summary>
    System.DateTime modified = DateTime.MinValue;
    /// <summary>
    /// A new instance is built with false, so every summary starts with its own options object.
    /// </summary>
    sprᴡ options = new sprᴡ(false);
    System.DateTime created = DateTime.MinValue;
    System.DateTime printed = DateTime.MinValue;
}

#pragma warning restore 1591
