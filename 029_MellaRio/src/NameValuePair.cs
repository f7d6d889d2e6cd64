/*
 * Holds a required name and value string plus an enabled flag, all set only at construction.
 */
using System;
using System.Runtime.CompilerServices;

internal class NameValuePair : ICloneable
{
    private string name;
    private string value;
    private bool enabled;

    private NameValuePair()
    {
    }

    /// <summary>
    /// Both strings must be non-null; enabled stays false unless the three-argument constructor
    /// sets it.
    /// </summary>
    public NameValuePair(string name, string value)
    {
        if (name == null)
        {
            throw new ArgumentNullException("partUri");
        }
        if (value == null)
        {
            throw new ArgumentNullException("relationshipType");
        }
        this.name = name;
        this.value = value;
    }

    public NameValuePair(string name, string value, bool enabled)
        : this(name, value)
    {
        this.enabled = enabled;
    }

    [SpecialName]
    public string GetName()
    {
        return name;
    }

    [SpecialName]
    public string GetValue()
    {
        return value;
    }

    [SpecialName]
    public bool IsEnabled()
    {
        return enabled;
    }

    /// <summary>
    /// A memberwise copy suffices because the fields are two strings and a bool.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
