/*
 * Holds a color paired with an integer index, both public fields.
 */
using System;
using System.Drawing;

internal class GradientColor
{
	internal Color Color;
	internal int Index;
}
