/*
 * Holds a required name plus a location and an alias that can be changed later but never set to
 * null. The constructor assigns location and alias through their setters, so the same null checks
 * apply at construction.
 */
using System;
using WelriTec;

internal class ResourceLocator
{
    private readonly string name = "";
    private string location = "";
    private string alias = "";

    public ResourceLocator(string name, string location, string alias)
    {
        if (name == null)
        {
            throw new ArgumentNullException(BookmarkStart.b(@"info", 0x11));
        }

        this.name = name;
        Location = location;
        Alias = alias;
    }

    public string Name
    {
        get { return this.name; }
    }

    public string Location
    {
        get { return this.location; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(BookmarkStart.b(@"value", 0));

            this.location = value;
        }
    }

    public string Alias
    {
        get { return this.alias; }
        set
        {
            if (value == null)
                throw new ArgumentNullException(BookmarkStart.b(@"value", 0x13));

            this.alias = value;
        }
    }

    /// <summary>
    /// All fields are strings, which are immutable, so the member-wise copy shares no state that
    /// can change.
    /// </summary>
    internal ResourceLocator Clone()
    {
        return (ResourceLocator)this.MemberwiseClone();
    }
}
