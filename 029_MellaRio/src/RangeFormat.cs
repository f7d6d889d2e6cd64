internal partial class RangeFormat
{
	internal int Priority;

	internal bool IsEnabled;

	internal ChannelState Operand;

	internal ToggleState2 SecondOperand;

	internal int StartRow;

	internal int EndRow;

	internal int StartColumn;

	internal int EndColumn;

	internal int RuleType;

	internal int DxfIndex;

	internal bool IsAboveAverage;

	internal bool StopIfTrue;

	internal bool IsPercent;

	internal bool IsBottom;

	internal bool IsRank;

	internal bool IsText;

	internal bool IsTimePeriod;

	internal CellFormat7 ColorScale = null;

	internal IndexRange DataBar;

	/// <summary>
	/// Priority and DxfIndex start at -1, while ColorScale is null and DataBar is left at its
	/// default.
	/// </summary>
	internal RangeFormat()
	{
		Priority = -1;
		IsEnabled = false;
		Operand = null;
		SecondOperand = null;
		StartRow = 0;
		EndRow = 0;
		StartColumn = 0;
		EndColumn = 0;
		RuleType = 0;
		DxfIndex = -1;
		IsAboveAverage = false;
		StopIfTrue = false;
		IsPercent = false;
		IsBottom = false;
		IsRank = false;
		IsText = false;
		IsTimePeriod = false;
	}

	/// <summary>
	/// Decides whether two rules cover the same range with the same type and operands. Priority,
	/// DxfIndex, the boolean options, ColorScale and DataBar are not compared, so rules differing
	/// only in those still match.
	/// </summary>
	internal bool MatchesFormat(RangeFormat A_0)
	{
		if (StartRow != A_0.StartRow)
		{
			return false;
		}
		if (EndRow != A_0.EndRow)
		{
			return false;
		}
		if (StartColumn != A_0.StartColumn)
		{
			return false;
		}
		if (EndColumn != A_0.EndColumn)
		{
			return false;
		}
		if (RuleType != A_0.RuleType)
		{
			return false;
		}
		// Both operands must be null, or both non-null and equal by HasSameValues; one null and
		// one set is a mismatch.
		if (Operand != null)
		{
			if (A_0.Operand == null)
			{
				return false;
			}
			if (!Operand.HasSameValues(A_0.Operand))
			{
				return false;
			}
		}
		else if (A_0.Operand != null)
		{
			return false;
		}
		if (SecondOperand != null)
		{
			// SecondOperand follows the same null rule, using IsSameAs for the comparison.
			if (A_0.SecondOperand == null || !SecondOperand.IsSameAs(A_0.SecondOperand))
			{
				return false;
			}
		}
		else if (A_0.SecondOperand != null)
		{
			return false;
		}
		return true;
	}
}
