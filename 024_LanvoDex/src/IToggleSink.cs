/// <summary>
/// Reports whether it is enabled and can be enabled with a security handler and a long position.
/// </summary>
internal interface IToggleSink
{
	[System.Runtime.CompilerServices.SpecialName]
	bool IsEnabled();
	void Enable(PdfSecurityHandler handler, long position);
}
