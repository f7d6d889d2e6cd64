// Written from its callers: FloatComparer.Round(value, digits), the rounding the readers and
// writers call (DocxXmlReader.2 picture line widths, TabSerializer tab positions, section distances).
using System;

internal partial class FloatComparer
{
	internal static float Round(float value, int digits)
	{
		return (float)Math.Round(value, digits);
	}
}
