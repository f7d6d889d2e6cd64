// CellTokenMapper.ValueKindToName, called by the conditional-format writers (SheetXmlWriter8.4/8.9) for a "cell is" rule's
// operator (FormulaRecord2.KindValue): the operator's name in the sheet XML, the same names as the project's own
// WorksheetXmlWriter5.GetString(ComparisonOperatorType) (XLS.FormatSerialization.cs).
internal partial class CellTokenMapper
{
	internal static string ValueKindToName(MellaRio.ComparisonOperatorType value)
	{
		switch (value)
		{
		case MellaRio.ComparisonOperatorType.None:
			return "";
		case MellaRio.ComparisonOperatorType.Between:
			return "between";
		case MellaRio.ComparisonOperatorType.NotBetween:
			return "notBetween";
		case MellaRio.ComparisonOperatorType.Equal:
			return "equal";
		case MellaRio.ComparisonOperatorType.NotEqual:
			return "notEqual";
		case MellaRio.ComparisonOperatorType.Greater:
			return "greaterThan";
		case MellaRio.ComparisonOperatorType.Less:
			return "lessThan";
		case MellaRio.ComparisonOperatorType.GreaterOrEqual:
			return "greaterThanOrEqual";
		case MellaRio.ComparisonOperatorType.LessOrEqual:
			return "lessThanOrEqual";
		default:
			throw new System.ArgumentOutOfRangeException("value");
		}
	}
}
