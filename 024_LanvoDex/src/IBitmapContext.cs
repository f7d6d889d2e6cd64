/// <summary>
/// A disposable context that exposes its destination bitmap layer.
/// </summary>
internal interface IBitmapContext : DisposableBase
{
	#region Operation method
	[System.Runtime.CompilerServices.SpecialName]
	IBitmapLayer get_Dest();
	#endregion
}
