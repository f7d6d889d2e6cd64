/*
 * Exposes a loaded flag and two XslCompiledTransform instances, the first and the second.
 */
using System.Xml.Xsl;

internal interface IStylesheetSource
{
	[System.Runtime.CompilerServices.SpecialName]
	bool GetIsLoaded();
	[System.Runtime.CompilerServices.SpecialName]
	XslCompiledTransform GetFirstTransform();
	[System.Runtime.CompilerServices.SpecialName]
	XslCompiledTransform GetSecondTransform();
}
