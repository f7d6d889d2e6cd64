/// <summary>
/// Returns the available parts as a PartInfo array.
/// </summary>
internal interface IPartProvider
{
	PartInfo[] Parts();
}
