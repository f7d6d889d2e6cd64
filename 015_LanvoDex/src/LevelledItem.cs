/// <summary>
/// Adds an integer nesting depth to an owned object.
/// </summary>
internal class LevelledItem : OwnedObject
{
	private int depth;
	[System.Runtime.CompilerServices.SpecialName]
	public int Depth()
	{
		return depth;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Depth(int A_0)
	{
		depth = A_0;
	}
}
