/*
 * Holds one instant as a pair of DateTime values, one of Utc kind and one of Local kind, plus two
 * offsets, and compares such pairs with each other and with single DateTime values. The public
 * constructors fill both fields, either directly or by deriving the missing one through
 * DateTimeZoneConverter.ged, and reject Unspecified kinds. Comparisons between two instances need
 * the relation to hold on both fields, while comparisons against a plain DateTime go through
 * Compare, which picks the field matching that value's kind. UtcStartComparer orders instances by
 * their UTC field alone.
 */
using System;
using System.Collections.Generic;

internal class DualZoneDateTime : ICloneable
{
    /// <summary>
    /// Bounds with both fields at the DateTime extremes and zero offsets, built in the static
    /// constructor through the private parameterless constructor.
    /// </summary>
    public static readonly DualZoneDateTime MinValue;
    public static readonly DualZoneDateTime MaxValue;
    private DateTime _utc;
    private DateTime _local;
    /// <summary>
    /// _preSpan backs UtcOffset and receives the constructors' utcOffset argument; _followSpan
    /// backs LocalOffset and receives localOffset.
    /// </summary>
    private TimeSpan _preSpan;
    private TimeSpan _followSpan;
    /// <summary>
    /// Delegate caches, each filled on first use by the matching Date method and reused afterwards.
    /// </summary>
    private static DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> _lessThanDate;
    private static DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> _greaterThanDate;
    private static DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> _lessThanOrEqualDate;
    private static DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> _greaterThanOrEqualDate;
    static DualZoneDateTime()
    {
        DualZoneDateTime.MinValue = new DualZoneDateTime();
        DualZoneDateTime.MinValue._utc = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DualZoneDateTime.MinValue._local = new DateTime(1, 1, 1, 0, 0, 0, DateTimeKind.Local);
        DualZoneDateTime.MinValue._preSpan = TimeSpan.Zero;
        DualZoneDateTime.MinValue._followSpan = TimeSpan.Zero;
        DualZoneDateTime.MaxValue = new DualZoneDateTime();
        // Ends at 23:59:59.999, which is below DateTime.MaxValue by its sub-millisecond ticks.
        DualZoneDateTime.MaxValue._utc = new DateTime(9999, 12, 31, 23, 59, 59, 999, DateTimeKind.Utc);
        DualZoneDateTime.MaxValue._local = new DateTime(9999, 12, 31, 23, 59, 59, 999, DateTimeKind.Local);
        DualZoneDateTime.MaxValue._preSpan = TimeSpan.Zero;
        DualZoneDateTime.MaxValue._followSpan = TimeSpan.Zero;
    }
    public DateTime UtcDateTime() { return _utc; }
    public TimeSpan UtcOffset() { return _preSpan; }
    public TimeSpan LocalOffset() { return _followSpan; }
    /// <summary>
    /// Keeps the given value in the field matching its kind and derives the other field by passing
    /// that value, both offsets and the target kind to DateTimeZoneConverter.ged; Unspecified is
    /// rejected because no field could be chosen for it.
    /// </summary>
    public DualZoneDateTime(DateTime dateTime, TimeSpan localOffset, TimeSpan utcOffset)
    {
        if (dateTime.Kind == DateTimeKind.Unspecified)
        {
            throw new ArgumentException("Date time kind error", "dateTime");
        }
        _preSpan = utcOffset;
        _followSpan = localOffset;
        if (dateTime.Kind == DateTimeKind.Local)
        {

            _local = dateTime;
            _utc = DateTimeZoneConverter.ged(_local, _followSpan, _preSpan, DateTimeKind.Utc);

        }
        else
        {
            
            _utc = dateTime;
            _local = DateTimeZoneConverter.ged(_utc, _followSpan, _preSpan, DateTimeKind.Local);
        }
    }
    /// <summary>
    /// Only the kinds are validated; the two values are stored as given, with no check that they
    /// describe the same instant.
    /// </summary>
    public DualZoneDateTime(DateTime utc, DateTime local, TimeSpan localOffset, TimeSpan utcOffset)
    {
        if (utc.Kind != DateTimeKind.Utc)
        {
            throw new ArgumentException("Date time kind error", "utc");
        }
        if (local.Kind != DateTimeKind.Local)
        {
            throw new ArgumentException("Date time kind error", "local");
        }
        _preSpan = utcOffset;
        _followSpan = localOffset;
        _utc = utc;
        _local = local;
    }
    private DualZoneDateTime()
    {
    }
    public DateTime LocalDateTime() { return _local; }

    /// <summary>
    /// True only when both fields agree: a UTC field one hour earlier but an equal local field
    /// gives false. Both arguments must be non-null.
    /// </summary>
    public static bool LessThan(DualZoneDateTime left, DualZoneDateTime right) { return left.UtcDateTime() < right.UtcDateTime() && left._local < right._local; }

    public static bool GreaterThan(DualZoneDateTime left, DualZoneDateTime right) { return left.UtcDateTime() > right.UtcDateTime() && left._local > right._local; }

    public static bool LessThanOrEqual(DualZoneDateTime left, DualZoneDateTime right) { return left.UtcDateTime() <= right.UtcDateTime() && left._local <= right._local; }

