/*
 * Holds a TZNAME calendar property as an unparsed string: SetValue stores whatever text it
 * receives and GetValue returns it, so the parameterless constructor leaves null.
 */
using System;

class TimeZoneNameProperty : CalendarProperty2, IValueProperty
{
    private string value;

    public TimeZoneNameProperty()
        : base("TZNAME")
    {

    }

    public TimeZoneNameProperty(String s)
        : base("TZNAME")
    {
        this.SetValue(s);
    }

    public TimeZoneNameProperty(OptionList list, string s)
        : base("TZNAME", list)
    {
        this.SetValue(s);
    }

    protected internal override void SetValue(string s)
    {
        value = s;
    }


    protected internal override string GetValue()
    {
        return value;
    }


}
