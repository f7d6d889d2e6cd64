using System;
using LanvoDex.General.Render.Decode.Jpeg;

/// <summary>
/// Native layout record holding flags, a count and three native pointers.
/// </summary>
internal struct LayoutRecord
{
	public int Flags;

	public IntPtr Handle;

	public int Count;

	public IntPtr Pointer;

	public IntPtr Buffer;
}
