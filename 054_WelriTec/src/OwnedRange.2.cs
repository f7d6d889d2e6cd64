/// <summary>
/// An IndexRange tagged with the OwnerInfo the span belongs to.
/// </summary>
internal class OwnedRange : IndexRange
{
	internal OwnerInfo Owner;

	internal OwnedRange(int start, int end, OwnerInfo owner) : base(start, end)
	{
		this.Owner = owner;
	}
}
