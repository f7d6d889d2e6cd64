/*
 * Pairs one instant's UTC and local DateTime with a daylight and a standard offset. The
 * constructor derives whichever value it is not given through DateCalculator.hot. Comparisons
 * between two instances are true only when the UTC and local orderings agree. Comparisons with a
 * plain DateTime pick the local or UTC field by that DateTime's Kind, through CompareWith and a
 * delegate created on first use. UtcComparer orders instances by UTC alone.
 */
using System;
using System.Collections.Generic;

internal class ZonedDateTime : ICloneable
{
    public static readonly ZonedDateTime Min;
    public static readonly ZonedDateTime Max;
    // Fields
    private DateTime utc;
    /// <summary>
    /// The public constructors keep utc at Kind Utc and local at Kind Local.
    /// </summary>
    private DateTime local;
    private TimeSpan standardOffset;
    private TimeSpan daylightOffset;
    /// <summary>
    /// Each delegate is created by its mixed-type overload on first call and reused afterwards.
    /// </summary>
    private static DateTimeComparison<DateTime, DateTime, bool> lessThanCache;
    private static DateTimeComparison<DateTime, DateTime, bool> secondLessThanFirstCache;
    private static DateTimeComparison<DateTime, DateTime, bool> greaterThanCache;
    private static DateTimeComparison<DateTime, DateTime, bool> secondGreaterThanFirstCache;

