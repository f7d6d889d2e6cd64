/// <summary>
/// Calls ene.acrn once per count from ena.raa, which is read again before every iteration.
/// </summary>
internal class ItemVisitor : ImageResource
{
	public ItemVisitor(ContentStream stream) : base(stream)
	{
	}

	public override void __n5feceb66ffc86f38d952786c()
	{
		for (int i = 0; i < this.ena.raa(); i++)
		{
			this.ene.acrn();
		}
	}
}
