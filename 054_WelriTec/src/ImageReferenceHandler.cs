/// <summary>
/// Forwards the shape info's entry at the visited index to the object returned by the context's
/// xpg().
/// </summary>
internal class ImageReferenceHandler : ShapeVisitor
{
	protected override void __n5feceb66ffc86f38d952786c(ShapeContext context, int index)
	{
		ShapeInfo shapeInfo = context.tjg();
		context.xpg().__n5feceb66ffc86f38d952786c(shapeInfo.advh(index));
	}
}
