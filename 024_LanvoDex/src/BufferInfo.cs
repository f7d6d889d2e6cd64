/*
 * A mutable value type that bundles a buffer's size and layout with a native handle and a managed
 * integer array. Copying it copies the array reference, so every copy shares the same elements.
 */
using System;
using System.Windows.Forms;
using System.Web;
using LanvoDex.Native;
using System.Web.SessionState;
using System.Drawing.Imaging;

internal struct BufferInfo
{
	public int Width;

	public int Height;

	public uint Flags;

	public int Stride;

	public nint Handle;

	public int Count;

	public int[] Data;
}
