/*
 * Supplies a brush as a PdfObject.
 */
using Microsoft.Win32;

internal interface IBrushProvider
{
	[System.Runtime.CompilerServices.SpecialName]
	PdfObject GetBrush();
}
