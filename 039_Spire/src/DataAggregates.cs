/*
 * Two aggregate classes compute Count, Sum, Avg, Min or Max over one DataTable column with
 * DataTable.Compute and keep each result in a property. Callers get the work as a delegate from
 * CreateAggregateAction and call it with the records, the column path and a property descriptor
 * whose Name picks the single aggregate to run. Each call therefore updates at most one property.
 * A DBNull result leaves the earlier value in place, so a property stays zero until a compute for
 * it returns a value.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

using Spire.Windows.Data;

using CultureInfo = System.Globalization.CultureInfo;

#region IntSummaryAggregate

/// <summary>
/// Holds integer results. Each one is converted with Convert.ToInt32, which throws
/// OverflowException when a value, such as a large Sum, falls outside the Int32 range.
/// </summary>
internal class IntSummaryAggregate : SummaryAggregateBase, ISummaryAggregate
{
	#region Ctor

	public IntSummaryAggregate(DataTable aTable)
		: base(aTable)
	{
	}

	#endregion

	#region Properties

	#region Minimum

	private int m_minValue;

	public int Minimum
	{
		get { return m_minValue; }
		set { m_minValue = value; }
	}

	#endregion

	#region Maximum

	private int m_maxValue;

	public int Maximum
	{
		get { return m_maxValue; }
		set { m_maxValue = value; }
	}

	#endregion

	#region Sum

	private int m_sum;

	public int Sum
	{
		get { return m_sum; }
		set { m_sum = value; }
	}

	#endregion

	#region Count

    private int m_count;
    public int Count
    {
        get { return m_count; }
        set { m_count = value; }
    }
    #endregion

    #region Average

    private int m_average;

	public int Average
	{
		get { return m_average; }
		set { m_average = value; }
	}

	#endregion

	#endregion

    /// <summary>
    /// Gets the calculation logic delegate.
    /// </summary>
    /// <returns>Collculation logic.</returns>
    public Action<IEnumerable, string, PropertyDescriptor> CreateAggregateAction()
    {
        // The method group is bound to this instance, so whoever invokes the delegate writes its
        // results into this object's properties.
        return ComputeValue;
    }

    /// <summary>
    /// Computes the int column aggregation selected by the descriptor.
    /// </summary>
    /// <param name="records">All view records.</param>
    /// <param name="path">The column path.</param>
    /// <param name="descriptor">The property descriptor.</param>
    private void ComputeValue(IEnumerable records, string path, PropertyDescriptor descriptor)
    {
        // The table comes from the base class's GetDataTable. Compute runs against it, not against
        // the records enumeration itself.
        var table = GetDataTable(records);

        // Matching is exact and case-sensitive on descriptor.Name. Any name other than the five
        // listed falls through every branch and changes nothing.
        if (descriptor.Name == "Count")
        {
            // The path is placed verbatim into the expression, so it must already be a valid
            // column reference for DataTable expressions. The empty filter string makes Compute
            // cover all rows.
            var boxedCount = table.Compute(string.Format(CultureInfo.InvariantCulture, "Count({0})", path), string.Empty);
            // Compute returns DBNull when there is nothing to aggregate. Skipping the assignment
            // keeps the value from the previous call.
            if (boxedCount != DBNull.Value)
                Count = System.Convert.ToInt32(boxedCount);
        }
        else if (descriptor.Name == "Sum")
        {
            var boxedSumResult = table.Compute(string.Format(CultureInfo.InvariantCulture, "Sum({0})", path), string.Empty);
            if (boxedSumResult != DBNull.Value)
                Sum = System.Convert.ToInt32(boxedSumResult);
        }
        else if (descriptor.Name == "Average")
        {
            // If Compute yields a fractional average, Convert.ToInt32 rounds to the nearest
            // integer with ties to even. For example, 2.5 becomes 2 and 3.5 becomes 4.
            var boxedAvg = table.Compute(string.Format(CultureInfo.InvariantCulture, "Avg({0})", path), string.Empty);
            if (boxedAvg != DBNull.Value)
                Average = System.Convert.ToInt32(boxedAvg);
        }
        else if (descriptor.Name == "Min")
        {
            var boxedMinResult = table.Compute(string.Format(CultureInfo.InvariantCulture, "Min({0})", path), string.Empty);
            if (boxedMinResult != DBNull.Value)
                Minimum = System.Convert.ToInt32(boxedMinResult);
        }
        else if (descriptor.Name == "Max")
        {
            var boxedMaxResult = table.Compute(string.Format(CultureInfo.InvariantCulture, "Max({0})", path), string.Empty);
            if (boxedMaxResult != DBNull.Value)
                Maximum = System.Convert.ToInt32(boxedMaxResult);
        }
    }
}

#endregion

#region DoubleSummaryAggregate

/// <summary>
/// Holds double results computed the same way as the integer version. Each branch writes to a
/// property whose name differs from the aggregate it computes.
/// </summary>
internal class DoubleSummaryAggregate : SummaryAggregateBase, ISummaryAggregate
{
	#region Ctor

	public DoubleSummaryAggregate(DataTable aTable)
		: base(aTable)
	{
	}

	#endregion

	#region Properties

	#region Highest

	private double m_highest;

	public double Highest
	{
		get { return m_highest; }
		set { m_highest = value; }
	}

	#endregion

	#region Span

	private double m_span;

	public double Span
	{
		get { return m_span; }
		set { m_span = value; }
	}

	#endregion

	#region Mean

	private double m_mean;

	public double Mean
	{
		get { return m_mean; }
		set { m_mean = value; }
	}

	#endregion

	#region Total

    private double m_total;

    public double Total
    {
        get { return m_total; }
        set { m_total = value; }
    }

    #endregion

    #region Lowest

    private double m_lowest;

	public double Lowest
	{
		get { return m_lowest; }
		set { m_lowest = value; }
	}

	#endregion

	#endregion

    /// <summary>
    /// Gets the calculation logic delegate.
    /// </summary>
    /// <returns>Collculation logic.</returns>
    public Action<IEnumerable, string, PropertyDescriptor> CreateAggregateAction()
    {
        // As in the integer class, the returned delegate writes into this instance.
        return ComputeValue;
    }


    /// <summary>
    /// Computes the double column aggregation selected by the descriptor.
    /// </summary>
    /// <param name="records">All view records.</param>
    /// <param name="path">The column path.</param>
    /// <param name="descriptor">The property descriptor.</param>
    private void ComputeValue(IEnumerable records, string path, PropertyDescriptor descriptor)
    {
        var table = GetDataTable(records);

        if (descriptor.Name == "Count")
        {
            // The Count result is stored in Total.
            var boxedCount = table.Compute(string.Format(CultureInfo.InvariantCulture, "Count({0})", path), string.Empty);
            if (boxedCount != DBNull.Value)
                Total = System.Convert.ToDouble(boxedCount);
        }
        else if (descriptor.Name == "Sum")
        {
            // The Sum result is stored in Mean.
            var boxedSumResult = table.Compute(string.Format(CultureInfo.InvariantCulture, "Sum({0})", path), string.Empty);
            if (boxedSumResult != DBNull.Value)
                Mean = System.Convert.ToDouble(boxedSumResult);
        }
        else if (descriptor.Name == "Average")
        {
            // The Avg result is stored in Lowest.
            var boxedAvg = table.Compute(string.Format(CultureInfo.InvariantCulture, "Avg({0})", path), string.Empty);
            if (boxedAvg != DBNull.Value)
                Lowest = System.Convert.ToDouble(boxedAvg);
        }
        else if (descriptor.Name == "Min")
        {
            // The Min result is stored in Highest, and the Max branch below stores its result in
            // Span. Code that reads these properties must follow this routing rather than the
            // names.
            var boxedMinResult = table.Compute(string.Format(CultureInfo.InvariantCulture, "Min({0})", path), string.Empty);
            if (boxedMinResult != DBNull.Value)
                Highest = System.Convert.ToDouble(boxedMinResult);
        }
        else if (descriptor.Name == "Max")
        {
            var boxedMaxResult = table.Compute(string.Format(CultureInfo.InvariantCulture, "Max({0})", path), string.Empty);
            if (boxedMaxResult != DBNull.Value)
                Span = System.Convert.ToDouble(boxedMaxResult);
        }
    }
}

#endregion
