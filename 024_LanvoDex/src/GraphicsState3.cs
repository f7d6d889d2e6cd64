/*
 * Carries mutable state fields with defaults: enabled, both indices and Threshold at -1, empty
 * Values, and unit X and Y scale.
 */
using System.Drawing.Drawing2D;

internal class GraphicsState3
{
	internal float StartValue;

	internal float EndValue;

	internal ColorValue2 Kind = ColorValue2.Empty;

	internal bool IsEnabled = true;

	internal int FirstIndex = -1;

	internal int SecondIndex = -1;

	internal float[] Values = new float[0];

	internal float Threshold = -1f;

	internal float ScaleX = 1f;

	internal float ScaleY = 1f;
}
