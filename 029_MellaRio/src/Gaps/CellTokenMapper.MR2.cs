// CellTokenMapper.akns, called by the sheet XML reader (SheetReader3.12) for a "cell is" rule's operator attribute: the
// operator from its name in the sheet XML, the reverse of ValueKindToName (Gaps/CellTokenMapper.MR1.cs).
internal partial class CellTokenMapper
{
	internal static MellaRio.ComparisonOperatorType akns(string name)
	{
		switch (name)
		{
		case "between":
			return MellaRio.ComparisonOperatorType.Between;
		case "notBetween":
			return MellaRio.ComparisonOperatorType.NotBetween;
		case "equal":
			return MellaRio.ComparisonOperatorType.Equal;
		case "notEqual":
			return MellaRio.ComparisonOperatorType.NotEqual;
		case "greaterThan":
			return MellaRio.ComparisonOperatorType.Greater;
		case "lessThan":
			return MellaRio.ComparisonOperatorType.Less;
		case "greaterThanOrEqual":
			return MellaRio.ComparisonOperatorType.GreaterOrEqual;
		case "lessThanOrEqual":
			return MellaRio.ComparisonOperatorType.LessOrEqual;
		default:
			return MellaRio.ComparisonOperatorType.None;
		}
	}
}
