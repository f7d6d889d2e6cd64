using System;
using System.Collections;
using WelriTec;

internal class ListEntry2
{
    private string name;
    private string target;
    private bool enabled;
    private readonly System.Collections.ArrayList items = new System.Collections.ArrayList();

    internal ListEntry2(string name, System.Collections.ArrayList items, string target)
    {
        this.name = name;
        // The caller's list is stored directly, so later changes to it on either side show through
        // Items; the field initialiser's empty list is replaced.
        this.items = items;
        this.target = target;
    }

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    internal string Name
    {
        get { return this.name; }
        set { this.name = value; }
    }

    /// <summary>
    /// Gets the name up to the first '?'.
    /// </summary>
    internal string ShortName
    {
        // Split always returns at least one element, so index 0 is safe even with no '?'; the
        // whole name is used then.
        get { return HtmlEntityDecoder.Decode(this.name).Split('?')[0]; }
    }

    internal string Target
    {
        get { return this.target; }
        set { this.target = value; }
    }

    /// <summary>
    /// Gets the items.
    /// </summary>
    internal System.Collections.ArrayList Items
    {
        get { return this.items; }
    }

    /// <summary>
    /// Determines whether the name does not start with the reserved prefix.
    /// </summary>
    internal bool HasNoPrefix
    {
        // Throws if name is null.
        get { return !this.name.StartsWith(BookmarkStart.b("⨈", 2)); }
    }

    internal bool IsEnabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

}
