/*
 * Sink reporting readiness and visibility and painting through an encryption context at a long
 * position.
 */
using System.Runtime.CompilerServices;

internal interface IByteSink
{
	[SpecialName]
	bool IsReady();

	[SpecialName]
	bool IsVisible();

	void Paint(PdfEncryptionContext context, long position);
}
