/*
 * ArrayList of ByDayValue items that parses from and prints to comma-separated text.
 */
using System;
using System.Collections;
internal partial class WeekDayList : ArrayList
{
    public WeekDayList()
    {
    }

    public WeekDayList(int capacity) : base(capacity)
    {
    }

    public WeekDayList(string value)
    {
        // Splits on commas and removes spaces from each token before parsing, so "MO, TU" yields
        // MO and TU.
        StringTokenizer tokenizer = new StringTokenizer(value, ",");
        while (tokenizer.HasMoreTokens())
        {
            this.TryAdd(new ByDayValue(tokenizer.NextToken().Replace(" ", "")));
        }
    }

    public bool TryAdd(ByDayValue weekDay)
    {
        // Always true, since ArrayList.Add returns the new item's index.
        return (base.Add(weekDay) >= 0);
    }

    public override int Add(object weekDay)
    {
        // The cast makes adding an object of any other type throw InvalidCastException.
        return base.Add((ByDayValue) weekDay);
    }

    public void Remove(ByDayValue weekDay)
    {
        base.Remove(weekDay);
    }

    public override string ToString()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (object obj2 in this)
        {
            builder.Append(obj2).Append(',');
        }
        // Drops the trailing comma; an empty list gives an empty string.
        if (builder.Length > 0)
        {
            return builder.ToString(0, builder.Length - 1);
        }
        return builder.ToString();
    }
}
