// Stand-in for the Windows GDI (gdi32) device-context calls that the EMF/WMF players and the font readers make.
// Mono has no gdi32: there is no native device context to map, draw or hold a path, and no GDI font data.
// This stand-in keeps the device-context settings the players set and read back (map mode, colours, text
// alignment, fill mode, arc direction, graphics mode, miter limit, the selected font) per handle, with
// SaveDC/RestoreDC over them; logical and device points stay the same (the default MM_TEXT mapping); path and
// drawing calls draw nothing on the device (the players draw through their own managed graphics) and report
// success; text extents are measured with System.Drawing over the selected font. GetFontData answers
// GDI_ERROR (no GDI font data here), so its callers raise their own error.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

internal static class GdiNative
{
    private const uint GDI_ERROR = 0xFFFFFFFF;

    private sealed class DcState
    {
        internal int MapMode = 1;               // MM_TEXT
        internal int BkColor = 0xFFFFFF;        // white
        internal int BkMode = 2;                // OPAQUE
        internal int TextColor;                 // black
        internal int TextAlign;                 // TA_LEFT | TA_TOP
        internal int PolyFillMode = 1;          // ALTERNATE
        internal int ArcDirection = 1;          // AD_COUNTERCLOCKWISE
        internal int GraphicsMode = 1;          // GM_COMPATIBLE
        internal int StretchBltMode = 1;        // BLACKONWHITE
        internal int IcmMode = 1;               // ICM_OFF
        internal long Layout;
        internal float MiterLimit = 10f;
        internal IntPtr Font;
        internal Stack<DcState> Saved;

        internal DcState Copy()
        {
            DcState copy = (DcState)MemberwiseClone();
            copy.Saved = null;
            return copy;
        }
    }

    private static readonly Dictionary<IntPtr, DcState> states = new Dictionary<IntPtr, DcState>();

    private static DcState State(IntPtr hdc)
    {
        lock (states)
        {
            DcState state;
            if (!states.TryGetValue(hdc, out state))
            {
                state = new DcState();
                states[hdc] = state;
            }
            return state;
        }
    }

    // Device contexts and objects

    internal static IntPtr CreateDC(string driver, string device, string output, IntPtr initData)
    {
        return IntPtr.Zero;
    }

    internal static bool DeleteDC(IntPtr hdc)
    {
        lock (states)
        {
            states.Remove(hdc);
        }
        return true;
    }

    internal static IntPtr SelectObject(IntPtr hdc, IntPtr obj)
    {
        DcState state = State(hdc);
        IntPtr previous = state.Font;
        state.Font = obj;
        return previous;
    }

    internal static bool DeleteObject(IntPtr obj)
    {
        return true;
    }

    internal static int SaveDC(IntPtr hdc)
    {
        DcState state = State(hdc);
        if (state.Saved == null)
        {
            state.Saved = new Stack<DcState>();
        }
        state.Saved.Push(state.Copy());
        return state.Saved.Count;
    }

    internal static bool RestoreDC(IntPtr hdc, int savedDC)
    {
        DcState state = State(hdc);
        if (state.Saved == null || state.Saved.Count == 0)
        {
            return false;
        }
        // A negative index counts back from the latest save; a positive one names the save level.
        int pops = savedDC < 0 ? -savedDC : state.Saved.Count - savedDC + 1;
        if (pops < 1 || pops > state.Saved.Count)
        {
            return false;
        }
        DcState restored = null;
        for (int i = 0; i < pops; i++)
        {
            restored = state.Saved.Pop();
        }
        restored.Saved = state.Saved;
        lock (states)
        {
            states[hdc] = restored;
        }
        return true;
    }

    // Settings read back by the players

    internal static int SetMapMode(IntPtr hdc, int mode) { DcState s = State(hdc); int old = s.MapMode; s.MapMode = mode; return old; }
    internal static int GetMapMode(IntPtr hdc) { return State(hdc).MapMode; }
    internal static int SetBkColor(IntPtr hdc, int color) { DcState s = State(hdc); int old = s.BkColor; s.BkColor = color; return old; }
    internal static int GetBkColor(IntPtr hdc) { return State(hdc).BkColor; }
    internal static int SetBkMode(IntPtr hdc, int mode) { DcState s = State(hdc); int old = s.BkMode; s.BkMode = mode; return old; }
    internal static int SetTextColor(IntPtr hdc, int color) { DcState s = State(hdc); int old = s.TextColor; s.TextColor = color; return old; }
    internal static int GetTextColor(IntPtr hdc) { return State(hdc).TextColor; }
    internal static int SetTextAlign(IntPtr hdc, int align) { DcState s = State(hdc); int old = s.TextAlign; s.TextAlign = align; return old; }
    internal static int GetTextAlign(IntPtr hdc) { return State(hdc).TextAlign; }
    internal static int SetPolyFillMode(IntPtr hdc, int mode) { DcState s = State(hdc); int old = s.PolyFillMode; s.PolyFillMode = mode; return old; }
    internal static int GetPolyFillMode(IntPtr hdc) { return State(hdc).PolyFillMode; }
    internal static int SetArcDirection(IntPtr hdc, int direction) { DcState s = State(hdc); int old = s.ArcDirection; s.ArcDirection = direction; return old; }
    internal static int GetArcDirection(IntPtr hdc) { return State(hdc).ArcDirection; }
    internal static int SetGraphicsMode(IntPtr hdc, int mode) { DcState s = State(hdc); int old = s.GraphicsMode; s.GraphicsMode = mode; return old; }
    internal static int GetGraphicsMode(IntPtr hdc) { return State(hdc).GraphicsMode; }
    internal static int SetStretchBltMode(IntPtr hdc, int mode) { DcState s = State(hdc); int old = s.StretchBltMode; s.StretchBltMode = mode; return old; }
    internal static int SetICMMode(IntPtr hdc, int mode) { DcState s = State(hdc); int old = s.IcmMode; s.IcmMode = mode; return old; }
    internal static int SetLayout(IntPtr hdc, long layout) { DcState s = State(hdc); int old = (int)s.Layout; s.Layout = layout; return old; }

