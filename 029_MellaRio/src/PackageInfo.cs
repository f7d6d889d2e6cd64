/*
 * Mutable record of descriptive settings, with one getter method and one setter method per field
 * in place of C# properties. Setters store the given value as is, with no checks, so strings and
 * the version may be null or empty. Unset fields keep their defaults: null for references and
 * false for the two flags. No field depends on another, so setters can run in any order and the
 * class keeps no invariants of its own.
 */
using System;

internal class PackageInfo
{
    /// <summary>
    /// Typed by ChoiceKind; the accessors store and return it unchanged.
    /// </summary>
    private ChoiceKind descriptor;

    private string title;

    private string location;

    private string alias;

    private bool enabled;

    /// <summary>
    /// Holds a TableStyle value despite the field name; the accessors simply pass it through.
    /// </summary>
    private TableStyle dependencies;

    private bool hidden;

    /// <summary>
    /// System.Version from the using directive; null until SetVersion is called.
    /// </summary>
    private Version version;

    private string author;

    private string description;

    private string copyright;

    private string tag;

    private string comment;

    private string notes;

    public ChoiceKind Descriptor()
    {
        return descriptor;
    }

    public void SetDescriptor(ChoiceKind value)
    {
        descriptor = value;
    }

    public string Title()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string Location()
    {
        return location;
    }

    public void SetLocation(string value)
    {
        location = value;
    }

    public string Alias()
    {
        return alias;
    }

    public void SetAlias(string value)
    {
        alias = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public TableStyle Dependencies()
    {
        return dependencies;
    }

    public void SetDependencies(TableStyle value)
    {
        dependencies = value;
    }

    public bool IsHidden()
    {
        return hidden;
    }

    public void SetHidden(bool value)
    {
        hidden = value;
    }

    public Version Version()
    {
        return version;
    }

    public void SetVersion(Version value)
    {
        version = value;
    }

    public string Author()
    {
        return author;
    }

    public void SetAuthor(string value)
    {
        author = value;
    }

    public string Description()
    {
        return description;
    }

    public void SetDescription(string value)
    {
        description = value;
    }

    public string Copyright()
    {
        return copyright;
    }

    public void SetCopyright(string value)
    {
        copyright = value;
    }

    public string Tag()
    {
        return tag;
    }

    public void SetTag(string value)
    {
        tag = value;
    }

    public string Comment()
    {
        return comment;
    }

    public void SetComment(string value)
    {
        comment = value;
    }

    public string Notes()
    {
        return notes;
    }

    public void SetNotes(string value)
    {
        notes = value;
    }
}
