/*
 * Describes a native buffer by width, height, stride and data pointer.
 */
using System;

internal struct Sample
{

	public int Width;
	public int Height;
	public int Stride;
	public IntPtr Data;
}