    internal static bool SetMiterLimit(IntPtr hdc, float limit, out float oldLimit)
    {
        DcState s = State(hdc);
        oldLimit = s.MiterLimit;
        s.MiterLimit = limit;
        return true;
    }

    internal static bool GetMiterLimit(IntPtr hdc, out float limit)
    {
        limit = State(hdc).MiterLimit;
        return true;
    }

    // Mapping: the window, viewport and world transform of a native DC are not kept; logical and device
    // points stay the same (MM_TEXT with the identity transform).

    internal static bool SetWindowOrgEx<T>(IntPtr hdc, int x, int y, ref T previous) { return true; }
    internal static bool SetWindowExtEx<T>(IntPtr hdc, int x, int y, ref T previous) { return true; }
    internal static bool SetViewportOrgEx<T>(IntPtr hdc, int x, int y, ref T previous) { return true; }
    internal static bool SetViewportExtEx<T>(IntPtr hdc, int x, int y, ref T previous) { return true; }
    internal static bool ScaleWindowExtEx<T>(IntPtr hdc, int xNum, int xDenom, int yNum, int yDenom, ref T previous) { return true; }
    internal static bool ScaleViewportExtEx<T>(IntPtr hdc, int xNum, int xDenom, int yNum, int yDenom, ref T previous) { return true; }
    internal static bool SetWorldTransform<T>(IntPtr hdc, ref T xform) { return true; }
    internal static bool ModifyWorldTransform<T>(IntPtr hdc, ref T xform, int mode) { return true; }
    internal static bool LPtoDP<T>(IntPtr hdc, T[] points, int count) { return true; }
    internal static bool DPtoLP<T>(IntPtr hdc, T[] points, int count) { return true; }
    internal static int SetMetaRgn(IntPtr hdc) { return 1; }

    // Paths and drawing on the device: nothing is drawn on a native surface here.

    internal static bool BeginPath(IntPtr hdc) { return true; }
    internal static bool EndPath(IntPtr hdc) { return true; }
    internal static bool AbortPath(IntPtr hdc) { return true; }
    internal static bool CloseFigure(IntPtr hdc) { return true; }
    internal static bool FillPath(IntPtr hdc) { return true; }
    internal static bool StrokePath(IntPtr hdc) { return true; }
    internal static bool StrokeAndFillPath(IntPtr hdc) { return true; }
    internal static bool SelectClipPath(IntPtr hdc, int mode) { return true; }
    internal static bool MoveToEx<T>(IntPtr hdc, int x, int y, ref T previous) { return true; }
    internal static bool LineTo(IntPtr hdc, int x, int y) { return true; }
    internal static bool PolylineTo<T>(IntPtr hdc, T[] points, long count) { return true; }
    internal static bool PolyBezierTo<T>(IntPtr hdc, T[] points, long count) { return true; }
    internal static bool Arc(IntPtr hdc, double left, double top, double right, double bottom, double xStart, double yStart, double xEnd, double yEnd) { return true; }
    internal static bool ArcTo(IntPtr hdc, double left, double top, double right, double bottom, double xStart, double yStart, double xEnd, double yEnd) { return true; }
    internal static bool AngleArc(IntPtr hdc, double x, double y, double radius, double startAngle, double sweepAngle) { return true; }

    internal static bool ExtTextOut<TRect, TDx>(IntPtr hdc, int x, int y, long options, ref TRect clip, string text, long count, TDx dx)
    {
        return true;
    }

    internal static IntPtr CreateDIBitmap<THeader, TBits>(IntPtr hdc, THeader header, uint init, TBits bits, THeader info, uint usage)
    {
        return IntPtr.Zero;
    }

    // Fonts

    /// <summary>Measures the text in the font selected into the context (a SIZE of two ints).</summary>
    internal static bool GetTextExtentPoint32<T>(IntPtr hdc, string text, int length, out T size) where T : struct
    {
        size = default(T);
        IntPtr hfont = State(hdc).Font;
        if (hfont == IntPtr.Zero || text == null || Marshal.SizeOf(typeof(T)) < 8)
        {
            return false;
        }
        try
        {
            using (Font font = Font.FromHfont(hfont))
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                SizeF measured = graphics.MeasureString(text.Substring(0, Math.Min(length, text.Length)), font, PointF.Empty, StringFormat.GenericTypographic);
                IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
                try
                {
                    Marshal.WriteInt32(buffer, 0, (int)Math.Ceiling(measured.Width));
                    Marshal.WriteInt32(buffer, 4, (int)Math.Ceiling(measured.Height));
                    size = (T)Marshal.PtrToStructure(buffer, typeof(T));
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }
                return true;
            }
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    internal static uint GetFontData(IntPtr hdc, uint table, uint offset, byte[] buffer, uint length)
    {
        return GDI_ERROR;
    }

    internal static int GetOutlineTextMetrics(IntPtr hdc, int size, IntPtr metrics)
    {
        return 0;
    }
}
