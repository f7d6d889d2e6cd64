using LanvoDex.Actions;

/// <summary>
/// Length made of the sum of two lengths.
/// </summary>
internal class CombinedLength : DifferenceBase
{
	public CombinedLength(Length2 left, Length2 right) : base(left, right)
	{
	}

	protected internal override double Measure(DataPoint3 point)
	{
		return GetLeft().Measure(point) + GetRight().Measure(point);
	}

	public override string ToString()
	{
		return string.Concat(GetLeft(), PdfNamedAction.DecodeString("", 11), GetRight());
	}
}
