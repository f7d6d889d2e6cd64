internal partial class DocumentPainter : cj, System.IDisposable {
    /// <summary>
    /// ScaleLarge and ScaleSmall are fixed factors of 1.5 and 0.2. Every constant in this block is
    /// a compile-time value, so it is inlined at each use and cannot be changed per instance.
    /// </summary>
    private const float ScaleLarge = 1.5f;
    private const float ScaleSmall = 0.2f;
    private const char NonBreakingHyphen = '\u001E';
    /// <summary>
    /// U+00AD is the Unicode soft hyphen. U+00A0 below is the Unicode no-break space.
    /// </summary>
    private const char SoftHyphen = '\u00AD';
    internal const char Space = ' ';
    private const char NonBreakingSpace = '\u00A0';
    private const char SynChar = '\u0016';
    private const string WideSample = "W";
    private const string NarrowSample = "i";
    private const float MinScale = 0.6f;
    private const float MaxScale = 1.4f;
    /// <summary>
    /// A [ThreadStatic] field gets no initializer on threads other than the first, so it starts as
    /// null on each thread. Each thread therefore gets its own dictionary, created lazily by the
    /// matching property, and all painters on the same thread share it.
    /// </summary>
    [System.ThreadStatic]
    private static System.Collections.Generic.Dictionary<System.Drawing.FontFamily, cn> fontFamilyCache;
    [System.ThreadStatic]
    private static System.Collections.Generic.Dictionary<System.Drawing.Font, cm> fontMetricsCache;
    [System.ThreadStatic]
    private static System.Collections.Generic.Dictionary<string, System.Drawing.Font> fontCache;
    private System.Drawing.Graphics graphics;
    private ci layoutInfo;
    private ev layoutDocument;
    private System.Drawing.Bitmap bitmap;
    private bool firstOption;
    private bool secondOption;
    private bool thirdOption;
    internal WelriTec.Documents.Paragraph currentParagraph;
    internal WelriTec.Fields.TextRange currentTextRange;
    internal WelriTec.Fields.Field currentField;
    private bool stateFlag;
    private bool layoutCheckEnabled;
    private System.Collections.Generic.List<WelriTec.Fields.Footnote> footnotes;
    private WelriTec.Documents.Rendering.BookmarkLevel currentBookmarkLevel;
    private System.Collections.Generic.Dictionary<int, spr᪃> deferredItems;
    private st state;
    private System.Drawing.SizeF pageSize;
    private gu drawnItems;
    /// <summary>
    /// Reads of the thread-static field must go through this property, because only the property
    /// creates the dictionary the first time the current thread uses it.
    /// </summary>
    private System.Collections.Generic.Dictionary<System.Drawing.FontFamily, cn> FontFamilyCache {
        get {
            if (fontFamilyCache == null) {
                fontFamilyCache = new System.Collections.Generic.Dictionary<System.Drawing.FontFamily, cn>();
            }
            return fontFamilyCache;
        }
    }
    private System.Collections.Generic.Dictionary<System.Drawing.Font, cm> FontMetricsCache {
        get {
            if (fontMetricsCache == null) {
                fontMetricsCache = new System.Collections.Generic.Dictionary<System.Drawing.Font, cm>();
            }
            return fontMetricsCache;
        }
    }
    /// <summary>
    /// The Font values held here are disposed by the cleanup method before the dictionary is
    /// dropped.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Drawing.Font> FontCache {
        get {
            if (fontCache == null) {
                fontCache = new System.Collections.Generic.Dictionary<string, System.Drawing.Font>();
            }
            return fontCache;
        }
    }
    /// <summary>
    /// Like the other cache properties, this builds an empty dictionary on first read and then
    /// returns the same instance until the field is cleared.
    /// </summary>
    private System.Collections.Generic.Dictionary<__ndf9c5f253ebabc29df565b46, cm> NativeFontMetricsCache {
        get {
            if (cae == null) {
                cae = new System.Collections.Generic.Dictionary<__ndf9c5f253ebabc29df565b46, cm>();
            }
            return cae;
        }
    }
    private System.Collections.Generic.Dictionary<string, __ndf9c5f253ebabc29df565b46> NativeFontCache {
        get {
            if (caf == null) {
                caf = new System.Collections.Generic.Dictionary<string, __ndf9c5f253ebabc29df565b46>();
            }
            return caf;
        }
    }
    internal ev LayoutDocument {
        get {
            return layoutDocument;
        }
    }
    /// <summary>
    /// Created on demand, so callers never see null, even after cleanup has set the field back to
    /// null.
    /// </summary>
    internal System.Collections.Generic.List<WelriTec.Fields.Footnote> Footnotes {
        get {
            if (footnotes == null) {
                footnotes = new System.Collections.Generic.List<WelriTec.Fields.Footnote>();
            }
            return footnotes;
        }
    }
    public st State {
        get {
            return state;
        }
        set {
            state = value;
        }
    }
    /// <summary>
    /// The getter recreates an empty collection whenever the field is null. Assigning null through
    /// the setter therefore makes the next read return a fresh, empty instance.
    /// </summary>
    internal gu DrawnItems {
        get {
            if (drawnItems == null) {
                drawnItems = new gu();
            }
            return drawnItems;
        }
        set {
            drawnItems = value;
        }
    }
    internal ci LayoutInfo {
        get {
            return layoutInfo;
        }
        set {
            layoutInfo = value;
        }
    }
    private System.Drawing.SizeF PageSize {
        get {
            return pageSize;
        }
    }
    internal bool LayoutCheckEnabled {
        get {
            return layoutCheckEnabled;
        }
        set {
            layoutCheckEnabled = value;
        }
    }
    /// <summary>
    /// This returns false whenever layout checking is off or LayoutInfo is not a cj.ck. In that
    /// state IsMarkedLayout and IsUnmarkedLayout are both false, so they are not simple opposites
    /// of each other.
    /// </summary>
    internal bool IsMarkedLayout {
        get {
            if (!LayoutCheckEnabled || !((object)LayoutInfo is cj.ck)) {
                return false;
            }
            return ((object)LayoutInfo as cj.ck).ᜁ();
        }
    }
    internal bool IsUnmarkedLayout {
        get {
            if (!LayoutCheckEnabled || !((object)LayoutInfo is cj.ck)) {
                return false;
            }
            return !((object)LayoutInfo as cj.ck).ᜁ();
        }
    }
    internal bool ThirdOption {
        get {
            return thirdOption;
        }
        set {
            thirdOption = value;
        }
    }
    internal bool FirstOption {
        get {
            return firstOption;
        }
        set {
            firstOption = value;
        }
    }
    internal bool SecondOption {
        get {
            return secondOption;
        }
        set {
            secondOption = value;
        }
    }
    internal System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, ey>> LinkTargets {
        get {
            if (linkTargets == null) {
                linkTargets = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, ey>>();
            }
            return linkTargets;
        }
        set {
            linkTargets = value;
        }
    }
    internal System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel> BookmarkLevels {
        get {
            if (bookmarkLevels == null) {
                bookmarkLevels = new System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>();
            }
            return bookmarkLevels;
        }
        set {
            bookmarkLevels = value;
        }
    }
    internal WelriTec.Documents.Rendering.BookmarkLevel CurrentBookmarkLevel {
        get {
            return currentBookmarkLevel;
        }
        set {
            currentBookmarkLevel = value;
        }
    }
    /// <summary>
    /// The setter assigns only when the reference differs and has no other side effect. Whichever
    /// Graphics it holds is disposed by the cleanup method, including one handed in by a caller.
    /// </summary>
    internal System.Drawing.Graphics Graphics {
        get {
            return graphics;
        }
        set {
            if ((object)graphics != (object)value) {
                graphics = value;
            }
        }
    }
    public System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> BookmarkRectangles {
        get {
            return bookmarkRectangles;
        }
    }
    internal System.Collections.Generic.Dictionary<int, spr᪃> DeferredItems {
        get {
            if (deferredItems == null) {
                deferredItems = new System.Collections.Generic.Dictionary<int, spr᪃>();
            }
            return deferredItems;
        }
    }
    /// <summary>
    /// Single-character strings are built once per instance so text code can compare or append them
    /// without allocating each time.
    /// </summary>
    private string spaceText = ' '.ToString();
    private string nonBreakingSpaceText = '\u00A0'.ToString();
    internal System.Drawing.RectangleF currentBounds = default(System.Drawing.RectangleF);
    /// <summary>
    /// Deferred item numbering starts at 1, and FlushDeferredItems resets it back to this same
    /// starting value.
    /// </summary>
    internal int nextDeferredIndex = 1;
    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>> bookmarkRectangles = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, System.Drawing.RectangleF>>();
    private string lastText = "";
    private System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel> bookmarkLevels = new System.Collections.Generic.List<WelriTec.Documents.Rendering.BookmarkLevel>();
    private System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, ey>> linkTargets = new System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, ey>>();
    private cq textHelper = new cq();
    private co customFonts = new co();
    private float lastOffsetX = float.MinValue;
    private float lastOffsetY = float.MinValue;
    /// <summary>
    /// With no Graphics supplied, this draws onto a private 1×1 bitmap that exists only to give a
    /// measuring surface. The bitmap is set to 96 DPI and the page unit to points, so measurements
    /// come out in points.
    /// </summary>
    internal DocumentPainter() {
        bitmap = new System.Drawing.Bitmap(1, 1);
        Graphics = System.Drawing.Graphics.FromImage((System.Drawing.Image)bitmap);
        bitmap.SetResolution(96f, 96f);
        Graphics.PageUnit = System.Drawing.GraphicsUnit.Point;
    }
    /// <summary>
    /// A null Graphics raises ArgumentException rather than ArgumentNullException. The caller's
    /// Graphics has its PageUnit changed in place, and the painter will dispose it during cleanup.
    /// </summary>
    internal DocumentPainter(System.Drawing.Graphics graphics, System.Drawing.GraphicsUnit unit) {
        if (graphics == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 17));
        }
        this.graphics = graphics;
        this.graphics.PageUnit = unit;
    }
    /// <summary>
    /// Same as the two-argument constructor, but it also records the page size that the PageSize
    /// property returns.
    /// </summary>
    internal DocumentPainter(System.Drawing.Graphics graphics, System.Drawing.GraphicsUnit unit, System.Drawing.SizeF size) {
        if (graphics == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 13));
        }
        this.graphics = graphics;
        this.graphics.PageUnit = unit;
        pageSize = size;
    }
    /// <summary>
    /// Only the document is required here. The Graphics may be null, and the two-argument overload
    /// below passes null explicitly, so code using this path must not assume a drawing surface
    /// exists.
    /// </summary>
    internal DocumentPainter(ev document, System.Drawing.SizeF size, System.Drawing.Graphics graphics) {
        if (document == null) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 18));
        }
        this.graphics = graphics;
        layoutDocument = document;
        byi = new System.Nullable<bool>(true);
        pageSize = size;
    }
    internal DocumentPainter(ev document, System.Drawing.SizeF size) : this(document, size, (System.Drawing.Graphics)null) {
    }
    /// <summary>
    /// Paths that do not exist on disk are skipped silently. A null list throws
    /// NullReferenceException when foreach starts, and a path listed twice is passed to customFonts
    /// twice.
    /// </summary>
    internal void LoadFonts(System.Collections.Generic.List<string> fontFiles) {
        foreach (string fontFile in fontFiles) {
            if (System.IO.File.Exists(fontFile)) {
                customFonts.ᜁ(fontFile);
            }
        }
    }
    /// <summary>
    /// The cleanup call sits inside try/finally so the base implementation still runs even if
    /// releasing this painter's resources throws.
    /// </summary>
    protected override void __nf49f21b85715087a7275ff65() {
        try {
            __ne22aa5195d3e052c35b9387e();
        } finally {
            base.__nf49f21b85715087a7275ff65();
        }
    }
    /// <summary>
    /// Base cleanup runs first, then each resource is released and its field set to null. Because
    /// every step checks for null, a second call does nothing further. The font-family and metrics
    /// caches are only cleared, while cached Font objects are disposed. These caches are per
    /// thread, so the clearing affects every painter on the calling thread.
    /// </summary>
    public override void __ne22aa5195d3e052c35b9387e() {
        base.__ne22aa5195d3e052c35b9387e();
        if (bitmap != null) {
            bitmap.Dispose();
            bitmap = null;
        }
        if (graphics != null) {
            graphics.Dispose();
            graphics = null;
        }
        if (drawnItems != null) {
            drawnItems.Clear();
            drawnItems = null;
        }
        if (customFonts != null) {
            customFonts.Dispose();
            customFonts = null;
        }
        if (layoutInfo != null) {
            layoutInfo = null;
        }
        currentParagraph = null;
        currentTextRange = null;
        currentBounds = System.Drawing.RectangleF.Empty;
        currentField = null;
        if (deferredItems != null) {
            deferredItems.Clear();
            deferredItems = null;
        }
        if (footnotes != null) {
            footnotes.Clear();
            footnotes = null;
        }
        if (fontFamilyCache != null) {
            fontFamilyCache.Clear();
            fontFamilyCache = null;
        }
        if (fontMetricsCache != null) {
            fontMetricsCache.Clear();
            fontMetricsCache = null;
        }
        if (fontCache != null) {
            // Each cached Font is disposed before the dictionary is cleared, since dropping the
            // references alone would not free the underlying GDI+ handles.
            foreach (System.Collections.Generic.KeyValuePair<string, System.Drawing.Font> entry in fontCache) {
                if (entry.Value != null) {
                    entry.Value.Dispose();
                }
            }
            fontCache.Clear();
            fontCache = null;
        }
    }
    /// <summary>
    /// This runs the same cleanup as the protected path, then suppresses finalization so the
    /// runtime does not call the finalizer again for this already-released object.
    /// </summary>
    public override void __nb90eea43b1018d208bd0d121() {
        __ne22aa5195d3e052c35b9387e();
        System.GC.SuppressFinalize((object)this);
    }
    /// <summary>
    /// This draws a fixed text string in red, 11-point, horizontal type from the top-left origin.
    /// The bounding rectangle is float.MaxValue wide and tall, so the text is never clipped or
    /// wrapped by its bounds.
    /// </summary>
    internal void DrawNoticeText() {
        string text = WelriTec.BookmarkStart.b("", 8);
        sprᯮ textFormat = new sprᯮ();
        textFormat.ᜀ = WelriTec.Rendering.DrawingTextDirection.Horizontal;
        ᜀ(text, textFormat, new System.Drawing.Font(WelriTec.BookmarkStart.b("", 8), 11f), System.Drawing.Color.Red, new System.Drawing.RectangleF(0f, 0f, float.MaxValue, float.MaxValue), new System.Drawing.StringFormat());
    }
    /// <summary>
    /// The keys are copied into a list before iterating, which lets them be sorted and keeps the
    /// loop off the live key collection while items run. For example, keys inserted as 3, 1, 2
    /// execute as 1, 2, 3. Each item receives this painter.
    /// </summary>
    internal void FlushDeferredItems() {
        System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>((System.Collections.Generic.IEnumerable<int>)DeferredItems.Keys);
        keys.Sort();
        foreach (int key in keys) {
            DeferredItems[key].ᜁ(this);
        }
        // After every item has run, the dictionary is emptied and the counter is reset to 1. A
        // later batch can then reuse the same key range without colliding with earlier entries.
        DeferredItems.Clear();
        nextDeferredIndex = 1;
    }
}
