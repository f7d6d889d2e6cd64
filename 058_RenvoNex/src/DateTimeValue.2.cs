internal class DateTimeValue : DateValue
{
    private const string IEng = "yyyyMMdd\\THHmmss";
    private const string IUTCEng = "yyyyMMdd\\THHmmss\\Z";
    private const string SystemFormat = "yyyyMMdd";
    private DateTimeProperty2 m_DT;
    /// <summary>
    /// Gets a value indicating whether this instance is utc.
    /// </summary>
    /// <returns><c>true</c> if this instance is utc; otherwise, <c>false</c>.</returns>
    public virtual bool GetUtc()
    {
        return this.m_DT.IsUtc();
    }
    /// <summary>
    /// Sets a value indicating whether this instance is utc.
    /// </summary>
    /// <param name="value"><c>true</c> if this instance is utc; otherwise, <c>false</c>.</param>
    public virtual void SetUtc(bool value)
    {
        this.m_DT.SetUtc(value);
    }
    /// <summary>
    /// Gets the timezone.
    /// </summary>
    /// <returns>The timezone.</returns>
    public virtual ParameterList2 GetTimeZone()
    {
        return this.m_DT.GetTimeZone();
    }
    /// <summary>
    /// Sets the timezone.
    /// </summary>
    /// <param name="value">The timezone.</param>
    public virtual void SetTimeZone(ParameterList2 value)
    {
        this.m_DT.SetTimeZone(value);
    }
    /// <summary>
    /// Chooses the format by position: T at index 8 means date and time, and Z at index 15 adds
    /// UTC. "20240101T120000Z" parses with the UTC format; anything else must be exactly yyyyMMdd.
    /// </summary>
    public static System.DateTime Parse(string s)
    {
        string formatString = SystemFormat;
        if (s.IndexOf('T') == 8)
        {
            formatString = IEng;
            if (s.IndexOf('Z') == 15)
            {
                formatString = IUTCEng;
            }
        }
        return System.DateTime.ParseExact(s, formatString, null);
    }
    public DateTimeValue() : base()
    {
        this.m_DT = new DateTimeProperty2(System.DateTime.Now, ParameterList2.Instance());
    }
    public DateTimeValue(System.DateTime dt) : base(dt)
    {
        this.m_DT = new DateTimeProperty2(dt, ParameterList2.Instance());
    }
    public DateTimeValue(System.DateTime dt, bool isUtc) : base(dt)
    {
        this.m_DT = new DateTimeProperty2(dt, ParameterList2.Instance(), isUtc);
    }
    public DateTimeValue(string value) : this(value, null)
    {
    }
    public DateTimeValue(System.DateTime dt, ParameterList2 tz) : base(dt)
    {
        this.m_DT = new DateTimeProperty2(dt, tz);
    }
    /// <summary>
    /// The text is parsed twice, once for the base date and once for the zone-aware part; an
    /// invalid string throws FormatException from the first call.
    /// </summary>
    public DateTimeValue(string value, ParameterList2 tz) : base(Parse(value))
    {
        try
        {
            this.m_DT = new DateTimeProperty2(Parse(value), tz);
        }
        catch (System.Exception)
        {
            throw;
        }
    }
    /// <summary>
    /// The flag only marks the value as UTC; the time still comes from DateTime.Now.
    /// </summary>
    public DateTimeValue(bool utcnow) : base()
    {
        this.m_DT = new DateTimeProperty2(System.DateTime.Now, ParameterList2.Instance(), utcnow);
    }
    public override string ToString()
    {
        // Combines the base date text, a T, and the time text from the inner property, which
        // supplies the time portion.
        System.Text.StringBuilder sb = new System.Text.StringBuilder(base.ToString());
        sb.Append('T');
        sb.Append(this.m_DT.ToString());
        return sb.ToString();
    }
}
