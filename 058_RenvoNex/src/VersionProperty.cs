/*
 * Represents the VERSION calendar property. Its text splits at the first ';' into Version and
 * Value, and it is rebuilt from those two parts when serialized.
 */
using System;
using System.Text;

internal class VersionProperty : CalendarProperty
{
    public static readonly VersionProperty Default;

    private string _version;
    private string _value;

    public VersionProperty()
        : base("VERSION")
    {
    }

    public VersionProperty(NamedNodeList parameters, string value)
        : base("VERSION", parameters)
    {
        // "1.0;2.0" gives Version "1.0" and Value "2.0", while text without ';' leaves Version
        // null. The value must not be null, since IndexOf would throw.
        if (value.IndexOf(';') >= 0)
        {
            _version = value.Substring(0, value.IndexOf(';'));
            _value = value.Substring(value.IndexOf(';') + 1);
        }
        else
            _value = value;
    }

    public VersionProperty(string version, string value)
        : base("VERSION")
    {
        _version = version;
        _value = value;
    }

    public VersionProperty(NamedNodeList parameters, string version, string value)
        : base("VERSION", parameters)
    {
        _version = version;
        _value = value;
    }

    public string Value
    {
        get { return _value; }
        set { _value = value; }
    }

    public string Version
    {
        get { return _version; }
        set { _version = value; }
    }

    static VersionProperty()
    {
        Default = new VersionProperty(new NamedNodeList(true), "2.0");
    }

    protected internal override void SetValue(String value)
    {
        if (value.IndexOf(';') >= 0)
        {
            // Works as in the constructor, except that text without ';' keeps the current Version
            // and replaces only Value.
            _version = value.Substring(0, value.IndexOf(';'));
            _value = value.Substring(value.IndexOf(';') + 1);
        }
        else
            _value = value;
    }

    protected internal override String GetValue()
    {
        StringBuilder sb = new StringBuilder();
        // The separator appears only when both parts are set. Version "1.0" alone serializes as
        // "1.0", and both parts null give an empty string.
        if (Version != null)
        {
            sb.Append(Version);
            if (Value != null)
                sb.Append(';');
        }

        if (Value != null)
            sb.Append(Value);
        return sb.ToString();
    }
}
