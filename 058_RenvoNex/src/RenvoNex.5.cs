/// <summary>
/// Supplies a user name and password that are returned for any host, port or authentication type,
/// and resolves yearly dates from month-and-weekday rules. ScheduleRule turns a year into a
/// concrete DateTime in one of three ways: it takes a fixed day, searches forward to a weekday, or
/// searches back from the month's end. It then adds Duration and caches the result for that year.
/// NumberedRule prints an Ordinal ahead of the base rule text. ScheduleConfig groups an offset,
/// label, code, timeout, a primary NumberedRule and two Boundary values, all filled through
/// internal setters.
/// </summary>
internal class MatchableCredential : System.Net.NetworkCredential, CommandContext
{
    public MatchableCredential()
    {
    }

    public MatchableCredential(string uid, string pwd) : base(uid, pwd, string.Empty)
    {
    }

    /// <summary>
    /// Ignores all three arguments and returns this same instance, so every lookup yields these
    /// credentials.
    /// </summary>
    public System.Net.NetworkCredential GetCredential(string host, int port, string authenticationType)
    {
        return this;
    }

    /// <summary>
    /// Two credentials are equal only when user name, password and domain all match by ordinal
    /// string comparison. Anything that is not a NetworkCredential, including null, gives false.
    /// </summary>
    public bool Equals(object other)
    {
        System.Net.NetworkCredential networkCredential = other as System.Net.NetworkCredential;
        if (networkCredential == null)
        {
            return false;
        }

        if (UserName == networkCredential.UserName && Password == networkCredential.Password)
        {
            return Domain == networkCredential.Domain;
        }

        return false;
    }
}

internal class ScheduleRule
{
    /// <summary>
    /// Holds resolved dates keyed by year, so ResolveDate computes each year only once and later
    /// calls return the stored value.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<int, System.DateTime> _cache;

    private DayRule _rule;

    private int _month;

    private System.TimeSpan _duration;

    private RuleTime _suffix;

    internal ScheduleRule()
    {
        _cache = new System.Collections.Generic.Dictionary<int, System.DateTime>();
    }

    public DayRule Rule
    {
        get
        {
            return _rule;
        }
        internal set
        {
            _rule = value;
        }
    }

    public int Month
    {
        get
        {
            return _month;
        }
        internal set
        {
            _month = value;
        }
    }

    public System.TimeSpan Duration
    {
        get
        {
            return _duration;
        }
        internal set
        {
            _duration = value;
        }
    }

    public RuleTime Suffix
    {
        get
        {
            return _suffix;
        }
        internal set
        {
            _suffix = value;
        }
    }

    /// <summary>
    /// Month must be 1 to 12 and the chosen day must exist in that month, or the DateTime
    /// constructor throws ArgumentOutOfRangeException.
    /// </summary>
    public System.DateTime ResolveDate(int year)
    {
        if (_cache.ContainsKey(year))
        {
            return _cache[year];
        }
        System.DateTime time = System.DateTime.MinValue;
        if (Rule.mjw() == RetryPolicy.DayOfMonth)
        {
            time = new System.DateTime(year, Month, Rule.mjx());
        }
        else if (Rule.mjw() != RetryPolicy.OnOrBefore)
        {
            System.DateTime candidate;
            // A non-positive day counts back from the first of the next month. With Month 10 in
            // 2024 and -7, the start is 25 October, a Friday, and the loop below steps forward to
            // the wanted weekday, giving 27 October for Sunday.
            if (Rule.mjx() > 0)
            {
                candidate = new System.DateTime(year, Month, Rule.mjx());
            }
            else
            {
                System.DateTime firstOfMonth = new System.DateTime(year, Month, 1);
                candidate = firstOfMonth.AddMonths(1).AddDays(Rule.mjx());
            }
            while (candidate.DayOfWeek != Rule.mjy())
            {
                candidate = candidate.AddDays(1);
            }
            time = candidate;
        }
        else if (Rule.mjx() == -1)
        {
            // A value of -1 selects the last matching weekday of the month. For March 2024 with
            // Sunday, the walk starts at the 31st, which is already a Sunday, so it stops at once.
            System.DateTime firstOfMonth = new System.DateTime(year, Month, 1);
            System.DateTime lastDay = firstOfMonth.AddMonths(1).AddDays(-1);
            while (lastDay.DayOfWeek != Rule.mjy())
            {
                lastDay = lastDay.AddDays(-1);
            }
            time = lastDay;
        }
        else
        {
            System.DateTime firstOfMonth = new System.DateTime(year, Month, 1);
            System.DateTime lastDay = firstOfMonth.AddMonths(1).AddDays(-1);
            // Walks back from the month's last day until the day number is at most Rule.mjx() and
            // the weekday matches. This gives the latest such date on or before that day.
            while (lastDay.Day > Rule.mjx() || lastDay.DayOfWeek != Rule.mjy())
            {
                lastDay = lastDay.AddDays(-1);
            }
            time = lastDay;
        }
        // Offsets the resolved date by Duration, so two hours turns 31 March into 31 March 02:00.
        if (time != System.DateTime.MinValue)
        {
            time = time.Add(Duration);
        }
        _cache[year] = time;
        return time;
    }

