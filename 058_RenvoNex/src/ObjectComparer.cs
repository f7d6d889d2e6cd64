/*
 * Wraps one DateTime together with a format string that only ToString uses, and compares instances
 * by that DateTime alone. The static helpers handle null explicitly: IsEqual is true for two
 * nulls, and the earlier and later checks give false when either side is null. Equals and
 * GetHashCode also use only the date, so the format never affects equality.
 */
using System;

internal abstract class ObjectComparer
{
    private System.DateTime dateValue;
    private string defaultFormat;

    public System.DateTime GetDate()
    {
        return dateValue;
    }

    public void SetDate(System.DateTime value)
    {
        dateValue = value;
    }

    public ObjectComparer(System.DateTime p_dt, string p_strDefaultFormat)
    {
        dateValue = p_dt;
        defaultFormat = p_strDefaultFormat;
    }
    /// <summary>
    /// An empty format makes ToString fall back to DateTime's general format.
    /// </summary>
    public ObjectComparer(System.DateTime p_dt) : this(p_dt, "")
    {
    }

    public static bool IsNotEqual(ObjectComparer p_dt1, ObjectComparer p_dt2)
    {
        return !IsEqual(p_dt1, p_dt2);
    }

    public static bool IsEarlierThan(ObjectComparer p_dt1, ObjectComparer p_dt2)
    {
        // With a null on either side both ordering checks return false, even though the dates are
        // not equal.
        if (
             IsEqual(p_dt1, null) ||
             IsEqual(p_dt2, null))
        {
            return false;
        }

        return p_dt1.dateValue < p_dt2.dateValue;
    }

    public static bool IsEqual(ObjectComparer p_dt1, ObjectComparer p_dt2)
    {
        // Two identical references, including two nulls, count as equal before any null check
        // runs.
        if (
             object.ReferenceEquals(p_dt1, p_dt2))
        {
            return true;
        }
        if (object.
             ReferenceEquals(
             (object)p_dt1, (object)null) ||
                 object.ReferenceEquals(
             (object)p_dt2, (object)null))
        {
            return false;
        }

        // DateTime equality compares ticks and ignores Kind.
        return p_dt1.dateValue == p_dt2.dateValue;
    }

    public static bool IsLaterThan(ObjectComparer p_dt1, ObjectComparer p_dt2)
    {
        if (
             IsEqual(p_dt1, null) ||
             IsEqual(p_dt2, null))
        {
            return false;

        }

        return p_dt1.dateValue > p_dt2.dateValue;
    }
    public override bool Equals(object p_obj)
    {
        if (p_obj == null)
        {
            return false;
        }

        // An argument that is not an ObjectComparer becomes null here and ends in false.
        ObjectComparer other = p_obj as ObjectComparer;
        if (
             IsNotEqual(other, null))
        {
            return other.dateValue == this.dateValue;
        }

        return false;
    }

    public override int GetHashCode()
    {
        return dateValue.GetHashCode();
    }
    public override string ToString()
    {
        // An EndCondition, for example, prints only its year, month and day digits.
        return dateValue.ToString(defaultFormat);
    }
}
