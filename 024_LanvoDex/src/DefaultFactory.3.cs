/// <summary>
/// Each Create call returns a fresh DefaultFactory, typed as Factory.
/// </summary>
internal class DefaultFactory :
FactoryBase
{
	public override Factory Create()
	{
		return new DefaultFactory();
	}
}
