/*
 * Wraps a GDI+ Graphics that draws on a 1x1 bitmap and adds GDI-style device-context state on top
 * of it. Pen, brush, font and path are held as managed objects. They are selected through
 * SelectObject or the Current* properties, and when unset they fall back lazily to entries from
 * StockObjects. Text alignment and colour, background colour, arc direction, fill mode and current
 * position are read and written straight on the native HDC, which is taken from Surface on first
 * use and kept until Dispose. SaveState pushes a field-by-field snapshot onto a stack and
 * RestoreState pops back to one, so snapshots share objects by reference with the live context.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using LanvoDex.Native;

internal class GdiDeviceContext : IDisposable
{
    private const float HUNDREDTHS_OF_INCH_PER_MODELSPACE_UNIT = 2540.0f;

    /// <summary>
    /// Created on first access to StockObjects; Dispose and ReleaseStockObjects reach it through
    /// that property, so they create one if none exists yet.
    /// </summary>
    private StockObjectProvider stockObjects = null;

    /// <summary>
    /// Zero until Hdc is first read; from then on the same handle is returned, and it is given back
    /// through surface.ReleaseHdc only in Dispose.
    /// </summary>
    private IntPtr hdc = IntPtr.Zero;

    private Font currentFont = null;			// Selected Font
    private Brush currentBrush = null;		        // Selected Brush
    private Pen currentPen = null;			// Selected Pen
    private GraphicsPath currentPath = null;		// Selected GraphicsPath

    //	Current State of the device context
    private Bitmap storedBitmap = null;
    private GraphicsState savedState;
    private Graphics surface = null;
    private bool pathOpen = false;		// Is drawing a path?
    /// <summary>
    /// Set by SelectObject: the FontHolder baseline, or 0 for a plain Font.
    /// </summary>
    private float scale;

    /// <summary>
    /// Holds GdiDeviceContext snapshots pushed by SaveState; created lazily by StateStack.
    /// </summary>
    private Stack stateStack = null;		// Stack of saved states

    private Bitmap surfaceBitmap;
    private PointF extent;

    /// <summary>
    /// Only the extent comes from size (Width to X, Height to Y); the drawing surface is a fixed
    /// 1x1 bitmap whatever the size.
    /// </summary>
    public GdiDeviceContext(SizeF size)
    {
        this.surfaceBitmap = new Bitmap(1, 1);
        this.extent = size.ToPointF();
    }


    public StockObjectProvider StockObjects
    {
        get
        {
            if (this.stockObjects == null)
                this.stockObjects = new StockObjectProvider();
            return this.stockObjects;
        }
    }

    public IntPtr Hdc
    {
        get
        {
            if (this.hdc == IntPtr.Zero)
                this.hdc = (Surface.GetHdc());
            return this.hdc;
        }
    }	// GetHdc
    public GraphicsState SavedState
    {
        get
        {
            return this.savedState;
        }
        set
        {
            this.savedState = value;
        }
    }
    public Font CurrentFont
    {
        get
        {
            // Falls back to the STOCK.DEFAULT_GUI_FONT entry from StockObjects; if that entry is
            // not a Font the as-cast yields null and the lookup is repeated on the next read.
            if (this.currentFont == null)
                this.currentFont =
                    this.StockObjects.almf(STOCK.DEFAULT_GUI_FONT) as Font;
            return this.currentFont;
        }
        set
        {
            if (this.currentFont == value)
                return;
            this.currentFont = value;
        }
    }

    public Brush CurrentBrush
    {
        get
        {
            // Same lazy fallback, using the STOCK.DC_BRUSH entry.
            if (this.currentBrush == null)
                this.currentBrush =
                    this.StockObjects.almf(STOCK.DC_BRUSH) as Brush;
            return this.currentBrush;
        }
        set
        {
            if (this.currentBrush == value)
                return;
            this.currentBrush = value;
        }
    }
    public Pen CurrentPen
    {
        get
        {
            // Same lazy fallback, using the STOCK.DC_PEN entry.
            if (this.currentPen == null)
            {
                this.currentPen =
                    this.StockObjects.almf(STOCK.DC_PEN) as Pen;
            }
            return this.currentPen;
        }
        set
        {
            if (this.currentPen == value)
                return;
            this.currentPen = value;
        }
    }

    public GraphicsPath CurrentPath
    {
        get
        {
            return this.currentPath;
        }
        set
        {
            if (this.currentPath == value)
                return;
            // Replacing the path disposes the previous one unless StockObjects.almh returns true
            // for it, so the context owns a path once it is assigned and callers must not use the
            // old path after setting a new one.
            if (!this.StockObjects.almh(this.currentPath))
            {
                if (this.currentPath != null)
                    this.currentPath.Dispose();
            }
            this.currentPath = value;
        }
    }
    public Bitmap StoredBitmap
    {
        get
        {
            return this.storedBitmap;
        }
        set
        {
            if (this.storedBitmap == value)
                return;
            this.storedBitmap = value;
        }
    }

    public Graphics Surface
    {
        get
        {
            // The Graphics draws into surfaceBitmap, which is 1x1 and not sized to Extent.
            if (this.surface == null)
                this.surface = System.Drawing.Graphics.FromImage(surfaceBitmap);
            return surface;
        }
    }
    public PointF CurrentPosition
    {
        get
        {
            // The position is read by moving to (0,0), which hands back the old point in position,
            // and then moving back to it; for example, at (5,7) the first call reports (5,7) and
            // the second restores it.
            NativePoint position = default(NativePoint);
            bool moved = GdiNative.MoveToEx(Hdc, 0, 0, ref position);
            System.Diagnostics.Debug.Assert(moved);
            if (moved)
            {
                NativePoint previous = default(NativePoint);
                moved = GdiNative.MoveToEx(Hdc, position.aqqe, position.aqqf, ref previous);
                System.Diagnostics.Debug.Assert(moved);
            }

            return NativePoint.aqqh(position);
        }
        set
        {
            NativePoint previous = default(NativePoint);
            // The int casts truncate toward zero, so (3.9, -1.5) becomes (3, -1).
            bool moved = GdiNative.MoveToEx(Hdc, (int)(value.X), (int)(value.Y), ref previous);
            System.Diagnostics.Debug.Assert(moved);
        }
    }
    public bool PathOpen
    {
        get
        {
            return this.pathOpen && this.CurrentPath != null;
        }
        set
        {
            if (this.pathOpen == value)
                return;
            this.pathOpen = value;
        }
    }
    public AD_ANGLEDIRECTION ArcDirection
    {
        get
        {
            int direction = GdiNative.GetArcDirection(this.Hdc);
            // GetArcDirection returns 0 on failure; outside debug builds that 0 is still cast and
            // returned.
            if (direction == 0)
                System.Diagnostics.Debug.Assert(false);
            return (AD_ANGLEDIRECTION)direction;
        }
        set
        {
            if (GdiNative.SetArcDirection(this.Hdc, (int)value) == 0)
                System.Diagnostics.Debug.Assert(false);
        }
    }
    public TA_TEXT_ALIGN TextAlign
    {
        get
        {
            int align = GdiNative.GetTextAlign(Hdc);
            return (TA_TEXT_ALIGN)align;
        }
        set
        {
            GdiNative.SetTextAlign(Hdc, (int)value);
        }
    }
    public Color TextColor
    {
        get
        {
            int argb = GdiNative.GetTextColor(Hdc);
            // FromWin32 reads a COLORREF with red in the low byte, so the returned colour is
            // always opaque, and ToWin32 in the setter drops alpha.
            return ColorTranslator.FromWin32(argb);
        }
        set
        {
            int cr = ColorTranslator.ToWin32(value);
            GdiNative.SetTextColor(Hdc, cr);
        }
    }

    public Color BackgroundColor
    {
        get
        {
            int cr = GdiNative.GetBkColor(Hdc);
            return ColorTranslator.FromWin32(cr);
        }
        set
        {
            int cr = ColorTranslator.ToWin32(value);
            GdiNative.SetBkColor(Hdc, cr);
        }
    }

    public System.Drawing.Drawing2D.FillMode PolyFillMode
    {
        get
        {
            // Winding is what comes back when GetPolyFillMode returns 0 or less.
            System.Drawing.Drawing2D.FillMode result = System.Drawing.Drawing2D.FillMode.Winding;
            int fillMode;
            if ((fillMode = GdiNative.GetPolyFillMode(Hdc)) <= 0)
                System.Diagnostics.Debug.Assert(false);
            else
                result = (System.Drawing.Drawing2D.FillMode)(--fillMode);
            return result;
        }
        set
        {
            int fillMode = (int)value + 1;
            if (GdiNative.SetPolyFillMode(Hdc, fillMode) == 0)
                System.Diagnostics.Debug.Assert(false);
        }
    }

    public System.Drawing.PointF Extent
    {
        get
        {
            return this.extent;
        }
    }

    public float Scale
    {
        get
        {
            return this.scale;
        }
        set
        {
            if (this.scale == value)
                return;
            this.scale = value;
        }
    }

    private Stack StateStack
    {
        get
        {
            if (this.stateStack == null)
                this.stateStack = new Stack();
            return this.stateStack;
        }
    }

    #region IDisposable Members
    /// <summary>
    /// Selected objects are disposed only when StockObjects.almh returns false for them. The HDC is
    /// released before the Graphics is disposed, since a handle taken with GetHdc must go back
    /// through ReleaseHdc on the same Graphics.
    /// </summary>
    public void Dispose()
    {
        if (this.currentFont != null)
        {
            if (this.StockObjects.almh(this.currentFont) == false)
                this.currentFont.Dispose();
        }
        if (this.currentPen != null)
        {
            if (this.StockObjects.almh(this.currentPen) == false)
                this.currentPen.Dispose();
        }
        if (this.currentBrush != null)
        {
            if (this.StockObjects.almh(this.currentBrush) == false)
                this.currentBrush.Dispose();
        }
        if (this.currentPath != null)
        {
            if (this.StockObjects.almh(this.currentPath) == false)
                this.currentPath.Dispose();
        }
        if (this.hdc != IntPtr.Zero && this.surface != null)
            this.surface.ReleaseHdc(this.hdc); // Releases a device context (DC), freeing it for use by other applications.
        if (this.surface != null)
        {
            this.surface.Dispose();
            this.surface = null;
        }
        if (this.surfaceBitmap != null)
        {
            this.surfaceBitmap.Dispose();
            this.surfaceBitmap = null;
        }
        if (this.stateStack != null)
        {
            // Only empties the stack; the snapshot contexts in it are not disposed.
            this.stateStack.Clear();
            this.stateStack = null;
        }
        this.ReleaseStockObjects();
        // With the fields cleared, a later read of a Current* getter falls back to StockObjects
        // again.
        this.currentFont = null;
        this.currentPen = null;
        this.currentBrush = null;
        this.currentPath = null;
    }
    /// <summary>
    /// Dispatches on runtime type; null and anything other than Pen, Brush, FontHolder or Font are
    /// ignored. The previous selection is replaced, not disposed.
    /// </summary>
    public void SelectObject(object gdiObject)
    {
        if (gdiObject == null)
            return;
        Pen pen = gdiObject as Pen;
        if (pen != null)
        {
            this.CurrentPen = pen;
            return;
        }
        Brush brush = gdiObject as Brush;
        if (brush != null)
        {
            this.CurrentBrush = brush;
            return;
        }
        // FontHolder is checked before Font and also sets Scale from its baseline, while a plain
        // Font resets Scale to 0.
        FontHolder fontHolder = gdiObject as FontHolder;
        if (fontHolder != null)
        {
            this.CurrentFont = fontHolder.Font();
            this.Scale = fontHolder.Baseline();
            return;
        }
        Font font = gdiObject as Font;
        if (font != null)
        {
            this.CurrentFont = font;
            this.Scale = 0.0f;
        }
    }
    /// <summary>
    /// Disposes the object according to its type without touching the current selection, so a
    /// selected pen, brush or font released here is still referenced by its field.
    /// </summary>
    public void ReleaseObject(object gdiObject)
    {
        if (gdiObject == null)
            return;
        Pen pen = gdiObject as Pen;
        if (pen != null)
        {
            pen.Dispose();
            return;
        }
        Brush brush = gdiObject as Brush;
        if (brush != null)
        {
            brush.Dispose();
            return;
        }
        FontHolder fontHolder = gdiObject as FontHolder;
        if (fontHolder != null)
        {
            fontHolder.Dispose();
            return;
        }
        Font font = gdiObject as Font;
        if (font != null)
            font.Dispose();
    }
    #endregion

    #region Saved states

    //-------------------------------------------------------------------------------------

    public void SaveState()
    {
        // The snapshot gets the same extent through its constructor; CopyTo then overwrites every
        // other field except surfaceBitmap.
        GdiDeviceContext state = new GdiDeviceContext(
            new SizeF(extent.X, extent.Y));
        this.CopyTo(state);
        this.StateStack.Push(state);
    }

    //-------------------------------------------------------------------------------------

    public void RestoreState(int index)
    {
        // A negative index pops -index snapshots, capped at the stack size, so -1 returns to the
        // last save. A non-negative index pops until index snapshots remain: with 5 saved and
        // index 2, three are popped and the third one popped is restored. An index at or above the
        // count restores nothing.
        int res;
        if (index < 0)
        {
            res = System.Math.Min(-index, this.StateStack.Count);
        }
        else
        {
            res = System.Math.Max(this.StateStack.Count - index, 0);
        }
        if (res <= 0)
            return;
        GdiDeviceContext state = null;
        // Only the last popped snapshot is applied; those popped before it are dropped without
        // Dispose.
        while (res-- > 0)
            state = (GdiDeviceContext)this.StateStack.Pop();
        state.CopyTo(this);
    }

    //-------------------------------------------------------------------------------------

    private void CopyTo(GdiDeviceContext deviceContext)
    {
        if (deviceContext == null)
            throw new ArgumentNullException("deviceContext");
        deviceContext.stockObjects = this.stockObjects;
        deviceContext.hdc = this.hdc;
        deviceContext.currentFont = this.currentFont;
        deviceContext.currentBrush = this.currentBrush;
        deviceContext.currentPen = this.currentPen;
        deviceContext.currentPath = this.currentPath;
        deviceContext.storedBitmap = this.storedBitmap;
        deviceContext.savedState = this.savedState;
        deviceContext.surface = this.surface;
        deviceContext.pathOpen = this.pathOpen;
        deviceContext.scale = this.scale;
        deviceContext.stateStack = this.stateStack;
    }
    /// <summary>
    /// Each non-null value in the alme() collection is disposed by type through ReleaseObject, and
    /// then almh() is called with no argument.
    /// </summary>
    private void ReleaseStockObjects()
    {
        if (this.StockObjects.alme().Count > 0)
        {
            foreach (object key in this.StockObjects.alme().Keys)
            {
                object stockObject = this.StockObjects.alme()[key];
                if (stockObject != null)
                    this.ReleaseObject(stockObject);
            }
        }
        this.StockObjects.almh();
    }
    #endregion

}
