/*
 * Keeps drawing state in the style of a device context. Pen, brush, font, path, bitmap and text
 * angle are plain references held here, while position, arc direction, text alignment, colors and
 * polygon fill mode are read and written through calls on the handle from Hdc. That handle comes
 * lazily from a Graphics over a private 1×1 bitmap, so the first use of a handle-backed property
 * creates both and holds the handle until Dispose. Save pushes a shallow copy of the reference
 * state onto a stack, and Restore pops back to one. Dispose and the Path setter skip disposing
 * objects for which StockObjects.ᜁ returns true.
 */
using LanvoDex.Actions;
using LanvoDex.Native;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Resources;
using System.Windows;

internal class DibObject : IDisposable
{
    /// <summary>
    /// There are 2540 hundredths of a millimetre in an inch (25.4 mm).
    /// </summary>
    private const float HiMetricPerInch = 2540f;

    private sprᩆ stockObjects;

    private IntPtr hdc;

    private Font font;

    private Brush brush;

    private Pen pen;

    private GraphicsPath path;

    private Bitmap bitmap;

    private GraphicsState graphicsState;

    private Graphics graphics;

    private bool isPathOpen;

    private float textAngle;

    private Stack savedStates;

    /// <summary>
    /// This is the 1×1 image behind Surface. CopyStateTo does not copy it, so each saved snapshot
    /// keeps the one its own constructor made.
    /// </summary>
    private Bitmap surfaceBitmap;

    private PointF extent;

    /// <summary>
    /// The extent takes X from the width and Y from the height. The backing bitmap stays one pixel
    /// whatever the size.
    /// </summary>
    public DibObject(SizeF size)
    {
        surfaceBitmap = new Bitmap(1, 1);
        extent = size.ToPointF();
    }

    public sprᩆ StockObjects
    {
        get
        {
            if (stockObjects == null)
                stockObjects = new sprᩆ();
            return stockObjects;
        }
    }

    /// <summary>
    /// The handle is fetched once from Surface.GetHdc and cached; Dispose releases it on the same
    /// Graphics.
    /// </summary>
    public IntPtr Hdc
    {
        get
        {
            if (hdc == IntPtr.Zero)
                hdc = Surface.GetHdc();
            return hdc;
        }
    }

    public GraphicsState State
    {
        get
        {
            return graphicsState;
        }
        set
        {
            graphicsState = value;
        }
    }

    public Font Font
    {
        get
        {
            // The as cast yields null if StockObjects.ᜀ returns another type, and then the lookup
            // simply runs again on the next read. The Brush and Pen getters behave the same way.
            if (font == null)
                font = StockObjects.ᜀ(STOCK.DEFAULT_GUI_FONT) as Font;
            return font;
        }
        // The previous font is not disposed here, and neither are the old brush or pen in their
        // setters.
        set
        {
            if (font != value)
            {
                font = value;
            }
        }
    }

    public Brush Brush
    {
        get
        {
            if (brush == null)
                brush = StockObjects.ᜀ(STOCK.DC_BRUSH) as Brush;
            return brush;
        }
        set
        {
            if (brush != value)
            {
                brush = value;
            }
        }
    }

    public Pen Pen
    {
        get
        {
            if (pen == null)
                pen = StockObjects.ᜀ(STOCK.DC_PEN) as Pen;
            return pen;
        }
        set
        {
            if (pen != value)
            {
                pen = value;
            }
        }
    }

    public GraphicsPath Path
    {
        get
        {
            return path;
        }
        set
        {
            if (path != value)
            {
                // Unlike the other setters, this one disposes the old path on replacement unless
                // StockObjects.ᜁ returns true for it. A path assigned here is therefore owned by
                // this object afterwards.
                if (path != null && !StockObjects.ᜁ(path))
                    path.Dispose();
                path = value;
            }
        }
    }

    public Bitmap Bitmap
    {
        get
        {
            return bitmap;
        }
        set
        {
            if (bitmap != value)
            {
                bitmap = value;
            }
        }
    }

    public Graphics Surface
    {
        get
        {
            if (graphics == null)
                graphics = Graphics.FromImage(surfaceBitmap);
            return graphics;
        }
    }

