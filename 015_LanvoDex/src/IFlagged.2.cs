/// <summary>
/// Exposes an IToggle through Flag, so callers can ask whether it is enabled.
/// </summary>
interface IFlagged
{
	IToggle Flag();
}
