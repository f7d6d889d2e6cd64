/*
 * Holds a TZOFFSETFROM calendar property whose value is a UtcOffset. The offset is either set
 * directly or parsed from text through SetValue, and GetValue writes it out as text.
 */
using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Web;
using System.Drawing.Printing;
using System.Security.Cryptography.X509Certificates;

internal class UtcOffsetFromProperty : CalendarProperty
{
    private UtcOffset offset;

    public virtual UtcOffset GetUtcOffset() { return this.offset; }

    public virtual void SetUtcOffset(UtcOffset value) { this.offset = value; }

    public UtcOffsetFromProperty()
        : base("TZOFFSETFROM")
    {
    }

    public UtcOffsetFromProperty(string value)
        : base("TZOFFSETFROM")
    {
        // The text goes through the overridable SetValue, which parses it into a new UtcOffset.
        this.SetValue(value);
    }

    public UtcOffsetFromProperty(ParameterList parameters, string value)
        : base("TZOFFSETFROM", parameters)
    {
        this.SetValue(value);
    }

    public UtcOffsetFromProperty(UtcOffset offset)
        : base("TZOFFSETFROM")
    {
        this.offset = offset;
    }

    public UtcOffsetFromProperty(ParameterList parameters, UtcOffset offset)
        : base("TZOFFSETFROM", parameters)
    {
        this.offset = offset;
    }

    protected internal override void SetValue(string value) { this.offset = new UtcOffset(value); }

    /// <summary>
    /// The parameterless constructor leaves the offset null, and in that case the property writes
    /// an empty value instead of throwing.
    /// </summary>
    protected internal override string GetValue() { return ((this.offset != null) ? this.offset.ToString() : ""); }
}