    public static bool GreaterThanOrEqual(DualZoneDateTime left, DualZoneDateTime right) { return left.UtcDateTime() >= right.UtcDateTime() && left._local >= right._local; }

    public static bool LessThanDate(DateTime left, DualZoneDateTime right)
    {
        DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> comparison;
        comparison = DualZoneDateTime._lessThanDate;
        if (DualZoneDateTime._lessThanDate == null)
        {
            // The delegate is created only on the first call and stored, so later calls reuse it.
            comparison = (DualZoneDateTime._lessThanDate = new DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool>(DualZoneDateTime.IsEarlier));
        }
        return DualZoneDateTime.Compare(left, right, comparison);
    }

    public static bool GreaterThanDate(DualZoneDateTime left, DateTime right)
    {
        DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> comparison;
        comparison = DualZoneDateTime._greaterThanDate;
        if (DualZoneDateTime._greaterThanDate == null)
        {
            comparison = (DualZoneDateTime._greaterThanDate = new DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool>(DualZoneDateTime.IsEarlier));
        }
        // Operands are passed swapped, so IsEarlier(right, left) tests left > right against the
        // field that matches right's kind.
        return DualZoneDateTime.Compare(right, left, comparison);
    }

    public static bool LessThanOrEqualDate(DateTime left, DualZoneDateTime right)
    {
        DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> comparison;
        comparison = DualZoneDateTime._lessThanOrEqualDate;
        if (DualZoneDateTime._lessThanOrEqualDate == null)
        {
            comparison = (DualZoneDateTime._lessThanOrEqualDate = new DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool>(DualZoneDateTime.IsNotAfter));
        }
        // IsNotAfter(left, right) tests left <= right; for
        // instance, equal instants give true.
        return DualZoneDateTime.Compare(left, right, comparison);
    }

    public static bool GreaterThanOrEqualDate(DualZoneDateTime left, DateTime right)
    {
        DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> comparison;
        comparison = DualZoneDateTime._greaterThanOrEqualDate;
        if (DualZoneDateTime._greaterThanOrEqualDate == null)
        {
            comparison = (DualZoneDateTime._greaterThanOrEqualDate = new DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool>(DualZoneDateTime.IsNotAfter));
        }
        // Operands are passed swapped, so IsNotAfter(right, left) tests right <= left, which is
        // the inclusive form of GreaterThanDate; equal instants give true.
        return DualZoneDateTime.Compare(right, left, comparison);
    }

    /// <summary>
    /// Throws for a null date2 or an Unspecified date1, then compares date1 with date2's local
    /// field when date1 is Local and with its UTC field when it is Utc, so both operands share a
    /// kind. A Utc date1 of 10:00 against a _utc of 11:00 with IsEarlier gives true whatever _local
    /// holds.
    /// </summary>
    private static bool Compare(DateTime date1, DualZoneDateTime date2, DualZoneDateTime.DateTimeComparison<DateTime, DateTime, bool> comparison)
    {
        if (date2 == null)
        {
            throw new ArgumentNullException("date2");
        }
        if (date1.Kind == DateTimeKind.Unspecified)
        {
            throw new ArgumentException("Date time kind error", "date1");
        }
        if (date1.Kind == DateTimeKind.Local)
        {
            return comparison(date1, date2._local);
        }
        return comparison(date1, date2._utc);
    }
    public object Clone()
    {
        // DateTime and TimeSpan are value types, so the shallow copy shares no mutable state with
        // the source.
        return base.MemberwiseClone();
    }

    private static bool IsEarlier(DateTime first, DateTime second)
    {
        return first < second;
    }

    private static bool IsLater(DateTime first, DateTime second)
    {
        return second < first;
    }

    private static bool IsAfter(DateTime first, DateTime second)
    {
        return first > second;
    }

    private static bool IsBefore(DateTime first, DateTime second)
    {
        return second > first;
    }

    private static bool IsNotAfter(DateTime first, DateTime second)
    {
        return first <= second;
    }

    internal class UtcStartComparer : IComparer<DualZoneDateTime>
    {
        /// <summary>
        /// Returns a new comparer on every call rather than a shared one.
        /// </summary>
        public static DualZoneDateTime.UtcStartComparer Instance()
        {
            return new DualZoneDateTime.UtcStartComparer();
        }

        /// <summary>
        /// Orders by the UTC field alone, so two instances with equal UTC values give 0 even if
        /// their local fields or offsets differ. Neither argument may be null.
        /// </summary>
        public int Compare(DualZoneDateTime x, DualZoneDateTime y)
        {
            int num;
            if (x.UtcDateTime() > y.UtcDateTime())
            {
                num = 1;
            }
            else if (x.UtcDateTime() == y.UtcDateTime())
            {
                num = 0;
            }
            else
            {
                num = -1;
            }
            return num;
        }
    }

    /// <summary>
    /// Shape of the cached comparison delegates; the shown code uses it only with two DateTime
    /// arguments and a bool result.
    /// </summary>
    private delegate T2 DateTimeComparison<T0, T1, T2>(T0 first, T1 second);
}
