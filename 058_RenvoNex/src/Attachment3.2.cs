/*
 * Pairs a name with a byte array, both freely replaceable, and adds a static check that compares
 * the name, ignoring case, with a key from AttributeKeys.
 */
using System;

internal class Attachment3
{
    private string name;

    private byte[] data;

    public Attachment3(string name, byte[] data)
    {
        this.name = name;
        this.data = data;
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    public byte[] Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }

    /// <summary>
    /// The comparison is ordinal and ignores case. A null attachment or a null Name makes the call
    /// throw.
    /// </summary>
    internal static bool HasResourceName(Attachment3 attachment)
    {
        return attachment.Name.Equals(AttributeKeys.img(SearchScope.ResourceName), StringComparison.OrdinalIgnoreCase);
    }
}
