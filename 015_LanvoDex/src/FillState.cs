/*
 * Fill settings that default to full opacity (Alpha 1) and a transparent tint.
 */
using System.Drawing;

internal class FillState
{
	internal float Alpha = 1f;

	internal Color Tint = Color.Transparent;
}
