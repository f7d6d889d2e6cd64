/// <summary>
/// Base object exposing a page renderer path and an array of double values.
/// </summary>
internal interface IVectorSource : IBase
{
	[System.Runtime.CompilerServices.SpecialName]
	IPageRenderer Path();
	[System.Runtime.CompilerServices.SpecialName]
	double[] Values();
}