    public PointF CurrentPosition
    {
        get
        {
            bbr point = default(bbr);
            // The first call moves to (0,0) and fills point with the position held before it. The
            // second call moves back to those coordinates, so reading the property leaves the
            // position where it was. Each call's result is passed to sprḺ.ᜀ.
            bool moved = az.MoveToEx(Hdc, 0, 0, ref point);
            sprḺ.ᜀ(moved);
            if (moved)
            {
                bbr previous = default(bbr);
                moved = az.MoveToEx(Hdc, point.rxw, point.rxx, ref previous);
                sprḺ.ᜀ(moved);
            }
            return bbr.ᜀ(point);
        }
        set
        {
            bbr point = default(bbr);
            // The casts truncate toward zero, so (2.7, -1.5) becomes (2, -1).
            int x = (int)value.X;
            int y = (int)value.Y;
            bool flag = az.MoveToEx(Hdc, x, y, ref point);
            sprḺ.ᜀ(flag);
        }
    }

    public bool IsPathOpen
    {
        get
        {
            // This reports open only when the flag is set and a path exists. Setting Path to null
            // makes it false without touching the flag.
            if (isPathOpen)
            {
                return Path != null;
            }
            return false;
        }
        set
        {
            if (isPathOpen != value)
            {
                isPathOpen = value;
            }
        }
    }

    public AD_ANGLEDIRECTION ArcDirection
    {
        get
        {
            int num = 0;
            num = az.GetArcDirection(Hdc);
            // A zero result is passed as false to sprḺ.ᜀ, but the getter still returns it cast to
            // AD_ANGLEDIRECTION.
            if (num == 0)
                sprḺ.ᜀ(false);
            return (AD_ANGLEDIRECTION)num;
        }
        set
        {
            int num = az.SetArcDirection(Hdc, (int)value);
            if (num == 0)
                sprḺ.ᜀ(false);
        }
    }

    public TA_TEXT_ALIGN TextAlign
    {
        get
        {
            int num = az.GetTextAlign(Hdc);
            return (TA_TEXT_ALIGN)num;
        }
        set
        {
            az.SetTextAlign(Hdc, (int)value);
        }
    }

    public Color TextColor
    {
        get
        {
            int num = az.GetTextColor(Hdc);
            Color result = ColorTranslator.FromWin32(num);
            return result;
        }
        set
        {
            // ToWin32 packs red into the low byte, then green, then blue, and drops alpha, so
            // Color.Red becomes 0x0000FF. The getter's FromWin32 therefore always yields an opaque
            // color.
            int num = ColorTranslator.ToWin32(value);
            az.SetTextColor(Hdc, num);
        }
    }

    public Color BackgroundColor
    {
        get
        {
            int num = az.GetBkColor(Hdc);
            Color result = ColorTranslator.FromWin32(num);
            return result;
        }
        set
        {
            int num = ColorTranslator.ToWin32(value);
            az.SetBkColor(Hdc, num);
        }
    }

    public FillMode PolyFillMode
    {
        get
        {
            int num = az.GetPolyFillMode(Hdc);
            // The native mode is one higher than FillMode: raw 1 gives Alternate (0) and raw 2
            // gives Winding (1). A result of zero or below is passed to sprḺ.ᜀ as false, and
            // Winding is returned.
            if (num > 0)
            {
                FillMode result = (FillMode)(--num);
                return result;
            }
            sprḺ.ᜀ(false);
            return FillMode.Winding;
        }
        set
        {
            // The setter applies the inverse shift, so Winding (1) is sent as 2.
            int num = (int)(value + 1);
            int num2 = az.SetPolyFillMode(Hdc, num);
            if (num2 == 0)
                sprḺ.ᜀ(false);
        }
    }

    public PointF Extent
    {
        get
        {
            return extent;
        }
    }

    public float TextAngle
    {
        get
        {
            return textAngle;
        }
        set
        {
            if (textAngle != value)
            {
                textAngle = value;
            }
        }
    }

    private Stack SavedStates
    {
        get
        {
            if (savedStates == null)
                savedStates = new Stack();
            return savedStates;
        }
    }

    public void Dispose()
    {
        // Reading StockObjects here creates one if none existed yet.
        if (font != null && !StockObjects.ᜁ(font))
            font.Dispose();
        if (pen != null && !StockObjects.ᜁ(pen))
            pen.Dispose();
        if (brush != null && !StockObjects.ᜁ(brush))
            brush.Dispose();
        if (path != null && !StockObjects.ᜁ(path))
            path.Dispose();
        // ReleaseHdc must come before graphics.Dispose because the handle was obtained from that
        // Graphics.
        if (hdc != IntPtr.Zero && graphics != null)
            graphics.ReleaseHdc(hdc);
        if (graphics != null)
        {
            graphics.Dispose();
            graphics = null;
        }
        if (surfaceBitmap != null)
        {
            surfaceBitmap.Dispose();
            surfaceBitmap = null;
        }
        if (savedStates != null)
        {
            savedStates.Clear();
            savedStates = null;
        }
        // This runs after the surface is gone and disposes the values held in StockObjects.ᜂ
        // through DeleteObject.
        ReleaseStockObjects();
        font = null;
        pen = null;
        brush = null;
        path = null;
    }