    static ZonedDateTime()
    {
        ZonedDateTime.Min = new ZonedDateTime();
        ZonedDateTime.Min.utc = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        ZonedDateTime.Min.local = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Local);
        ZonedDateTime.Min.standardOffset = TimeSpan.Zero;
        ZonedDateTime.Min.daylightOffset = TimeSpan.Zero;
        ZonedDateTime.Max = new ZonedDateTime();
        // The hex arguments give 9999-12-31 23:59:59.999. Both fields hold that same wall-clock
        // value without conversion.
        ZonedDateTime.Max.utc = new DateTime(0x270f, 12, 0x1f, 0x17, 0x3b, 0x3b, 0x3e7, DateTimeKind.Utc);
        ZonedDateTime.Max.local = new DateTime(0x270f, 12, 0x1f, 0x17, 0x3b, 0x3b, 0x3e7, DateTimeKind.Local);
        ZonedDateTime.Max.standardOffset = TimeSpan.Zero;
        ZonedDateTime.Max.daylightOffset = TimeSpan.Zero;
    }

    public DateTime GetUtc()
    {
        return this.utc;
    }

    public TimeSpan GetStandardOffset()
    {
        return this.standardOffset;
    }

    public TimeSpan GetDaylightOffset()
    {
        return this.daylightOffset;
    }

    /// <summary>
    /// An Unspecified Kind throws, because the Kind decides which field the value fills. The other
    /// field comes from DateCalculator.hot, given both offsets and the target Kind.
    /// </summary>
    public ZonedDateTime(DateTime dateTime, TimeSpan daylightOffset, TimeSpan standardOffset)
    {
        if (dateTime.Kind == DateTimeKind.Unspecified)
        {
            throw new ArgumentException("Date time kind error", "dateTime");
        }
        this.standardOffset = standardOffset;
        this.daylightOffset = daylightOffset;
        if (dateTime.Kind == DateTimeKind.Local)
        {
            this.local = dateTime;
            this.utc = DateCalculator.hot(this.local, this.daylightOffset, this.standardOffset, DateTimeKind.Utc);
        }
        else
        {
            this.utc = dateTime;
            this.local = DateCalculator.hot(this.utc, this.daylightOffset, this.standardOffset, DateTimeKind.Local);
        }
    }

    /// <summary>
    /// Takes both forms ready-made, so DateCalculator is not called. It checks only each value's
    /// Kind, not that the two describe the same instant.
    /// </summary>
    public ZonedDateTime(DateTime utc, DateTime local, TimeSpan daylightOffset, TimeSpan standardOffset)
    {
        if (utc.Kind != DateTimeKind.Utc)
        {
            throw new ArgumentException("Date time kind error", "local");
        }
        if (local.Kind != DateTimeKind.Local)
        {
            throw new ArgumentException("Date time kind error", "utc");
        }
        this.standardOffset = standardOffset;
        this.daylightOffset = daylightOffset;
        this.utc = utc;
        this.local = local;
    }

    private ZonedDateTime()
    {

    }

    public DateTime GetLocal()
    {
        return this.local;
    }

    /// <summary>
    /// If the orderings disagree, as when UTC is earlier but local is later around a
    /// daylight-saving shift, the result is false. A null argument throws NullReferenceException.
    /// </summary>
    public static bool IsBefore(ZonedDateTime left, ZonedDateTime right)
    {
        if (left.GetUtc() < right.GetUtc())
        {
            return (left.local < right.local);
        }
        return false;
    }

    public static bool IsAfter(ZonedDateTime left, ZonedDateTime right)
    {
        if (left.GetUtc() > right.GetUtc())
        {
            return (left.local > right.local);
        }
        return false;
    }

    /// <summary>
    /// Equal values in both fields give true here and in the ZonedDateTime IsNotBefore.
    /// </summary>
    public static bool IsNotAfter(ZonedDateTime left, ZonedDateTime right)
    {
        if (left.GetUtc() <= right.GetUtc())
        {
            return (left.local <= right.local);
        }
        return false;
    }

    public static bool IsNotBefore(ZonedDateTime left, ZonedDateTime right)
    {
        if (left.GetUtc() >= right.GetUtc())
        {
            return (left.local >= right.local);
        }
        return false;
    }

    /// <summary>
    /// LessThan tests first &lt;= second, so the result means left &lt;= right, measured against
    /// right.local or right.utc depending on left.Kind.
    /// </summary>
    public static bool IsNotAfter(DateTime left, ZonedDateTime right)
    {
        object lessThanCache = ZonedDateTime.lessThanCache;
        if (ZonedDateTime.lessThanCache == null)
        {
            lessThanCache = ZonedDateTime.lessThanCache = new DateTimeComparison<DateTime, DateTime, bool>(ZonedDateTime.LessThan);
        }
        return CompareWith(left, right, (DateTimeComparison<DateTime, DateTime, bool>)lessThanCache);
    }

    public static bool IsNotAfter(ZonedDateTime left, DateTime right)
    {
        object secondLessThanFirstCache = ZonedDateTime.secondLessThanFirstCache;
        if (ZonedDateTime.secondLessThanFirstCache == null)
        {
            secondLessThanFirstCache = ZonedDateTime.secondLessThanFirstCache = new DateTimeComparison<DateTime, DateTime, bool>(ZonedDateTime.SecondLessThanFirst);
        }
        // The arguments are swapped so CompareWith always receives the plain DateTime first. The
        // "second" comparer then restores the original order, so this tests left <= right.
        return CompareWith(right, left, (DateTimeComparison<DateTime, DateTime, bool>)secondLessThanFirstCache);

    }

    public static bool IsNotBefore(DateTime left, ZonedDateTime right)
    {
        object greaterThanCache = ZonedDateTime.greaterThanCache;
        if (ZonedDateTime.greaterThanCache == null)
        {
            greaterThanCache = ZonedDateTime.greaterThanCache = new DateTimeComparison<DateTime, DateTime, bool>(ZonedDateTime.GreaterThan);
        }
        // GreaterThan tests first >= second, so this is true when left is on or after right.
        return CompareWith(left, right, (DateTimeComparison<DateTime, DateTime, bool>)greaterThanCache);
    }

    public static bool IsNotBefore(ZonedDateTime left, DateTime right)
    {
        object secondGreaterThanFirstCache = ZonedDateTime.secondGreaterThanFirstCache;
        if (ZonedDateTime.secondGreaterThanFirstCache == null)
        {
            secondGreaterThanFirstCache = ZonedDateTime.secondGreaterThanFirstCache = new DateTimeComparison<DateTime, DateTime, bool>(ZonedDateTime.SecondGreaterThanFirst);
        }
        // The operands are swapped as in the IsNotAfter overload above. SecondGreaterThanFirst
        // then evaluates left >= right.
        return CompareWith(right, left, (DateTimeComparison<DateTime, DateTime, bool>)secondGreaterThanFirstCache);
    }

    /// <summary>
    /// The Kind check runs before the null check, so an Unspecified date1 throws ArgumentException
    /// even when date2 is null. A Local date1 meets date2.local and a Utc one meets date2.utc, so
    /// nothing is converted here.
    /// </summary>
    private static bool CompareWith(DateTime date1, ZonedDateTime date2, DateTimeComparison<DateTime, DateTime, bool> comparison)
    {
        if (date1.Kind == DateTimeKind.Unspecified)
        {
            throw new ArgumentException("Date time kind error", "date1");
        }
        if (date2 == null)
        {
            throw new ArgumentNullException("date2");
        }
        if (date1.Kind == DateTimeKind.Local)
        {
            return comparison(date1, date2.local);
        }
        return comparison(date1, date2.utc);
    }

    /// <summary>
    /// All four fields are value types, so the memberwise copy is fully independent of the
    /// original.
    /// </summary>
    public object Clone()
    {
        return base.MemberwiseClone();
    }

    private static bool LessThan(DateTime first, DateTime second)
    {
        return (first <= second);
    }

    private static bool SecondLessThanFirst(DateTime first, DateTime second)
    {
        return (second <= first);
    }

    private static bool GreaterThan(DateTime first, DateTime second)
    {
        return (first >= second);
    }

    private static bool SecondGreaterThanFirst(DateTime first, DateTime second)
    {
        return (second >= first);
    }

    // Nested Types
    internal class UtcComparer : IComparer<ZonedDateTime>
    {
        // Methods
        public static UtcComparer Instance()
        {
            return new UtcComparer();
        }

        /// <summary>
        /// Local values and offsets are ignored: two instances with equal UTC compare as 0 even if
        /// their local fields differ.
        /// </summary>
        public int Compare(ZonedDateTime x, ZonedDateTime y)
        {
            if (x.GetUtc() > y.GetUtc())
            {
                return 1;
            }
            if (x.GetUtc() == y.GetUtc())
            {
                return 0;
            }
            return -1;
        }
    }

    private delegate T2 DateTimeComparison<T0, T1, T2>(T0 first, T1 second);
}
