/// <summary>
/// Holds an object array passed in whole, plus a packed flag.
/// </summary>
internal class ArgumentPack
{
	internal object[] values;
	internal bool isPacked;
	internal ArgumentPack(object[] A_0)
	{
		values = A_0;
	}
}
