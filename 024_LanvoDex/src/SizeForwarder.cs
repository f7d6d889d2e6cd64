/// <summary>
/// Passes the wrapped element's value and its tags to a visitor in a single call.
/// </summary>
internal class SizeForwarder : FormatComparerBase
{
	internal SizeForwarder(LayoutElement2 element)
	{
		ygk = element;
	}

	internal override void __n5feceb66ffc86f38d952786c(IElementVisitor visitor)
	{
		visitor.__n5feceb66ffc86f38d952786c(ygk.__n5feceb66ffc86f38d952786c(), ygk.GetTags());
	}
}