    public override string ToString()
    {
        // Month is 1-based, so it indexes CalendarText.hpg at Month - 1. The month text and Rule
        // are left-aligned in 10-character columns, followed directly by Duration and the suffix
        // letter.
        return string.Format("{0, -10} {1, -10} {2}{3}", CalendarText.hpg[Month - 1], Rule, Duration, FormatSuffix(Suffix));
    }

    /// <summary>
    /// Maps Wall to no letter, Standard to s and Universal to u. Any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string FormatSuffix(RuleTime value)
    {
        switch (value)
        {
            case RuleTime.Wall:
                {
                    return "";
                }
            case RuleTime.Standard:
                {
                    return "s";
                }
            case RuleTime.Universal:
                {
                    return "u";
                }
        }
        throw new System.ArgumentOutOfRangeException("value");
    }
}

internal class NumberedRule : ScheduleRule
{
    private int _ordinal;

    internal NumberedRule()
    {
    }

    public int Ordinal
    {
        get
        {
            return _ordinal;
        }
        internal set
        {
            _ordinal = value;
        }
    }

    public override string ToString()
    {
        // The swapped placeholders print Ordinal first, then a space and the base rule text.
        return string.Format("{1} {0}", base.ToString(), Ordinal);
    }
}

internal sealed class ScheduleConfig
{
    private System.TimeSpan _offset;

    private string _label;

    private string _code;

    private System.TimeSpan _timeout;

    private NumberedRule _primary;

    private Boundary _startBoundary;

    private Boundary _endBoundary;

    internal ScheduleConfig()
    {
        // Both durations start at zero. The string, rule and boundary fields keep their defaults
        // until assigned.
        Offset = System.TimeSpan.Zero;
        Timeout = System.TimeSpan.Zero;
    }

    public System.TimeSpan Offset
    {
        get
        {
            return _offset;
        }
        internal set
        {
            _offset = value;
        }
    }

    public string Label
    {
        get
        {
            return _label;
        }
        internal set
        {
            _label = value;
        }
    }

    public string Code
    {
        get
        {
            return _code;
        }
        internal set
        {
            _code = value;
        }
    }

    public System.TimeSpan Timeout
    {
        get
        {
            return _timeout;
        }
        internal set
        {
            _timeout = value;
        }
    }

    public NumberedRule Primary
    {
        get
        {
            return _primary;
        }
        internal set
        {
            _primary = value;
        }
    }

    /// <summary>
    /// Unlike the other properties, both boundaries have their getter and setter at internal
    /// visibility.
    /// </summary>
    internal Boundary StartBoundary
    {
        get
        {
            return _startBoundary;
        }
        set
        {
            _startBoundary = value;
        }
    }

    internal Boundary EndBoundary
    {
        get
        {
            return _endBoundary;
        }
        set
        {
            _endBoundary = value;
        }
    }
}
