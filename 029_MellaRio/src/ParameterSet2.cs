/// <summary>
/// Holds an object array by reference plus a modified flag.
/// </summary>
internal class ParameterSet2
{
	internal object[] Values;

	internal bool IsModified;

	internal ParameterSet2(object[] A_0)
	{
		Values = A_0;
	}
}
