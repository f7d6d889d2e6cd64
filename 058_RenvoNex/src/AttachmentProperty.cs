/*
 * Represents an ATTACH calendar property holding either a location URI or binary data, never both,
 * since the Data and Location setters each clear the other field. SetValue turns text into data
 * when an ENCODING parameter exists and into a URI otherwise, while GetValue writes out only the
 * location.
 */
using System;

internal class AttachmentProperty : CalendarProperty
{
    private Uri location;
    private sbyte[] data;

    public AttachmentProperty() : base("ATTACH")
    {
    }

    public AttachmentProperty(ParameterList parameters, string value) : base("ATTACH", parameters)
    {
        SetValue(value);
    }

    public AttachmentProperty(sbyte[] data) : base("ATTACH")
    {
        // These parameters mark the content as Base64 binary, so text parsed back through
        // SetValue, which checks ENCODING, is decoded as data.
        Parameters.Add(CommonParameters.Base64);
        Parameters.Add(IcalValueType.BinaryValue);
        this.data = data;
    }

    public AttachmentProperty(ParameterList parameters, sbyte[] data) : base("ATTACH", parameters)
    {
        this.data = data;
    }

    public AttachmentProperty(Uri location) : base("ATTACH")
    {
        this.location = location;
    }

    public AttachmentProperty(ParameterList parameters, Uri location) : base("ATTACH", parameters)
    {
        this.location = location;
    }

    public virtual sbyte[] Data
    {
        get { return data; }
        set
        {
            data = value;
            location = null;
        }
    }

    public virtual Uri Location
    {
        get { return location; }
        set
        {
            location = value;
            data = null;
        }
    }

    protected internal override void SetValue(string value)
    {
        // Any ENCODING parameter, whatever its value, selects Base64 decoding, and invalid Base64
        // throws FormatException.
        if (GetParameter("ENCODING") != null)
        {
            data = (sbyte[])(Array)Convert.FromBase64String(value);
            return;
        }
        location = new Uri(value, UriKind.RelativeOrAbsolute);
    }

    protected internal override string GetValue()
    {
        if (Location != null)
        {
            return location.ToString();
        }
        return null;
    }
}
