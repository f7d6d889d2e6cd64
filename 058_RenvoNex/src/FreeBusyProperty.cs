/*
 * Represents the FREEBUSY calendar property, whose value is a ValueList of periods. A period list
 * arrives in one of two ways. Either a string is parsed through the string-setter override, or a
 * ValueList is passed in, and that list must report GetIsInline as true or an ArgumentException is
 * thrown. The string-getter override turns the list back into text with ToString.
 */
using System;
using RenvoNex;

class FreeBusyProperty : CalendarProperty
{
    private ValueList periods;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual ValueList GetPeriods()
    {
        return this.periods;
    }

    /// <summary>
    /// Starts with an empty list, so a property built this way has non-null periods before any
    /// value is parsed.
    /// </summary>
    public FreeBusyProperty()
        : base("FREEBUSY")
    {
        this.periods = new ValueList();
    }

    /// <summary>
    /// The periods here come only from parsing A_1 into a new ValueList. No GetIsInline check is
    /// made.
    /// </summary>
    public FreeBusyProperty(NamedNodeList A_0, string A_1)
        : base("FREEBUSY", A_0)
    {
        this.__n5feceb66ffc86f38d952786c(A_1);
    }

    public FreeBusyProperty(ValueList A_0)
        : base("FREEBUSY")
    {
        // Validation runs before the field is assigned, so a rejected list leaves periods unset.
        if (!A_0.GetIsInline())
        {
            throw new ArgumentException("Periods must be in UTC format");
        }
        this.periods = A_0;
    }

    public FreeBusyProperty(NamedNodeList A_0, ValueList A_1)
        : base("FREEBUSY", A_0)
    {
        if (!A_1.GetIsInline())
        {
            throw new ArgumentException("Periods must be in UTC format");
        }
        this.periods = A_1;
    }

    protected internal override void __n5feceb66ffc86f38d952786c(string A_0)
    {
        this.periods = new ValueList(A_0);
    }

    protected internal override string __n5feceb66ffc86f38d952786c()
    {
        return this.GetPeriods().ToString();
    }
}
