/// <summary>
/// Disposable holder that exposes an IBitmapSource through an accessor-style method.
/// </summary>
internal interface IStreamSource : System.IDisposable
{
	[System.Runtime.CompilerServices.SpecialName]
	IBitmapSource Stream();
}
