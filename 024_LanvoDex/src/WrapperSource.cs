/// <summary>
/// Wraps a SourceData, new by default, and builds a BitmapSource from its alft() on each
/// CreateSource call.
/// </summary>
internal class WrapperSource : SourceBase
{
	public SourceData GetSource()
	{
		return aexk;
	}
	public void SetSource(SourceData A_0)
	{
		aexk = A_0;
	}
	public override IBitmapSource CreateSource()
	{
		return new BitmapSource(aexk.alft());
	}
	public WrapperSource()
	{
		aexk = new SourceData();
	}
}
