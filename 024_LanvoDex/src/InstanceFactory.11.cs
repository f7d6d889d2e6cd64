/// <summary>
/// Overrides CreateNode to return a new InstanceFactory on each call, so callers always get a
/// separate Stage object.
/// </summary>
internal class InstanceFactory : FactoryStage
{
	public override Stage CreateNode()
	{
		return new InstanceFactory();
	}
}
