/// <summary>
/// Calendar property named TZOFFSETTO that stores a Duration, given directly or built from text by
/// the Duration constructor, and replaceable through Offset. GetValueText writes the Duration's own
/// string form, or an empty string when no offset was set, as after the parameterless constructor.
/// </summary>
internal class TimeZoneOffsetToProperty : CalendarProperty
{
    private Duration offset;
    public virtual Duration Offset
    {
        get
        {
            return offset;
        }

        set
        {
            offset = value;
        }

    }


    public TimeZoneOffsetToProperty() : base("TZOFFSETTO")
    {
    }

    public TimeZoneOffsetToProperty(string val) : base("TZOFFSETTO")
    {
        ParseValue(val);
    }

    public TimeZoneOffsetToProperty(NamedNodeList prop, string val) : base("TZOFFSETTO", prop)
    {
        ParseValue(val);
    }

    public TimeZoneOffsetToProperty(Duration off) : base("TZOFFSETTO")
    {
        this.offset = off;
    }

    public TimeZoneOffsetToProperty(NamedNodeList prop, Duration off) : base("TZOFFSETTO", prop)
    {
        this.offset = off;
    }

    protected internal override void ParseValue(string text)
    {
        offset = new Duration(text);
    }

    protected internal override string GetValueText(
    )
    {
        if (offset != null)
        {
            return offset.ToString();
        }

        return "";
    }
}
