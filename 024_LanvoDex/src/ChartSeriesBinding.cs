/*
 * Picks which series data a chart binding reads and serves data points from it. The directly set
 * Source comes first, otherwise the override reference's Data. GetItem makes up placeholder points
 * when data is missing, so callers always get a point. GetAllItems and SumValues read Source
 * straight away and need it to resolve to non-null.
 */
using System;

internal class ChartSeriesBinding
{
    private SeriesData source;
    private SeriesReference overrideSeries;

    internal SeriesData Source
    {
        get
        {
            // Setting Source back to null lets the override's Data show through again.
            if (this.source != null)
            {
                return this.source;
            }
            if (this.overrideSeries == null)
            {
                return null;
            }
            return this.overrideSeries.Data;
        }
        set
        {
            this.source = value;
        }
    }

    internal SeriesReference Override
    {
        get
        {
            return this.overrideSeries;
        }
        set
        {
            this.overrideSeries = value;
        }
    }

    public DataPoint2 GetItem(int A_0)
    {
        DataPoint2 result;
        // With no data at all, each index gets a text label one higher, so index 0 reads "1" and
        // index 4 reads "5".
        if (Source == null)
        {
            result = new TextDataPoint(A_0, (A_0 + 1).ToString());
        }
        else
        {
            DataPoint2 item = (DataPoint2)Source.Values.GetItem(A_0);
            // Data exists but this index holds nothing: a numeric point valued one above the index
            // is returned, e.g. index 2 gives 2 → 3.
            if (item == null)
            {
                return new NumericDataPoint(A_0, (float)(A_0 + 1));
            }
            result = item;
        }
        return result;
    }

    /// <summary>
    /// Source must be set. The array has Values.Count or Index slots, whichever is larger, and any slot not filled stays null.
    /// </summary>
    internal DataPoint2[] GetAllItems()
    {
        DataPoint2[] array = new DataPoint2[Math.Max(Source.Values.Count, Source.Index)];
        int num = 0;
        // Indexes run to Source.Index rather than Values.Count, and each one goes through GetItem,
        // so gaps come back as numeric placeholders.
        for (int i = 0; i < Source.Index; i++)
        {
            DataPoint2 item = this.GetItem(i);
            if (item != null)
            {
                array[num] = item;
                num++;
            }
        }
        return array;
    }

    internal float SumValues()
    {
        double num = 0.0;
        // This walks every stored entry, not just those below Index. It adds them in double and
        // narrows to float only at the end. An entry that is not a DataPoint2 throws on the cast.
        foreach (object obj in Source.Values.Entries)
        {
            num += ((DataPoint2)obj).GetValue();
        }
        return (float)num;
    }
}
