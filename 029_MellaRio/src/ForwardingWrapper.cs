/// <summary>
/// Adds no behaviour of its own; the constructor passes the factory and value unchanged to
/// WrapperBase.
/// </summary>
internal class ForwardingWrapper : WrapperBase
{
	internal ForwardingWrapper(ExcelObjectFactory factory, object value)
		: base(factory, value)
	{
	}
}
