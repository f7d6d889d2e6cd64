using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Av;

/// <summary>
/// Native handle paired with a validity flag and a memory block.
/// </summary>
internal struct ViewHandle
{
	public IntPtr Handle;

	public bool IsValid;

	public MemoryBlock Info;
}
