/// <summary>
/// Adds nothing to NameRangeCollection2; the constructor passes factory and source straight to its
/// base.
/// </summary>
internal class ContextWrapper2 : NameRangeCollection2
{
	internal ContextWrapper2(ExcelObjectFactory factory, object source) : base(factory, source)
	{
	}
}
