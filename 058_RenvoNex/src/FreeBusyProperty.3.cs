/*
 * Holds a FREEBUSY calendar property as a ComponentList of periods. Constructors that take a list
 * reject it with ArgumentException unless IsInUTCFormat holds. Text passed to the string
 * constructor or SetValue is parsed by the ComponentList string constructor instead, and GetValue
 * serialises the list through its ToString.
 */
using System;

class FreeBusyProperty : CalendarProperty2
{
    private ComponentList value;

    public virtual ComponentList Periods
    {
        get { return value; }
    }

    public FreeBusyProperty()
        : base("FREEBUSY")
    {
        this.value = new ComponentList();
    }

    public FreeBusyProperty(OptionList list, String s)
        : base("FREEBUSY", list)
    {
        this.SetValue(s);
    }

    public FreeBusyProperty(ComponentList list)
        : base("FREEBUSY")
    {
        // The check runs before assignment, so a rejected list never becomes the stored value.
        if (!list.IsInUTCFormat())
            throw new ArgumentException("Periods must be in UTC format");

        this.value = list;
    }

    public FreeBusyProperty(OptionList parameterList, ComponentList list)
        : base("FREEBUSY", parameterList)
    {
        if (!list.IsInUTCFormat())
            throw new ArgumentException("Periods must be in UTC format");

        this.value = list;
    }

    protected internal override void SetValue(string s)
    {
        this.value =  new ComponentList(s);
    }

    protected internal override string GetValue()
    {
        return this.Periods.ToString();
    }


}
