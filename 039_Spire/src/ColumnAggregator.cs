/*
 * Computes integer summary values (count, max, min, average and sum) over a collection and stores
 * each one in the property of the same name. The two factory methods return delegates that choose
 * the aggregate from the property descriptor's name and run it through queryable extension methods
 * keyed by a member name, optionally with an extra expression. When the flag is set and the
 * collection has at least one item, the query is rebuilt from a parallel query made for the first
 * item's runtime type. The remaining methods set, adjust or read the properties by name, with Sum
 * kept as a running total by adding and subtracting values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Spire.Linq;

internal class ColumnAggregator : ISummaryAggregateProvider, IFlagHolder, IPropertyAccessor
{
    /// <summary>
    /// Read by both delegates each time they run, so a change takes effect on the next aggregation
    /// without recreating the delegate.
    /// </summary>
    private bool isFlagged;

    public int Count { get; set; }

    public int Max { get; set; }

    public int Min { get; set; }

    public int Average { get; set; }

    public int Sum { get; set; }

    /// <summary>
    /// The aggregate method.
    /// </summary>
    public Action<IEnumerable, string, PropertyDescriptor> CreateAggregateAction()
    {
        // The descriptor's name picks which aggregate runs, while memberName picks the member of
        // each item it runs over; a descriptor name matching no case leaves every property
        // unchanged.
        return (items, memberName, propertyDescriptor) =>
        {
            var name = propertyDescriptor.Name;
            var queryableUnitPrices = items.AsQueryable();

            if (GetIsFlagged())
            {
                var enumerator = items.GetEnumerator();
                // On an empty collection MoveNext fails and the plain queryable is kept, since
                // there is no first item to take a type from.
                if (enumerator.MoveNext())
                {
                    var parallelQuery = items.GetParallelQuery(enumerator.Current.GetType());
                    queryableUnitPrices = parallelQuery.AsQueryable();
                }
            }

            switch (name)
            {
                case "Count":
                    Count = queryableUnitPrices.Count();
                    break;
                case "Max":
                    this.Max = Convert.ToInt32(queryableUnitPrices.Max(memberName));
                    break;
                case "Min":
                    this.Min = Convert.ToInt32(queryableUnitPrices.Min(memberName));
                    break;
                case "Average":
                    // Convert.ToInt32 rounds a fractional result to the nearest integer, with
                    // halves going to the even neighbour: an average of 2.5 becomes 2 and 3.5
                    // becomes 4.
                    this.Average = Convert.ToInt32(queryableUnitPrices.Average(memberName));
                    break;
                case "Sum":
                    this.Sum = Convert.ToInt32(queryableUnitPrices.Sum(memberName));
                    break;
            }
        };
    }

    /// <summary>
    /// The aggregate method.
    /// </summary>
    public Action<IEnumerable, string, System.Linq.Expressions.Expression<Func<string, object, object>>, PropertyDescriptor> GetAggregateAction()
    {
        // Same steps as CreateAggregateAction, except that the extra expression is passed along to
        // the Max, Min, Average and Sum calls.
        return (items, memberName, param, propertyDescriptor) =>
        {
            var name = propertyDescriptor.Name;
            var queryableUnitPrices = items.AsQueryable();

            if (GetIsFlagged())
            {
                var enumerator = items.GetEnumerator();
                if (enumerator.MoveNext())
                {
                    var parallelQuery = items.GetParallelQuery(enumerator.Current.GetType());
                    queryableUnitPrices = parallelQuery.AsQueryable();
                }
            }

            switch (name)
            {
                case "Count":
                    Count = queryableUnitPrices.Count();
                    break;
                case "Max":
                    this.Max = Convert.ToInt32(queryableUnitPrices.Max(memberName, param));
                    break;
                case "Min":
                    this.Min = Convert.ToInt32(queryableUnitPrices.Min(memberName, param));
                    break;
                case "Average":
                    this.Average = Convert.ToInt32(queryableUnitPrices.Average(memberName, param));
                    break;
                case "Sum":
                    this.Sum = Convert.ToInt32(queryableUnitPrices.Sum(memberName, param));
                    break;
            }
        };
    }

    public bool GetIsFlagged()
    {
        return isFlagged;
    }

    public void SetIsFlagged(bool value)
    {
        isFlagged = value;
    }

    public void SetPropertyValue(object value, string propertyName)
    {
        switch (propertyName)
        {
            case "Count":
                // The cast unboxes, so the value must be a boxed int or an InvalidCastException is
                // thrown; unknown names are ignored.
                Count = (int)value;
                break;
            case "Max":
                Max = (int)value;
                break;
            case "Min":
                Min = (int)value;
                break;
            case "Average":
                Average = (int)value;
                break;
            case "Sum":
                Sum = (int)value;
                break;
        }
    }

    public void ClearPropertyValue(object value, string propertyName)
    {
        switch (propertyName)
        {
            case "Count":
                // Count always drops by exactly one, whatever the value, while Sum subtracts the
                // value converted to an int; other names are ignored.
                Count = Count - 1;
                break;
            case "Sum":
                Sum = Sum - Convert.ToInt32(value);
                break;
        }
    }

    public void ValidatePropertyValue(object value, string propertyName)
    {
        if (propertyName == "Sum")
        {
            // Adds to Sum only, the counterpart of the subtraction in ClearPropertyValue.
            Sum = Sum + Convert.ToInt32(value);
        }
    }

    public object GetPropertyValue(string propertyName)
    {
        if (propertyName == "Sum")
        {
            return Sum;
        }

        // Every name other than Sum reads as 0, even when that property holds a computed value.
        return 0;
    }
}
