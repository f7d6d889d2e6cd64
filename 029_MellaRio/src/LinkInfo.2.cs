/// <summary>
/// Holds a target list and an address string, with no behavior of its own.
/// </summary>
internal class LinkInfo
{
	#region Fields
	internal ColorList2 target;
	internal string address;
	#endregion

	#region Constructors
	public LinkInfo()
	{
	}
	#endregion
}
