using System;
using System.Collections;

internal class FreeBusyComponent : CalendarComponent2
{
    /// <summary>
    /// Gets the CONTACT property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual ContactProperty GetContact()
    {
        return (ContactProperty)this.fdc("CONTACT");
    }

    /// <summary>
    /// Gets the DTSTART property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual StartDateProperty GetDtStart()
    {
        return (StartDateProperty)this.fdc("DTSTART");
    }

    /// <summary>
    /// Gets the DTEND property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual DtEndProperty GetDtEnd()
    {
        return (DtEndProperty)this.fdc("DTEND");
    }

    /// <summary>
    /// Gets the DURATION property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual DurationProperty GetDuration()
    {
        return (DurationProperty)this.fdc("DURATION");
    }

    /// <summary>
    /// Gets the DTSTAMP property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual DateTimeStampProperty GetDtStamp()
    {
        return (DateTimeStampProperty)this.fdc("DTSTAMP");
    }

    /// <summary>
    /// Gets the ORGANIZER property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual OrganizerProperty GetOrganizer()
    {
        return (OrganizerProperty)this.fdc("ORGANIZER");
    }

    /// <summary>
    /// Gets the URL property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual UriProperty GetUrl()
    {
        return (UriProperty)this.fdc("URL");
    }

    /// <summary>
    /// Gets the UID property of the component.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual UniqueIdProperty GetUid()
    {
        return (UniqueIdProperty)this.fdc("UID");
    }

    /// <summary>
    /// Initializes a new instance of the FreeBusyComponent class.
    /// </summary>
    public FreeBusyComponent() : base("VFREEBUSY")
    {
        // Every instance built through this constructor gets a DTSTAMP, including the start/end
        // and reply constructors that chain to it.
        this.fda().AddProperty(new DateTimeStampProperty());
    }

    /// <summary>
    /// Initializes a new instance of the FreeBusyComponent class with the specified
    /// property list.
    /// </summary>
    /// <param name="properties">property list</param>
    public FreeBusyComponent(PropertyList properties) : base("VFREEBUSY", properties)
    {
    }

    /// <summary>
    /// Initializes a new instance of the FreeBusyComponent class for the specific start time
    /// and end time.
    /// </summary>
    /// <param name="start">start time of the time slot</param>
    /// <param name="end">end time of the time slot</param>
    public FreeBusyComponent(DateTimeValue start, DateTimeValue end) : this()
    {
        this.fda().AddProperty(new StartDateProperty(start, true));
        this.fda().AddProperty(new DtEndProperty(end, true));
    }

    /// <summary>
    /// Initializes a new instance of the FreeBusyComponent class for the specific start time
    /// and end time and duration.
    /// </summary>
    /// <param name="start">the start time of the time slot</param>
    /// <param name="end">the end time of the time slot</param>
    /// <param name="duration">the duration of the time slot</param>
    public FreeBusyComponent(DateTimeValue start, DateTimeValue end, DurationValue duration) : this()
    {
        this.fda().AddProperty(new StartDateProperty(start, true));
        this.fda().AddProperty(new DtEndProperty(end, true));
        this.fda().AddProperty(new DurationProperty(duration));
    }

    /// <summary>
    /// Initializes a new instance of the FreeBusyComponent class as the reply to an existing
    /// instance of the FreeBusyComponent class.
    /// </summary>
    /// <param name="request">existing component instance</param>
    /// <param name="components">calendar components to check</param>
    public FreeBusyComponent(FreeBusyComponent request, CalendarComponentList components) : this()
    {
        // Reads from the request's property list, not this one; DTSTART and DTEND are cast without
        // a null check, so the request must carry both.
        StartDateProperty startProperty = (StartDateProperty)request.fdc("DTSTART");
        DtEndProperty endProperty = (DtEndProperty)request.fdc("DTEND");
        DurationProperty durationProperty = (DurationProperty)request.fdc("DURATION");
        // DTSTART and DTEND are copied into the reply whichever branch runs, so the reply always
        // echoes the requested range.
        this.fda().AddProperty(new StartDateProperty(startProperty.__n7902699be42c8a8e46fbbb45(), true));
        this.fda().AddProperty(new DtEndProperty(endProperty.__n7902699be42c8a8e46fbbb45(), true));
        // A DURATION in the request asks for free gaps of at least that length; without one the
        // reply lists busy periods instead.
        if (durationProperty != null)
        {
            this.fda().AddProperty(new DurationProperty(durationProperty.tim()));
            DateTime startTime = startProperty.__n7902699be42c8a8e46fbbb45().GetDateTime();
            DateTimeValue start = new DateTimeValue(startTime);
            DateTime endTime = endProperty.__n7902699be42c8a8e46fbbb45().GetDateTime();
            DateTimeValue end = new DateTimeValue(endTime);
            FreeBusyProperty freeTime = this.GetFreeTime(start, end, durationProperty.tim(), components);
            // FREEBUSY is added only when it has at least one period, so a fully free range (busy
            // branch) or one with no long enough gap (free branch) yields no FREEBUSY property at
            // all.
            if (freeTime != null && freeTime.GetPeriods().Count != 0)
            {
                this.fda().AddProperty(freeTime);
            }
        }
        else
        {
            DateTime startTime = startProperty.__n7902699be42c8a8e46fbbb45().GetDateTime();
            DateTimeValue start = new DateTimeValue(startTime);
            DateTime endTime = endProperty.__n7902699be42c8a8e46fbbb45().GetDateTime();
            DateTimeValue end = new DateTimeValue(endTime);
            FreeBusyProperty busyTime = this.GetBusyTime(start, end, components);
            if (busyTime != null && busyTime.GetPeriods().Count != 0)
            {
                this.fda().AddProperty(busyTime);
            }
        }
    }

