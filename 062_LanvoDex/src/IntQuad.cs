/// <summary>
/// Holds four mutable integers and has no behavior of its own.
/// </summary>
internal class IntQuad
{
	public int Value1;

	public int Value2;

	public int Value3;

	public int Value4;
}
