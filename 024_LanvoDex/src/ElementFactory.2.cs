/// <summary>
/// Filter whose override returns a new ElementFactory instance on each call.
/// </summary>
internal class ElementFactory : FilterBase
{
	public override IPixelFilter __n5feceb66ffc86f38d952786c()
	{
		return new ElementFactory();
	}
}
