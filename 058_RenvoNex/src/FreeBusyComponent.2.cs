/// <summary>
/// Builds an iCalendar VFREEBUSY component. Every constructor chained through the parameterless one
/// starts with a DTSTAMP and can add DTSTART, DTEND and DURATION. The copy constructor takes the
/// window from another free/busy component and asks the ExpandOptions' events for their periods
/// inside it. Without a DURATION it stores the busy periods that overlap the window. With a
/// DURATION it stores the free gaps between busy periods that are at least that long. The typed
/// getters cast whatever property is stored under each name.
/// </summary>
internal class FreeBusyComponent : CalendarComponent {

    public virtual ContactProperty GetContact() {
        return (ContactProperty)GetProp ("CONTACT");
    }
    public virtual DtStartProperty GetDtStart() {
        return (DtStartProperty)GetProp ("DTSTART");
    }
    public virtual DateProperty GetDtEnd() {
        return (DateProperty)GetProp ("DTEND");
    }
    public virtual DurationProperty GetDuration() {
        return (DurationProperty)GetProp ("DURATION");
    }
    public virtual DateTimeStampProperty GetDtStamp() {
        return (DateTimeStampProperty)GetProp ("DTSTAMP");
    }
    public virtual EntryIdAddress GetOrganizer() {
        return (EntryIdAddress)GetProp ("ORGANIZER");
    }
    public virtual UriProperty GetUrl() {
        return (UriProperty)GetProp ("URL");
    }
    public virtual UidProperty GetUid() {
        return (UidProperty)GetProp ("UID");
    }
    public FreeBusyComponent()
        : base("VFREEBUSY") {
        // Constructors that chain through this() get a DTSTAMP; the PropertyList overload does not
        // add one.
        Properties().AddProperty(new DateTimeStampProperty());
    }

    public FreeBusyComponent(PropertyList factories)
        : base("VFREEBUSY", factories) {
    }

    public FreeBusyComponent(DateTimeValue start, DateTimeValue end)
        : this() {
        Properties().AddProperty(new DtStartProperty(start, true));
        Properties().AddProperty(new DateProperty(end, true));
    }

    public FreeBusyComponent(DateTimeValue start, DateTimeValue end, TimeSpanValue duration)
        : this() {
        Properties().AddProperty(new DtStartProperty(start, true));
        Properties().AddProperty(new DateProperty(end, true));
        Properties().AddProperty(new DurationProperty(duration));
    }


    /// <summary>
    /// Expects the source to hold DTSTART and DTEND, since both are dereferenced without a null
    /// check; only DURATION is optional and picks the free-time or busy-time calculation.
    /// </summary>
    public FreeBusyComponent(FreeBusyComponent period, ExpandOptions periods)
        : this() {

        DtStartProperty start = (DtStartProperty)period.GetProp("DTSTART");
        DateProperty end = (DateProperty)period.GetProp("DTEND");
        DurationProperty duration = (DurationProperty)period.GetProp("DURATION");

        Properties().AddProperty(new DtStartProperty(start.GetValueRecord(), true));
        Properties().AddProperty(new DateProperty(end.GetValueRecord(), true));
        if (duration != null) {
            Properties().AddProperty(new DurationProperty(duration.ReadDuration()));

            
            // Start and end are rebuilt as new DateTimeValue objects from their Date() values
            // before they are used as the window bounds.
            var s = start.GetValueRecord().Date();
            var e = (new DateTimeValue(s));
            var f = end.GetValueRecord().Date();
            var @is = (new DateTimeValue(f));
            var a = CalculatePeriod(e, @is, duration.ReadDuration(), periods);
            // A FREEBUSY property is added only when the calculation returned at least one period.
            if (a != null) {
                if (a.Periods().Count != 0) {
                    Properties().AddProperty(a);
                }
                return;
            }
        } else {
            var s = start.GetValueRecord().Date();
            var e = (new DateTimeValue(s));
            var f = end.GetValueRecord().Date();
            var @is = (new DateTimeValue(f));
            var a = CalculatePeriod(e, @is, periods);

            if (a != null) {
                if (a.Periods().Count != 0) {
                    Properties().AddProperty(a);
                }
            }
        }
    }

    private FreeBusyProperty CalculatePeriod(DateTimeValue start, DateTimeValue end, ExpandOptions periods) {
        PeriodList list = CalculatePeriod(periods, start, end);
        list.SetNormalize(true);
        foreach (Period period in list) {
            // Keeps only periods that overlap the window: those starting after end or ending
            // before start are dropped.
            if (ComponentBase.GreaterThan(period.StartTime(), end) || ComponentBase.LessThan(period.EndTime(), start)) {
                list.Remove(period);
            }
        }
        return new FreeBusyProperty(list);
    }

    /// <summary>
    /// Walks the busy periods in order and emits the gaps between them. Example: window 9:00–17:00,
    /// busy 10:00–11:00 and 13:00–14:00, duration 1h. Gaps 9–10, 11–13 and 14–17 are each at least
    /// 1h, so all three are added.
    /// </summary>
    private FreeBusyProperty CalculatePeriod(DateTimeValue start, DateTimeValue end, TimeSpanValue duration, ExpandOptions periods) {
        FreeBusyProperty p = new FreeBusyProperty();
        // The resulting free periods are tagged with the GMT zone from DefaultSettings.
        p.Tzid().SetValue(DefaultSettings.Gmt);

        PeriodList list = CalculatePeriod(periods, start, end);
        DateTimeValue firstPeriod = null;
        // With no busy periods at all, the gap starts at the window start, so the whole window is
        // emitted if it is at least the duration.
        if (list.Count == 0) {
            firstPeriod = new DateTimeValue(start.Date());
        }
        foreach (Period period in list) {
            if (ComponentBase.GreaterThan(period.StartTime(), end) || ComponentBase.LessThan(period.EndTime(), start)) {
                continue;
            }
            // A leading gap is opened only if the first overlapping busy period starts after the
            // window start; otherwise there is no free time before it.
            if (ComponentBase.AreEqual(firstPeriod, null) && ComponentBase.GreaterThan(period.StartTime(), start)) {
                firstPeriod = new DateTimeValue(start.Date());
            }
            if (ComponentBase.NotEqual(firstPeriod, null)) {
                var ts = period.StartTime().Date();
                var fp = new DurationProperty(firstPeriod.Date(), ts);

                if (fp.ReadDuration().CompareTo(duration) >= 0) {
                    p.Periods().AddPeriod(new Period(firstPeriod, fp.ReadDuration()));
                }
            }
            // The next gap begins where this busy period ends.
            firstPeriod = period.EndTime();
        }

        // Closes the trailing gap from the last busy end to the window end, under the same
        // minimum-duration rule.
        if (ComponentBase.NotEqual(firstPeriod, null)) {
            DurationProperty periodDifference = new DurationProperty(firstPeriod.Date(), end.Date());
            if (periodDifference.ReadDuration().CompareTo(duration) >= 0) {
                p.Periods().AddPeriod(new Period(firstPeriod, periodDifference.ReadDuration()));
            }
        }
        return p;
    }

    /// <summary>
    /// Gathers periods only from EventComponent entries; other component kinds are skipped. The
    /// list's Collapse() result is returned.
    /// </summary>
    private PeriodList CalculatePeriod(ExpandOptions parents, DateTimeValue start, DateTimeValue end) {
        PeriodList p = new PeriodList();
        foreach (CalendarComponent parent in parents) {
            if (parent is EventComponent) {
                p.AddRange(((EventComponent)parent).CalculatePeriod(start, end));
            }
        }
        return p.Collapse();
    }
}
