using System;
using RenvoNex.Implementation.Messages;

/// <summary>
/// Holds one header's name with its raw, undecoded bytes; the array is stored as given, so later
/// changes by the caller show through Data.
/// </summary>
internal class MailHeader
{
    string _name;
    byte[] _value;

    public MailHeader(string name, byte[] value)
    {
        _name = name;
        _value = value;
    }

    public string Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }
    public byte[] Data
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
        }
    }

    /// <summary>
    /// Name match ignores case, so "content-type" and "Content-Type" both count; a null Name
    /// throws.
    /// </summary>
    internal static bool IsContentType(MailHeader source)
    {
        return source.Name.Equals(HeaderNames.GetName(MailHeaderID.ContentType), StringComparison.OrdinalIgnoreCase);
    }
}
