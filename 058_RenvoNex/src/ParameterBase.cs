// Written from its callers: the base of the iCalendar (RFC 5545) property parameters (CN, CUTYPE, RSVP, TZID, VALUE, ...):
// a name and a value its subclass gives as text; ToString writes NAME=value as ParameterList puts it after ';'.
internal abstract partial class ParameterBase
{
    private string name;

    protected ParameterBase(string name)
    {
        this.name = name;
    }

    public string Name
    {
        get { return this.name; }
    }

    protected internal abstract string GetValue();

    /// <summary>
    /// A parameter holds only its name and value text, so a shallow copy is a full one.
    /// </summary>
    public virtual ParameterBase Clone()
    {
        return (ParameterBase)this.MemberwiseClone();
    }

    public override string ToString()
    {
        return this.name + "=" + this.GetValue();
    }
}
