/// <summary>
/// Gets and sets an owning IHostProvider, and binds or resolves values by object key.
/// </summary>
interface IOwnable
{
	IHostProvider Owner();

	void Owner(IHostProvider owner);

	object Resolve(object key);

	void Bind(object key, object value);
}
