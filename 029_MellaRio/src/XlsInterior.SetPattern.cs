// The interior's wrapped cell format and its pattern setter, as the interior's members use them.
using MellaRio;
using MellaRio.Core;

internal partial class XlsInterior
{
	private ExtendedFormat2 format;

	// Sets the fill pattern through the interface property, so a gradient is dropped as there.
	private void SetPattern(ExcelPatternType pattern)
	{
		((IInterior)this).FillPattern = pattern;
	}
}
