/*
 * Stores a key string, a value string and a boolean flag that are set at construction and read
 * back through GetKey, GetValue and GetFlag.
 */
using System;

internal class NamedFlag : ICloneable
{
    private string _property;
    private string _hash;
    bool _sharedStringReference;
    // should not create with this ctor
    private NamedFlag()
    {
    }

    /// <summary>
    /// Both strings are required, and a null for either throws ArgumentNullException, so GetKey and
    /// GetValue never return null.
    /// </summary>
    public NamedFlag(string property, string hash)
    {
        if (property == null)
            throw new ArgumentNullException("property");

        if (hash == null)
            throw new ArgumentNullException("hash");

        _property = property;
        _hash = hash;
    }

    /// <summary>
    /// The two-argument constructor leaves the flag at its default of false.
    /// </summary>
    public NamedFlag(string property, string hash, bool referencedToSharedString)
        : this(property, hash)
    {
        _sharedStringReference = referencedToSharedString;
    }

    #region Properties Members

    public string GetKey()
    {
        return _property;
    }

    public string GetValue()
    {
        return _hash;
    }

    public bool GetFlag()
    {
        return _sharedStringReference;
    }
    #endregion

    #region ICloneable Members

    public object Clone()
    {
        return MemberwiseClone();
    }

    #endregion
};
