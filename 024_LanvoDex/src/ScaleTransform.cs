/// <summary>
/// Rescales bounds: keeps the original start and takes the new end from an Extent whose end is set
/// to its length times the parameter value.
/// </summary>
internal class ScaleTransform : Transform
{
	public override Bounds Apply(Bounds A_0)
	{
		Extent a = new Extent(A_0);
		a.SetEnd(a.GetLength() * GetParameter().GetValue());
		return new Bounds(A_0.GetStart(), a.GetEnd());
	}

	protected override Transform CreateNew()
	{
		return new ScaleTransform();
	}
}
