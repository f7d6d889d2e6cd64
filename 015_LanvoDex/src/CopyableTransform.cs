/// <summary>
/// Chainable effect whose copy method returns a new default instance, carrying no state over.
/// </summary>
internal class CopyableTransform : EffectBase, IChainable
{
	public override IChainable __n4e07408562bedb8b60ce05c1()
	{
		return new CopyableTransform();
	}
}
