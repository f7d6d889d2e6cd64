/// <summary>
/// For a non-null acgi() value at the visited index, flags the context when it equals
/// "_PictureBullets" and passes acgi() and acgk() to xpg().
/// </summary>
internal class PictureBulletsHandler : ShapeVisitor
{
	protected override void __n5feceb66ffc86f38d952786c(ShapeContext context, int index)
	{
		ShapeContainer container = context.tjd();
		ShapePropertyEntry entry = (ShapePropertyEntry)container.acgs().dmk(index);
		if (entry.acgi() != null)
		{
			if (entry.acgi() == "_PictureBullets")
			{
				context.xpa(true);
			}
			context.xpg().__n5feceb66ffc86f38d952786c(entry.acgi(), entry.acgk());
		}
	}
}
