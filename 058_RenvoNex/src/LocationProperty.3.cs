/*
 * Stores a LOCATION calendar property as plain text: SetValue keeps the string as given and
 * GetValue returns it unchanged, so the parameterless constructor leaves null.
 */
using System;

class LocationProperty : CalendarProperty2, IValueProperty
{
    private string value;
    public LocationProperty()
        : base("LOCATION")
    {
    }

    public LocationProperty(String s)
        : base("LOCATION")
    {
        this.SetValue(s);
    }

    public LocationProperty(OptionList list, String s)
        : base("LOCATION", list)
    {
        this.SetValue(s);
    }

    protected internal override void SetValue(string s)
    {
        this.value = s;
    }

    protected internal override string GetValue()
    {
        return this.value;
    }

}
