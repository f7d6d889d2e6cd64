/*
 * Holds a wrap type and a clear type for a wbr element, both starting at NullValue, and exposes
 * them through getters, setters and a two-entry attribute list; the element reports no child
 * items.
 */
using System;
using System.Collections;
using System.ComponentModel;

internal class WbrElementParser : ElementBase
{
    //wbr值.
    internal enum WbrType
    {
        [Description("page")] Page,
        [Description("column")] Column,
        [Description("text-wrapping")] TextWrapping,
        /// <summary>
        /// NullValue marks an unset value and is the starting value of the wrap-type field.
        /// </summary>
        [Description("null value")] NullValue,

    }
    internal enum WbrClearType
    {
        [Description("none")] None,
        [Description("left")] Left,
        [Description("right")] Right,
        [Description("all")] All,
        [Description("null value")] NullValue,

    }

    public ElementItem[] CreateItems()
    {
        // Returns an empty array rather than null, so callers can iterate without a check.
        return new ElementItem[0];
    }


    /// <summary>
    /// Reachable only through ElementBase; forwards to CreateItems.
    /// </summary>
    ElementItem[] ElementBase.GetItems()
    {
        return this.CreateItems();
    }


    public AttributeEntry[] BuildEntries()
    {
        ArrayList entries = new ArrayList();
        // Entries always come in wbr-then-clear order; unset fields still produce an entry,
        // carrying NullValue.
        entries.Add(new AttributeEntry("wbr", (Enum)_wbrType));
        entries.Add(new AttributeEntry("clear", (Enum)_wbrClearType));
        return (AttributeEntry[])entries.ToArray(typeof(AttributeEntry));

    }

    WbrType _wbrType = WbrType.NullValue;
    WbrClearType _wbrClearType = WbrClearType.NullValue;
    public WbrType GetWrapType()
    {
        return _wbrType;
    }

    public void SetWrapType(WbrType value)
    {
        _wbrType = value;
    }

    public WbrClearType GetClearType()
    {
        return _wbrClearType;
    }

    public void SetClearType(WbrClearType value)
    {
        _wbrClearType = value;
    }
}
