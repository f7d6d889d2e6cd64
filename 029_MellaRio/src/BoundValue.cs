/// <summary>
/// An ExternNameCollection built from a factory and a parent object, adding nothing of its own.
/// </summary>
internal class BoundValue : ExternNameCollection
{
	internal BoundValue(ExcelObjectFactory factory, object parent)
		: base(factory, parent)
	{
	}
}
