/*
 * Keeps GDI drawing state for rendering through a native device context. A 1x1 bitmap surface
 * backs a lazily created Graphics, and its HDC is fetched once and reused for the native calls
 * that read and write current position, arc direction, text alignment, colors and polygon fill
 * mode. Font, brush and pen fall back to stock objects from a StockCache when none is set. Save
 * pushes a shallow copy of the fields onto a stack and Restore pops back to a chosen level and
 * copies that snapshot back. Dispose frees the non-stock objects, releases the HDC before
 * disposing the Graphics, and then releases every cached item.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex;
using System.Drawing.Drawing2D;
using LanvoDex.Native;


internal partial class DeviceContext : IDisposable {
    
    private const float HiMetricPerInch = 2540;
    
    /// <summary>
    /// Created on first access through Gdi. Snapshots made by Save share this same cache instance.
    /// </summary>
    private StockCache stockCache;
    
    // Graphics HDC
    private IntPtr hdc;
    
    private Font font;
    
    private Brush brush;
    
    private Pen pen;
    
    private GraphicsPath path;
    
    private Bitmap bitmap;
    
    // Graphics state
    private GraphicsState savedState;
    
    // original graphics used to create HDC
    private Graphics graphics;
    
    /// <summary>
    /// Stored flag only. InPath also requires a non-null Path before it reports true.
    /// </summary>
    private bool inPath = false;
    
    /// <summary>
    /// Set by ApplyTo: the ascent of a FontHolder, or 0 when a plain Font is applied.
    /// </summary>
    private float scale;
    
    private Stack stateStack;
    
    private Bitmap surface;
    
    private PointF origin;
    
    /// <summary>
    /// The size is kept only as the origin point, not as the surface dimensions. The surface is a
    /// 1x1 bitmap from which Graphics is created on first use.
    /// </summary>
    public DeviceContext(SizeF size) {
        this.surface = new Bitmap(1, 1);
        this.origin = size.ToPointF();
    }
    
    public StockCache Gdi {
        get {
            if ((this.stockCache == null)) {
                this.stockCache = new StockCache();
            }
            return this.stockCache;
        }
    }
    
    /// <summary>
    /// GetHdc is called at most once and the handle is cached until Dispose releases it. While GDI+
    /// holds an HDC, drawing through the same Graphics object fails, so callers should use the
    /// native handle.
    /// </summary>
    public IntPtr Hdc {
        get {
            if ((this.hdc == System.IntPtr.Zero)) {
                this.hdc = this.Graphics.GetHdc();
            }
            return this.hdc;
        }
    }
    
    public GraphicsState SavedState {
        get {
            return (this.savedState);
        }
        set {
            this.savedState = value;
        }
    }
    
    public Font Font {
        get {
            if ((this.font == null)) {
                // The 'as' cast yields null if the cache returns an object that is not a Font, and
                // then the next read tries the stock lookup again.
                this.font = (this.Gdi.GetStock(LanvoDex.Native.STOCK.DEFAULT_GUI_FONT) as Font);
            }
            return this.font;
        }
        set {
            // Replacing the font does not dispose the previous one. Ownership of a non-stock font
            // stays with whoever supplied it until Dispose.
            if ((this.font != value)) {
                this.font = value;
            }
        }
    }
    
    public Brush Brush {
        get {
            if ((this.brush == null)) {
                this.brush = (this.Gdi.GetStock(LanvoDex.Native.STOCK.DC_BRUSH) as Brush);
            }
            return this.brush;
        }
        set {
            if ((this.brush != value)) {
                this.brush = value;
            }
        }
    }
    
    public Pen Pen {
        get {
            if ((this.pen == null)) {
                this.pen = (this.Gdi.GetStock(LanvoDex.Native.STOCK.DC_PEN) as Pen);
            }
            return this.pen;
        }
        set {
            if ((this.pen != value)) {
                this.pen = value;
            }
        }
    }
    
    public GraphicsPath Path {
        get {
            return (this.path);
        }
        set {
            if ((this.path != value)) {
                // Unlike Font, Brush and Pen, the previous path is disposed here unless it is a
                // stock value. Assigning a path therefore hands its ownership to this context.
                if ((null != this.path) 
                            && !this.Gdi.IsStockValue(this.path)) {
                    this.path.Dispose();
                }
                this.path = value;
            }
        }
    }
    
    public Bitmap Bitmap {
        get {
            return (this.bitmap);
        }
        set {
            if ((this.bitmap != value)) {
                this.bitmap = value;
            }
        }
    }
    
    public Graphics Graphics {
        get {
            if ((this.graphics == null)) {
                this.graphics = Graphics.FromImage(this.surface);
            }
            return this.graphics;
        }
    }
    
    public PointF CurrentPosition {
        get {
            PackedPoint position = default(PackedPoint);
            // GDI has no plain getter used here for the pen position. MoveToEx to (0,0) reports
            // the old position, and the second call moves back to it. For example, a position of
            // (10,20) is read as (10,20) and then restored.
            bool succeeded = NativeGdi.MoveToEx(this.Hdc, 0, 0, ref position);
            MetafileRenderContext.CheckLastError(succeeded);
            if (succeeded) {
                PackedPoint previous = default(PackedPoint);
                succeeded = NativeGdi.MoveToEx(this.Hdc, position.X, position.Y, ref previous);
                MetafileRenderContext.CheckLastError(succeeded);
            }
            return PackedPoint.ToPointF(position);
        }
        set {
            PackedPoint previous = default(PackedPoint);
            // Coordinates are truncated toward zero, so 12.7 becomes 12 and -3.9 becomes -3.
            bool succeeded = NativeGdi.MoveToEx(this.Hdc, ((int)(value.X)), ((int)(value.Y)), ref previous);
            MetafileRenderContext.CheckLastError(succeeded);
        }
    }
    
    public bool InPath {
        get {
            return (this.inPath 
                        && (null != this.Path));
        }
        set {
            if ((this.inPath != value)) {
                this.inPath = value;
            }
        }
    }
    
    public LanvoDex.Native.AD_ANGLEDIRECTION ArcDirection {
        get {
            int direction = NativeGdi.GetArcDirection(this.Hdc);
            // GetArcDirection returns 0 on failure. The error is reported, and the 0 is still cast
            // and returned.
            if ((0 == direction)) {
                MetafileRenderContext.CheckLastError(false);
            }
            return ((LanvoDex.Native.AD_ANGLEDIRECTION)(direction));
        }
        set {
            int result = NativeGdi.SetArcDirection(this.Hdc, ((int)(value)));
            if ((0 == result)) {
                MetafileRenderContext.CheckLastError(false);
            }
        }
    }
    
    public LanvoDex.Native.TA_TEXT_ALIGN TextAlign {
        get {
            return ((LanvoDex.Native.TA_TEXT_ALIGN)(NativeGdi.GetTextAlign(this.Hdc)));
        }
        set {
            NativeGdi.SetTextAlign(this.Hdc, ((int)(value)));
        }
    }
    
    public Color TextColor {
        get {
            return (System.Drawing.ColorTranslator.FromWin32(NativeGdi.GetTextColor(this.Hdc)));
        }
        set {
            NativeGdi.SetTextColor(this.Hdc, System.Drawing.ColorTranslator.ToWin32(value));
        }
    }
    
    public Color BackgroundColor {
        get {
            return (System.Drawing.ColorTranslator.FromWin32(NativeGdi.GetBkColor(this.Hdc)));
        }
        set {
            NativeGdi.SetBkColor(this.Hdc, System.Drawing.ColorTranslator.ToWin32(value));
        }
    }
    
    public FillMode PolyFillMode {
        get {
            FillMode fillMode = FillMode.Winding;
            int mode = NativeGdi.GetPolyFillMode(this.Hdc);
            // GDI numbers ALTERNATE as 1 and WINDING as 2, while FillMode uses 0 and 1, so one is
            // subtracted here. GDI 2 maps to FillMode.Winding. On failure the Winding default is
            // returned.
            if ((0 < mode)) {
                fillMode = ((FillMode)(mode - 1));
            }
            else {
                MetafileRenderContext.CheckLastError(false);
            }
            return (fillMode);
        }
        set {
            // The reverse mapping adds one, so FillMode.Alternate (0) is sent as GDI 1.
            int result = NativeGdi.SetPolyFillMode(this.Hdc, ((int)(value)) + 1);
            if ((0 == result)) {
                MetafileRenderContext.CheckLastError(false);
            }
        }
    }
    
    public PointF Origin {
        get {
            return (this.origin);
        }
    }
    
    public float Scale {
        get {
            return (this.scale);
        }
        set {
            if ((this.scale != value)) {
                this.scale = value;
            }
        }
    }
    
    /// <summary>
    /// Created on first access, so Save always has a stack to push to.
    /// </summary>
    private Stack StateStack {
        get {
            if ((this.stateStack == null)) {
                this.stateStack = new Stack();
            }
            return this.stateStack;
        }
    }
    
    /// <summary>
    /// Objects that are stock values belong to the cache and are skipped here. Those still in the
    /// cache are disposed later by ReleaseCachedObjects.
    /// </summary>
    public void Dispose() {
        if ((null != this.font) 
                    && !this.Gdi.IsStockValue(this.font)) {
            this.font.Dispose();
        }
        if ((null != this.pen) 
                    && !this.Gdi.IsStockValue(this.pen)) {
            this.pen.Dispose();
        }
        if ((null != this.brush) 
                    && !this.Gdi.IsStockValue(this.brush)) {
            this.brush.Dispose();
        }
        if ((null != this.path) 
                    && !this.Gdi.IsStockValue(this.path)) {
            this.path.Dispose();
        }
        // The HDC must go back to the Graphics before that Graphics is disposed, so this step
        // comes first.
        if ((System.IntPtr.Zero != this.hdc) 
                    && (null != this.graphics)) {
            this.graphics.ReleaseHdc(this.hdc);
        }
        if ((null != this.graphics)) {
            this.graphics.Dispose();
            this.graphics = null;
        }
        if ((null != this.surface)) {
            this.surface.Dispose();
            this.surface = null;
        }
        if ((null != this.stateStack)) {
            // Snapshots on the stack are dropped without being disposed. They share their objects
            // with this context.
            this.stateStack.Clear();
            this.stateStack = null;
        }
        // The Gdi getter creates an empty cache if none exists yet, so this call is valid even if
        // the cache was never used.
        this.ReleaseCachedObjects();
        this.font = null;
        this.pen = null;
        this.brush = null;
        this.path = null;
    }
    
    /// <summary>
    /// Dispatches on the runtime type, in this order: Pen, Brush, FontHolder, Font. A null or any
    /// other type is ignored. The previously selected object is neither disposed nor returned.
    /// </summary>
    public void ApplyTo(object A_0) {
        Pen objPen;
        Brush objBrush;
        FontHolder objField;
        Font objFont;
        if ((null != A_0)) {
            if ((null != (objPen = (A_0 as Pen)))) {
                this.Pen = objPen;
                return;
            }
            else {
                if ((null != (objBrush = (A_0 as Brush)))) {
                    this.Brush = objBrush;
                    return;
                }
                else {
                    // A FontHolder sets both the font and Scale, taken from its Ascent. A plain
                    // Font sets Scale to 0.
                    if ((null != (objField = (A_0 as FontHolder)))) {
                        this.Font = objField.Font;
                        this.Scale = objField.Ascent;
                        return;
                    }
                    else {
                        if ((null != (objFont = (A_0 as Font)))) {
                            this.Font = objFont;
                            this.Scale = 0f;
                            return;
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Uses the same type order as ApplyTo. A FontHolder is disposed as a whole rather than through
    /// its Font property, and other types are left untouched.
    /// </summary>
    public void ReleaseObject(object A_0) {
        Pen objPen;
        Brush objBrush;
        FontHolder objField;
        Font objFont;
        if ((null != A_0)) {
            if ((null != (objPen = (A_0 as Pen)))) {
                objPen.Dispose();
                return;
            }
            else {
                if ((null != (objBrush = (A_0 as Brush)))) {
                    objBrush.Dispose();
                    return;
                }
                else {
                    if ((null != (objField = (A_0 as FontHolder)))) {
                        objField.Dispose();
                        return;
                    }
                    else {
                        if ((null != (objFont = (A_0 as Font)))) {
                            objFont.Dispose();
                            return;
                        }
                    }
                }
            }
        }
    }
    
    public void Save() {
        // The snapshot gets its own 1x1 surface and the same origin, because CopyTo copies neither
        // of them.
        DeviceContext state = new DeviceContext(new SizeF(this.origin.X, this.origin.Y));
        this.CopyTo(state);
        this.StateStack.Push(state);
    }
    
    /// <summary>
    /// A negative A_0 pops that many snapshots, capped at the stack size: -2 with 5 saved pops 2. A
    /// value of zero or more is an absolute level that pops until Count equals A_0: 3 with 5 saved
    /// pops 2. The last popped snapshot is copied back. If A_0 is at or above Count, nothing
    /// happens.
    /// </summary>
    public void Restore(int A_0) {
        int count;
        if ((0 > A_0)) {
            count = Math.Min(-(A_0), this.StateStack.Count);
        }
        else {
            count = Math.Max((this.StateStack.Count - A_0), 0);
        }
        if ((0 < count)) {
            DeviceContext state = null;
            while ((0 != count--)) {
                state = ((DeviceContext)(this.StateStack.Pop()));
            }
            state.CopyTo(this);
        }
    }
    
    /// <summary>
    /// This is a reference copy: font, brush, pen, path, Graphics, HDC and cache are shared, not
    /// cloned, so changing a shared object affects both contexts.
    /// </summary>
    private void CopyTo(DeviceContext A_0) {
        if ((null == A_0)) {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("c$eP\'g+gP\"f:dQ", 14199));
        }
        A_0.stockCache = this.stockCache;
        A_0.hdc = this.hdc;
        A_0.font = this.font;
        A_0.brush = this.brush;
        A_0.pen = this.pen;
        A_0.path = this.path;
        A_0.bitmap = this.bitmap;
        A_0.savedState = this.savedState;
        A_0.graphics = this.graphics;
        A_0.inPath = this.inPath;
        A_0.scale = this.scale;
        A_0.stateStack = this.stateStack;
    }
    
    private void ReleaseCachedObjects() {
        // Each non-null cached item is disposed through ReleaseObject, which ignores types other
        // than Pen, Brush, FontHolder and Font. The cache is then emptied.
        if ((0 < this.Gdi.ItemTable.Count)) {
            foreach (object key in this.Gdi.ItemTable.Keys) {
                object item = this.Gdi.ItemTable[key];
                if ((null != item)) {
                    this.ReleaseObject(item);
                }
            }
        }
        this.Gdi.Clear();
    }
}
