// Written from its callers: the crosses-between-categories flag of the two chart axis classes (LogarithmicAxis of the
// PagePreview pages, ChartLayout of the ChartView pages). The renderers give each category its own slot when it is set;
// the series-kind pass (ArrayConstantReader.SerializeTable / AxisScaleSolver.ReadRecordTable) clears it for the kinds drawn on the tick marks and
// copies it from the primary to the secondary axis.

internal partial class LogarithmicAxis
{
	private bool betweenCategories = true;

	internal bool IsBetweenCategories()
	{
		return this.betweenCategories;
	}

	internal void IsBetweenCategories(bool value)
	{
		this.betweenCategories = value;
	}
}

internal partial class ChartLayout
{
	private bool betweenCategories = true;

	internal bool IsBetweenCategories()
	{
		return betweenCategories;
	}

	internal void IsBetweenCategories(bool value)
	{
		betweenCategories = value;
	}
}