    private FreeBusyProperty GetBusyTime(DateTimeValue start, DateTimeValue end, CalendarComponentList components)
    {
        // Periods come back already merged by Simplify, so overlapping items from different
        // components are reported as one span.
        ValueList periods = this.GetConsumedTime(components, start, end);
        periods.__n5feceb66ffc86f38d952786c(true);
        IEnumerator enumerator = periods.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ListItem period = (ListItem)enumerator.Current;
            // A period is dropped only when it lies wholly outside the range; one that overlaps an
            // edge is kept whole, not clipped to start or end.
            if (period.__n5feceb66ffc86f38d952786c() > end || period.__n6b86b273ff34fce19d6b804e() < start)
            {
                // Items are removed from the list while its enumerator is still walking it.
                periods.RemoveItem(period);
            }
        }
        return new FreeBusyProperty(periods);
    }

    private FreeBusyProperty GetFreeTime(DateTimeValue start, DateTimeValue end, DurationValue duration, CalendarComponentList components)
    {
        FreeBusyProperty freeTime = new FreeBusyProperty();
        freeTime.bfs().__n6b86b273ff34fce19d6b804e((TextProperty2)PropertyFlagSet.bha);
        // The loop below treats these periods as ordered by start time, taking each gap from the
        // previous period's end to the next one's start.
        ValueList periods = this.GetConsumedTime(components, start, end);
        DateTimeValue lastPeriodEnd = null;
        // With no busy periods at all, the whole requested range becomes the only candidate gap,
        // measured after the loop.
        if (periods.Count == 0)
        {
            lastPeriodEnd = new DateTimeValue(start.GetDateTime());
        }
        IEnumerator enumerator = periods.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ListItem period = (ListItem)enumerator.Current;
            if (period.__n5feceb66ffc86f38d952786c() > end || period.__n6b86b273ff34fce19d6b804e() < start)
            {
                continue;
            }
            // lastPeriodEnd stays null while the first kept period starts at or before start, so
            // no gap is measured ahead of it.
            if (lastPeriodEnd == null && period.__n5feceb66ffc86f38d952786c() > start)
            {
                // Otherwise the first gap runs from the requested start to the first busy period.
                lastPeriodEnd = new DateTimeValue(start.GetDateTime());
            }
            if (lastPeriodEnd != null)
            {
                DateTime periodStart = period.__n5feceb66ffc86f38d952786c().GetDateTime();
                DurationProperty gap = new DurationProperty(lastPeriodEnd.GetDateTime(), periodStart);
                // A gap qualifies when it is at least as long as the requested duration; for
                // example, a 30-minute gap satisfies a 30-minute request but not a 45-minute one.
                if (gap.tim().__n6b86b273ff34fce19d6b804e(duration) >= 0)
                {
                    freeTime.GetPeriods().__n5feceb66ffc86f38d952786c(new ListItem(lastPeriodEnd, gap.tim()));
                }
            }
            // Set for every kept period, including the first, so the next gap starts where this
            // one ends.
            lastPeriodEnd = period.__n6b86b273ff34fce19d6b804e();
        }
        // The tail gap from the last busy end to the requested end is checked against the same
        // minimum duration.
        if (lastPeriodEnd != null)
        {
            // If the last kept period ends after end, this span runs backwards from that end to
            // the requested end.
            DurationProperty remaining = new DurationProperty(lastPeriodEnd.GetDateTime(), end.GetDateTime());
            if (remaining.tim().__n6b86b273ff34fce19d6b804e(duration) >= 0)
            {
                freeTime.GetPeriods().__n5feceb66ffc86f38d952786c(new ListItem(lastPeriodEnd, remaining.tim()));
            }
        }
        return freeTime;
    }

    private ValueList GetConsumedTime(CalendarComponentList components, DateTimeValue start, DateTimeValue end)
    {
        ValueList periods = new ValueList();
        IEnumerator enumerator = components.GetEnumerator();
        while (enumerator.MoveNext())
        {
            CalendarComponent2 component = (CalendarComponent2)enumerator.Current;
            // Only entries of type CalendarComponent add busy periods; other component kinds in
            // the list are ignored.
            if (component is CalendarComponent)
            {
                periods.AddRange(((CalendarComponent)component).__n5feceb66ffc86f38d952786c(start, end));
            }
        }
        return periods.Simplify();
    }
}
