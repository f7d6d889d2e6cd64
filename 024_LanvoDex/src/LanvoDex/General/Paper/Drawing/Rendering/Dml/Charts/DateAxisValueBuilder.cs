/*
 * Builds the data points for a date axis whose dates are stored as OLE Automation doubles.
 * ResolveAutomaticUnits runs first, because it can replace Automatic units with units picked from
 * how far apart the input dates are, and the loops read those units through ChartAxisHelper
 * afterwards. The loops then step from a start date to an end date one base unit at a time. At
 * each major interval they emit a labelled point, and elsewhere a plain numeric point.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts
{
    internal class DateAxisValueBuilder : sprᾦ
        {
            internal DateAxisValueBuilder(ChartAxis aAxis)
                : base(aAxis)
            {
            }
            /// <summary>
            /// Days passes the fractional amount through, while Years and every other unit truncate
            /// it to an int, so 2.7 adds 2 months in the default branch.
            /// </summary>
            internal static DateTime AddTimeUnit(DateTime aDateTime, double aAmount, TimeUnit aTimeUnit)
            {
                switch (aTimeUnit)
                {
                    case TimeUnit.Days:
                        return aDateTime.AddDays(aAmount);
                    case TimeUnit.Years:
                        return aDateTime.AddYears((int) aAmount);
                    default:
                        return aDateTime.AddMonths((int) aAmount);
                }
            }
            protected override DataPoint2[] BuildDataPoints(DataPoint2[] aValues)
            {
                ResolveAutomaticUnits(aValues);
                // A NaN bound falls back to the first or last input value, so aValues must not be
                // empty or the indexing throws.
                double fromDate = Double.IsNaN(ChartAxisHelper.ᜈ().ᜂ())
                    ? aValues[0].ᜀ()
                    : ChartAxisHelper.ᜈ().ᜂ();
                DateTime minDate = DateTime.FromOADate(fromDate);
                double toDate = Double.IsNaN(ChartAxisHelper.ᜈ().ᜀ())
                    ? aValues[aValues.Length - 1].ᜀ()
                    : ChartAxisHelper.ᜈ().ᜀ();
                DateTime maxDate = DateTime.FromOADate(toDate);
                // Counts one point per base-unit step from minDate until it reaches or passes
                // maxDate, plus the start. Days from Jan 1 to Jan 3 gives 3, and a maxDate not
                // after minDate gives 1.
                int counter = 1;
                for (DateTime roundingDate = minDate; roundingDate < maxDate; roundingDate = AddTimeUnit(roundingDate, 1d, ChartAxisHelper.luj()))
                {
                    counter++;
                }

                DateTime currentDate = minDate;
                DateTime endDate = minDate;
                DataPoint2[] aniDates = new DataPoint2[counter];
                for (int i = 0; i < counter; i++)
                {
                    // endDate holds the next labelled date and only moves on when currentDate
                    // meets it exactly. With a base of Days and a major step of 7 Days, labels
                    // land at i = 0, 7 and 14.
                    if (endDate == currentDate)
                    {
                        aniDates[i] = new ChartLabel(i, currentDate.ToOADate(), ChartAxisHelper.ᜫ(), ChartAxisHelper.ᜎ());
                        endDate = AddTimeUnit(endDate, ChartAxisHelper.ᜊ(), ChartAxisHelper.lup());
                    }
                    else
                    {
                        aniDates[i] = new NumericDataPoint(i, (float) currentDate.ToOADate(), false);
                    }

                    currentDate = AddTimeUnit(currentDate, 1d, ChartAxisHelper.luj());
                }

                return ᜂ(aniDates);
            }

            private void ResolveAutomaticUnits(DataPoint2[] aValues)
            {
                // Returns early only when neither unit is Automatic.
                if (ChartAxisHelper.luj() != TimeUnit.Automatic && ChartAxisHelper.lup() != TimeUnit.Automatic)
                {
                    return;
                }

                DateTime minDate = DateTime.FromOADate(aValues[0].ᜀ());
                DateTime maxDate = DateTime.FromOADate(aValues[aValues.Length - 1].ᜀ());
                TimeSpan dateSpan = maxDate - minDate;
                int daySpan = Math.Abs(dateSpan.Days);
                // Average whole-day gap between points, using integer division. Ten points
                // spanning 900 days give 100. A zero result, from a single point or close dates,
                // becomes 1 so the divisions below stay meaningful.
                int gcd = aValues.Length > 1 ? daySpan / (aValues.Length - 1) : 0;
                if (gcd == 0)
                {
                    gcd = 1;
                }

                // With gcd 100 this picks Months and an interval of 100/28 = 3, unless ᜊ() already
                // holds a non-NaN interval, which is kept.
                if (ChartAxisHelper.lup() == TimeUnit.Automatic)
                {
                    if (gcd >= 365)
                    {
                        ChartAxisHelper.ᜁ(TimeUnit.Years);
                        ChartAxisHelper.ᜁ(Double.IsNaN(ChartAxisHelper.ᜊ()) ? gcd / 365 : ChartAxisHelper.ᜊ());
                    }
                    else if (gcd >= 28)
                    {
                        ChartAxisHelper.ᜁ(TimeUnit.Months);
                        ChartAxisHelper.ᜁ(Double.IsNaN(ChartAxisHelper.ᜊ()) ? gcd / 28 : ChartAxisHelper.ᜊ());
                    }
                    else
                    {
                        ChartAxisHelper.ᜁ(TimeUnit.Days);
                        ChartAxisHelper.ᜁ(Double.IsNaN(ChartAxisHelper.ᜊ()) ? gcd : ChartAxisHelper.ᜊ());
                    }
                }

                // Smallest gap in days between neighbouring values, starting at 365, so one value,
                // or gaps all a year or more, lead to Years.
                int minMinorYearDiff = 365;
                for (int i = 0; i < aValues.Length - 1; i++)
                {
                    DateTime date = DateTime.FromOADate(aValues[i].ᜀ());
                    DateTime date_2 = DateTime.FromOADate(aValues[i + 1].ᜀ());
                    TimeSpan yearSpan = date_2 - date;
                    minMinorYearDiff = Math.Min(minMinorYearDiff, Math.Abs(yearSpan.Days));
                }

                if (minMinorYearDiff >= 365)
                {
                    ChartAxisHelper.ᜂ(TimeUnit.Years);
                }
                else if (minMinorYearDiff >= 28)
                {
                    ChartAxisHelper.ᜂ(TimeUnit.Months);
                }
                else
                {
                    ChartAxisHelper.ᜂ(TimeUnit.Days);
                }
            }
        }
}