    /// <summary>
    /// The method dispatches on the runtime type. An ahw is split into ᜁ() and then ᜀ(), and each
    /// part is selected recursively. Null and any type other than Pen, Brush, ahw or Font are
    /// ignored.
    /// </summary>
    public void Select(object value)
    {
        Pen selectedPen = null;
        Brush selectedBrush = null;
        ahw combined = null;
        Font selectedFont = null;
        if (value != null)
        {
            if ((selectedPen = value as Pen) != null)
            {
                Pen = selectedPen;
            }
            else if ((selectedBrush = value as Brush) != null)
            {
                Brush = selectedBrush;
            }
            else if ((combined = value as ahw) != null)
            {
                Select(combined.ᜁ());
                Select(combined.ᜀ());
            }
            else if ((selectedFont = value as Font) != null)
            {
                Font = selectedFont;
                // Selecting a font resets the text angle to zero.
                TextAngle = 0f;
            }
        }
    }

    /// <summary>
    /// This uses the same type dispatch as Select but does not consult StockObjects.ᜁ. It also
    /// leaves the pen, brush or font field pointing at the object it disposed.
    /// </summary>
    public void DeleteObject(object value)
    {
        Pen selectedPen = null;
        Brush selectedBrush = null;
        ahw combined = null;
        Font selectedFont = null;
        if (value != null)
        {
            if ((selectedPen = value as Pen) != null)
            {
                selectedPen.Dispose();
            }
            else if ((selectedBrush = value as Brush) != null)
            {
                selectedBrush.Dispose();
            }
            else if ((combined = value as ahw) != null)
            {
                combined.Dispose();
            }
            else if ((selectedFont = value as Font) != null)
            {
                selectedFont.Dispose();
            }
        }
    }

    public void Save()
    {
        // The snapshot gets its own surface bitmap from the constructor. CopyStateTo then
        // overwrites only references, so font, pen, brush, path, graphics and the stack itself are
        // shared rather than cloned.
        DibObject state = new DibObject(new SizeF(extent.X, extent.Y));
        CopyStateTo(state);
        SavedStates.Push(state);
    }

    /// <summary>
    /// A negative index pops that many states, capped at the stack size: with 5 saved, -2 pops two.
    /// A non-negative index is the depth to keep: with 5 saved, 3 pops two and leaves three, and 0
    /// pops all five. The last state popped is copied back.
    /// </summary>
    public void Restore(int index)
    {
        int num;
        if (index < 0)
            num = Math.Min(-index, SavedStates.Count);
        else
            num = Math.Max(SavedStates.Count - index, 0);
        if (num <= 0)
            return;
        DibObject state = null;
        while (num-- != 0)
        {
            state = (DibObject)SavedStates.Pop();
        }
        // state is non-null here because num was at least one.
        state.CopyStateTo(this);
    }

    private void CopyStateTo(DibObject aDibObject)
    {
        if (aDibObject == null)
        {
            throw new ArgumentNullException("aDibObject");
        }
        // Because stockObjects and savedStates are shared, a restored object keeps using the same
        // stack it was saved from.
        aDibObject.stockObjects = stockObjects;
        aDibObject.hdc = hdc;
        aDibObject.font = font;
        aDibObject.brush = brush;
        aDibObject.pen = pen;
        aDibObject.path = path;
        aDibObject.bitmap = bitmap;
        aDibObject.graphicsState = graphicsState;
        aDibObject.graphics = graphics;
        aDibObject.isPathOpen = isPathOpen;
        aDibObject.textAngle = textAngle;
        aDibObject.savedStates = savedStates;
    }

    private void ReleaseStockObjects()
    {
        // The method walks every key of StockObjects.ᜂ and deletes each non-null value, then calls
        // StockObjects.ᜁ() with no argument.
        if (StockObjects.ᜂ.Count > 0)
        {
            foreach (object item in StockObjects.ᜂ.Keys)
            {
                object obj = StockObjects.ᜂ[item];
                if (obj != null)
                    DeleteObject(obj);
            }
        }
        StockObjects.ᜁ();
    }
}
