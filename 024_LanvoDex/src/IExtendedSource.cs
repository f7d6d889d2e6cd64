/// <summary>
/// Extends IStreamSource with GetMarker, which returns an Axis value.
/// </summary>
internal interface IExtendedSource : IStreamSource
{
	Axis GetMarker();
}
