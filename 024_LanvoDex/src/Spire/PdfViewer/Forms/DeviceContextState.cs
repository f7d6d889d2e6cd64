/*
 * Keeps the drawing state of a GDI-style device context: the selected pen, brush, font with its
 * rotation angle, path, bitmap and a saved GraphicsState, with stock objects from the lazily
 * created object table used as defaults. Native attributes (text alignment, text and background
 * colour, arc direction, polygon fill mode, current position) are read and written through a
 * handle taken from a Graphics built on a private 1x1 bitmap, so they live in that handle and not
 * in fields. SelectObject routes objects into the current slots by type. SaveState and
 * RestoreState push and pop shallow copies on a stack, and Dispose releases the handle, the
 * graphics and every object in the table.
 */
using System;
using System.Collections.Generic;

namespace Spire.PdfViewer.Forms
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using LanvoDex.Actions;
    using LanvoDex.Native;

    internal class DeviceContextState : IDisposable
    {
        private const float HundredthsOfMillimeterPerInch = 2540f;
        /// <summary>
        /// Created on first use by the ObjectTable getter; it owns the stock objects that the font,
        /// brush and pen getters fall back to, and every object in it is deleted by ReleaseObjects.
        /// </summary>
        private GdiObjectTable objectTable;
        /// <summary>
        /// Zero until Hdc is first read; a nonzero value means the handle is still taken from
        /// graphics and must be released before graphics is disposed.
        /// </summary>
        private IntPtr hdc;
        private Font currentFont;
        private System.Drawing.Brush currentBrush;
        private System.Drawing.Pen currentPen;
        private System.Drawing.Drawing2D.GraphicsPath currentPath;
        private Bitmap currentBitmap;
        private GraphicsState graphicsState;
        private System.Drawing.Graphics graphics;
        private bool pathActive;
        private float fontAngle;
        private Stack savedStates;
        /// <summary>
        /// One-pixel bitmap that only gives the Graphics a surface; the native calls here need a
        /// device context, not a real drawing target.
        /// </summary>
        private Bitmap measureBitmap;
        /// <summary>
        /// Page size stored as a point; SaveState passes it on to each copy's constructor, because
        /// CopyTo does not copy it.
        /// </summary>
        private PointF extent;

        public DeviceContextState(SizeF size)
        {
            this.measureBitmap = new Bitmap(1, 1);
            this.extent = size.ToPointF();
        }

        public GdiObjectTable ObjectTable
        {
            get
            {
                if (this.objectTable == null)
                {
                    this.objectTable = new GdiObjectTable();
                }
                return this.objectTable;
            }
        }

        public IntPtr Hdc
        {
            get
            {
                if (this.hdc == IntPtr.Zero)
                {
                    // While GDI+ has lent out this handle, the Graphics cannot be drawn on until
                    // ReleaseHdc is called, which only Dispose does.
                    this.hdc = this.Graphics.GetHdc();
                }
                return this.hdc;
            }
        }

        public GraphicsState GraphicsState
        {
            get { return this.graphicsState; }
            set { this.graphicsState = value; }
        }

        public Font CurrentFont
        {
            get
            {
                if (this.currentFont == null)
                {
                    // The as-cast gives null if the stock entry is not a Font, so the getter can
                    // still return null and will try the lookup again on the next read.
                    this.currentFont = this.ObjectTable.GetStockObject(STOCK.DEFAULT_GUI_FONT) as Font;
                }
                return this.currentFont;
            }
            set
            {
                if (this.currentFont != value)
                {
                    // Only the reference is swapped; the old font is not disposed here, unlike the
                    // Path setter.
                    this.currentFont = value;
                }
            }
        }

        public System.Drawing.Brush CurrentBrush
        {
            get
            {
                if (this.currentBrush == null)
                {
                    this.currentBrush = this.ObjectTable.GetStockObject(STOCK.DC_BRUSH) as System.Drawing.Brush;
                }
                return this.currentBrush;
            }
            set
            {
                if (this.currentBrush != value)
                {
                    this.currentBrush = value;
                }
            }
        }

        public System.Drawing.Pen CurrentPen
        {
            get
            {
                if (this.currentPen == null)
                {
                    this.currentPen = this.ObjectTable.GetStockObject(STOCK.DC_PEN) as System.Drawing.Pen;
                }
                return this.currentPen;
            }
            set
            {
                if (this.currentPen != value)
                {
                    this.currentPen = value;
                }
            }
        }

        public System.Drawing.Drawing2D.GraphicsPath Path
        {
            get { return this.currentPath; }
            set
            {
                if (this.currentPath == value)
                {
                    return;
                }
                // The replaced path is disposed unless it is a stock object, so a path passed in
                // here becomes owned by this state.
                if (this.currentPath != null && !this.ObjectTable.IsStockObject(this.currentPath))
                {
                    this.currentPath.Dispose();
                }
                this.currentPath = value;
            }
        }

        public Bitmap Bitmap
        {
            get { return this.currentBitmap; }
            set
            {
                if (this.currentBitmap != value)
                {
                    this.currentBitmap = value;
                }
            }
        }

        public System.Drawing.Graphics Graphics
        {
            get
            {
                if (this.graphics == null)
                {
                    // Built on measureBitmap, so anything drawn through this Graphics lands on the
                    // 1x1 surface.
                    this.graphics = System.Drawing.Graphics.FromImage(this.measureBitmap);
                }
                return this.graphics;
            }
        }

        public PointF CurrentPosition
        {
            get
            {
                NativePoint position = new NativePoint();
                // MoveToEx reports the old position only as a side effect of moving, so the code
                // moves to (0,0) to read the position and then moves back to it.
                bool moved = NativeMethods.MoveToEx(this.Hdc, 0, 0, ref position);
                Win32Check.Assert(moved);
                if (moved)
                {
                    NativePoint previous = new NativePoint();
                    moved = NativeMethods.MoveToEx(this.Hdc, position.X, position.Y, ref previous);
                    Win32Check.Assert(moved);
                }
                // If the first MoveToEx fails, position is still the zeroed struct, so (0,0) is
                // returned after the assert.
                return NativePoint.ToPointF(position);
            }
            set
            {
                NativePoint previous = new NativePoint();
                // The casts truncate toward zero, so (3.9, -2.7) becomes (3, -2); fractional
                // positions are lost.
                bool moved = NativeMethods.MoveToEx(this.Hdc, (int) value.X, (int) value.Y, ref previous);
                Win32Check.Assert(moved);
            }
        }

        public bool IsPathActive
        {
            get
            {
                if (this.pathActive)
                {
                    // A path counts as active only when the flag is set and a path is assigned;
                    // setting the flag alone does not make it active.
                    return (this.Path != null);
                }
                return false;
            }
            set
            {
                if (this.pathActive != value)
                {
                    this.pathActive = value;
                }
            }
        }

        public AD_ANGLEDIRECTION ArcDirection
        {
            get
            {
                int arcDirection = NativeMethods.GetArcDirection(this.Hdc);
                // GDI returns 0 on failure; the assert fires, but the 0 is still cast and
                // returned.
                if (arcDirection == 0)
                {
                    Win32Check.Assert(false);
                }
                return (AD_ANGLEDIRECTION) arcDirection;
            }
            set
            {
                if (NativeMethods.SetArcDirection(this.Hdc, (int) value) == 0)
                {
                    Win32Check.Assert(false);
                }
            }
        }

        public TA_TEXT_ALIGN TextAlign
        {
            get
            {
                int textAlign = NativeMethods.GetTextAlign(this.Hdc);
                return (TA_TEXT_ALIGN) textAlign;
            }
            set
            {
                NativeMethods.SetTextAlign(this.Hdc, (int) value);
            }
        }

        public Color TextColor
        {
            get
            {
                int textColor = NativeMethods.GetTextColor(this.Hdc);
                Color color = ColorTranslator.FromWin32(textColor);
                return color;
            }
            set
            {
                int win = ColorTranslator.ToWin32(value);
                NativeMethods.SetTextColor(this.Hdc, win);
            }
        }

        public Color BackgroundColor
        {
            get
            {
                int bkColor = NativeMethods.GetBkColor(this.Hdc);
                Color color = ColorTranslator.FromWin32(bkColor);
                return color;
            }
            set
            {
                int win = ColorTranslator.ToWin32(value);
                NativeMethods.SetBkColor(this.Hdc, win);
            }
        }

        public FillMode PolyFillMode
        {
            get
            {
                FillMode fillMode = FillMode.Winding;
                int polyFillMode = NativeMethods.GetPolyFillMode(this.Hdc);
                if (polyFillMode > 0)
                {
                    // GDI uses ALTERNATE = 1 and WINDING = 2, while FillMode uses Alternate = 0
                    // and Winding = 1, so one is subtracted; GDI 2 maps to Winding. A failed call
                    // leaves the Winding default.
                    fillMode = (FillMode) (polyFillMode - 1);
                }
                else
                {
                    Win32Check.Assert(false);
                }
                return fillMode;
            }
            set
            {
                // Reverse of the getter's mapping: Alternate (0) is sent as 1.
                int arg = ((int) value) + 1;
                int result = NativeMethods.SetPolyFillMode(this.Hdc, arg);
                if (result == 0)
                {
                    Win32Check.Assert(false);
                }
            }
        }

        public PointF Extent
        {
            get { return this.extent; }
        }

        public float FontAngle
        {
            get { return this.fontAngle; }
            set
            {
                // Degrees or another unit are not set here; SelectObject copies whatever
                // RotatedFont.GetAngle returns, and a plain Font resets the angle to 0.
                if (this.fontAngle != value)
                {
                    this.fontAngle = value;
                }
            }
        }

        private Stack SavedStates
        {
            get
            {
                if (this.savedStates == null)
                {
                    this.savedStates = new Stack();
                }
                return this.savedStates;
            }
        }

        public void Dispose()
        {
            // Stock objects are skipped because the object table owns them; ReleaseObjects deletes
            // them after this.
            if (this.currentFont != null && !this.ObjectTable.IsStockObject(this.currentFont))
            {
                this.currentFont.Dispose();
            }
            if (this.currentPen != null && !this.ObjectTable.IsStockObject(this.currentPen))
            {
                this.currentPen.Dispose();
            }
            if (this.currentBrush != null && !this.ObjectTable.IsStockObject(this.currentBrush))
            {
                this.currentBrush.Dispose();
            }
            if (this.currentPath != null && !this.ObjectTable.IsStockObject(this.currentPath))
            {
                this.currentPath.Dispose();
            }
            // The handle has to go back to GDI+ before the Graphics that lent it is disposed.
            if (this.hdc != IntPtr.Zero && this.graphics != null)
            {
                this.graphics.ReleaseHdc(this.hdc);
            }
            if (this.graphics != null)
            {
                this.graphics.Dispose();
                this.graphics = null;
            }
            if (this.measureBitmap != null)
            {
                this.measureBitmap.Dispose();
                this.measureBitmap = null;
            }
            if (this.savedStates != null)
            {
                // Only the stack is emptied; the saved copies share objects with this state, so
                // they are not disposed one by one.
                this.savedStates.Clear();
                this.savedStates = null;
            }
            // Deletes every object in the table, stock ones included, then clears the table; the
            // ObjectTable getter creates an empty table if none existed yet.
            this.ReleaseObjects();
            this.currentFont = null;
            this.currentPen = null;
            this.currentBrush = null;
            this.currentPath = null;
        }

        /// <summary>
        /// Objects of any other type are ignored, as is null.
        /// </summary>
        public void SelectObject(object gdiObject)
        {
            if (gdiObject == null)
            {
                return;
            }
            System.Drawing.Pen pen = gdiObject as System.Drawing.Pen;
            if (pen != null)
            {
                this.CurrentPen = pen;
                return;
            }
            System.Drawing.Brush brush = gdiObject as System.Drawing.Brush;
            if (brush != null)
            {
                this.CurrentBrush = brush;
                return;
            }
            // Checked before Font so that the rotation angle is kept together with the font it
            // wraps.
            RotatedFont rotatedFont = gdiObject as RotatedFont;
            if (rotatedFont != null)
            {
                this.CurrentFont = rotatedFont.GetFont();
                this.FontAngle = rotatedFont.GetAngle();
                return;
            }
            Font font = gdiObject as Font;
            if (font != null)
            {
                this.CurrentFont = font;
                this.FontAngle = 0f;
            }
        }

        /// <summary>
        /// Disposes the object by its type without clearing any current slot that still refers to
        /// it, so the caller must not delete an object that is still selected.
        /// </summary>
        public void DeleteObject(object gdiObject)
        {
            if (gdiObject == null)
            {
                return;
            }
            System.Drawing.Pen pen = gdiObject as System.Drawing.Pen;
            if (pen != null)
            {
                pen.Dispose();
                return;
            }
            System.Drawing.Brush brush = gdiObject as System.Drawing.Brush;
            if (brush != null)
            {
                brush.Dispose();
                return;
            }
            RotatedFont rotatedFont = gdiObject as RotatedFont;
            if (rotatedFont != null)
            {
                rotatedFont.Dispose();
                return;
            }
            Font font = gdiObject as Font;
            if (font != null)
            {
                font.Dispose();
            }
        }

        public void SaveState()
        {
            // The copy gets its own 1x1 bitmap from the constructor; CopyTo then points its
            // graphics, handle and objects at this instance's, so the saved state shares them
            // instead of cloning them.
            DeviceContextState state = new DeviceContextState(new SizeF(this.extent.X, this.extent.Y));
            this.CopyTo(state);
            this.SavedStates.Push(state);
        }

        /// <summary>
        /// A negative value pops that many states, capped at the stack size. Zero or more is a
        /// target depth: with 3 saved, 1 pops 2 and leaves 1, 0 pops all 3, and 3 or more pops none
        /// and returns.
        /// </summary>
        public void RestoreState(int savedState)
        {
            int count;
            if (savedState < 0)
            {
                count = Math.Min(-savedState, this.SavedStates.Count);
            }
            else
            {
                count = Math.Max(this.SavedStates.Count - savedState, 0);
            }
            if (count <= 0)
            {
                return;
            }
            DeviceContextState state = null;
            // Only the last state popped is applied; the states between it and the top are thrown
            // away without being copied in.
            while (count-- != 0)
            {
                state = (DeviceContextState) this.SavedStates.Pop();
            }
            // This also replaces savedStates with the stack reference the popped copy held when it
            // was saved.
            state.CopyTo(this);
        }

        /// <summary>
        /// Shallow copy of every field except measureBitmap and extent, so the source and target
        /// refer to the same objects, handle, Graphics and saved-state stack.
        /// </summary>
        private void CopyTo(DeviceContextState target)
        {
            // Key handed to the string decoder that builds the exception message.
            int key = 11;
            if (target == null)
            {
                throw new ArgumentNullException(PdfNamedAction.Decode("\x001d\x0005\x0012\x0017\x0011†\x0003\x0019\x0001\x0007\x0005᷊䟅ᰦ", key));
            }
            target.objectTable = this.objectTable;
            target.hdc = this.hdc;
            target.currentFont = this.currentFont;
            target.currentBrush = this.currentBrush;
            target.currentPen = this.currentPen;
            target.currentPath = this.currentPath;
            target.currentBitmap = this.currentBitmap;
            target.graphicsState = this.graphicsState;
            target.graphics = this.graphics;
            target.pathActive = this.pathActive;
            target.fontAngle = this.fontAngle;
            target.savedStates = this.savedStates;
        }

        private void ReleaseObjects()
        {
            if (this.ObjectTable.Objects.Count > 0)
            {
                // Each non-null value goes through DeleteObject, so only pens, brushes, rotated
                // fonts and fonts are disposed; other values are just dropped when the table is
                // cleared.
                foreach (object key in this.ObjectTable.Objects.Keys)
                {
                    object gdiObject = this.ObjectTable.Objects[key];
                    if (gdiObject != null)
                    {
                        this.DeleteObject(gdiObject);
                    }
                }
            }
            this.ObjectTable.Clear();
        }
    }
}
