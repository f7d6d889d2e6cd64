/// <summary>
/// Exposes a bitmap source as its stream.
/// </summary>
internal interface IStreamSource : ISourceBase
{
	[System.Runtime.CompilerServices.SpecialName]
	IBitmapSource Stream();
}
