/*
 * Exposes a TransformMatrix through Primary and a ChartPath through Path, both parameterless.
 */
using System.Drawing.Imaging;
using System.Security.Cryptography.X509Certificates;

internal interface IDataProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	TransformMatrix Primary();
	[System.Runtime.CompilerServices.SpecialName]
	ChartPath Path();
}
