/// <summary>
/// Adds nothing to PivotCacheFieldCollection; the constructor passes factory and source straight to
/// its base.
/// </summary>
internal class TypedContextWrapper : PivotCacheFieldCollection
{
	internal TypedContextWrapper(ExcelObjectFactory factory, object source) : base(factory, source)
	{
	}
}
