/// <summary>
/// Has no state and only an empty public constructor.
/// </summary>
internal class PlaceholderHelper
{
	public PlaceholderHelper()
	{
	}
}
