using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Native;

// The short names GdiGraphicsRenderer calls, forwarding to the device context's properties
// (getters in declaration order; the one setter name is shared by type).
internal partial class DeviceContextHandle
{
	internal ResourceCache aawn() { return Objects; }

	internal IntPtr aawo() { return Hdc; }

	internal IntPtr GetHdc() { return Hdc; }

	internal GraphicsState aawp() { return State; }

	internal void aawq(GraphicsState value) { State = value; }

	internal void aawq(PointF value) { CurrentPoint = value; }

	internal void aawq(float value) { Scale = value; }

	internal void aawq(int savedIndex) { Restore(savedIndex); }

	internal Font aawr() { return Font; }

	internal Brush aaws() { return Brush; }

	internal Pen aawt() { return Pen; }

	internal GraphicsPath aawu() { return Path; }

	internal PointF aawx() { return CurrentPoint; }

	internal bool aawy() { return PathOpen; }

	internal TA_TEXT_ALIGN aaxa() { return TextAlign; }

	internal Color aaxb() { return TextColor; }

	internal Color aaxd() { return BackgroundColor; }

	internal float aaxg() { return Scale; }

	internal void aaxh() { Save(); }
}
