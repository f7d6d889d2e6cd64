internal partial class ImageDecoder {
    /// <summary>
    /// The renderer this decoder serves. It supplies the page and renderer resources for name
    /// lookup, and the color whose alpha is applied to the result.
    /// </summary>
    private IContentRenderer baseColor;

    /// <summary>
    /// This is static, so one subscription affects every decoder. While any handler is attached,
    /// RenderImage uses the handler's stream instead of decoding.
    /// </summary>
    private static LanvoDex.General.Render.ImageRenderEventHandler ImageRendered;

    private string ResourceName;

    private float Scale;

    /// <summary>
    /// The image's own dictionary, which most getters read entries from. get_ImageStream needs it
    /// to be a ContentStream.
    /// </summary>
    private PdfDictionary pageDictionary;

    private string Filter;

    private string[] Filters;

    private System.IO.Stream ImageStream;

    private bool HasTransparency;

    private float Gamma;

    private byte[] RawData;

    private byte[] DecodedData;

    private int BitsPerComponent;

    private int Width;

    private int ComponentCount;

    private bool IsMask;

    private bool IsInterpolated;

    private bool IsRendering;

    private LanvoDex.General.Render.ColorSpace.PDFColorSpace ColorSpace;

    private float[] DecodeRanges;

    private LanvoDex.General.Render.Function.PDFFunction Function;

    private LanvoDex.General.Render.ColorSpace.PDFColorSpace AlternateColorSpace;

    internal bool get_IsRendering() {
        return IsRendering;
    }

    internal void set_IsRendering(bool A_0) { IsRendering = A_0; }

    internal static void add_ImageRendered(LanvoDex.General.Render.ImageRenderEventHandler A_0) { ImageRendered += A_0; }

    internal static void remove_ImageRendered(LanvoDex.General.Render.ImageRenderEventHandler A_0) { ImageRendered -= A_0; }

    /// <summary>
    /// Filled lazily from ReadDecodeValue. Because 0 marks "not yet read", a value that really is 0
    /// is read again on every call.
    /// </summary>
    internal float get_Scale() {
        if (Scale == 0f)
            Scale = ReadDecodeValue();
        return Scale;
    }

    /// <summary>
    /// The name is resolved from the image dictionary once and cached. A slash-prefixed result may
    /// then be re-resolved through resource dictionaries and replaced in the cache.
    /// </summary>
    internal string get_ResourceName() {
        if (ResourceName == null)
            ResourceName = this.ResolveActionName(pageDictionary, true);
        // Only names starting with a slash are looked up further. The slash is trimmed, so "/Im1"
        // is searched for as "Im1".
        if (!string.IsNullOrEmpty(ResourceName) && ResourceName[0] == '/') {
            // Page resources are tried first. Renderer resources are used only when the page
            // resources lack the sub-dictionary altogether, not when that sub-dictionary lacks the
            // name.
            if (baseColor.GetPageResources() != null && baseColor.GetPageResources().ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) && baseColor.GetPageResources().GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) is PdfDictionary) {
                PdfDictionary a = baseColor.GetPageResources().GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) as PdfDictionary;
                if (a.ContainsItem(ResourceName.TrimStart(new char[] { '/' }))) {
                    // The found entry is wrapped in a new one-entry dictionary under the same key.
                    // ResolveActionName can then read it the same way it read the image
                    // dictionary.
                    PdfDictionary b = new PdfDictionary();
                    b.GetItems().Add(new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)), a.GetItem(ResourceName.TrimStart(new char[] { '/' })));
                    ResourceName = this.ResolveActionName(b, true);
                }
            } else if (baseColor.GetResources() != null && baseColor.GetResources().ContainsKey(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) && baseColor.GetResources().GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) is PdfDictionary) {
                PdfDictionary c = baseColor.GetResources().GetValue(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)) as PdfDictionary;
                if (c.ContainsItem(ResourceName.TrimStart(new char[] { '/' }))) {
                    PdfDictionary d = new PdfDictionary();
                    d.GetItems().Add(new PdfName(LanvoDex.Actions.PdfNamedAction.DecryptString("", 11)), c.GetItem(ResourceName.TrimStart(new char[] { '/' })));
                    ResourceName = this.ResolveActionName(d, true);
                }
            }
        }
        return ResourceName;
    }

    /// <summary>
    /// Uses the same zero-means-unset caching, filled from CountPdfImages.
    /// </summary>
    internal int get_ComponentCount() {
        if (ComponentCount == 0)
            ComponentCount = this.CountPdfImages();
        return ComponentCount;
    }

    internal string get_Filter() {
        if (Filter == null)
            Filter = ReadFilterName();
        return Filter;
    }

    internal void set_Filter(string A_0) { Filter = A_0; }

    internal string[] get_Filters() {
        if (Filters == null)
            Filters = ReadFilterNames();
        return Filters;
    }

    internal void set_Filters(string[] A_0) { Filters = A_0; }

    /// <summary>
    /// The buffer is taken from the image dictionary once and cached. The cast on return means any
    /// stream stored here must be a MemoryStream, which the setter's parameter type ensures.
    /// </summary>
    public System.IO.MemoryStream get_ImageStream() {
        if (ImageStream == null)
            ImageStream = (pageDictionary as ContentStream).GetBuffer();
        return (System.IO.MemoryStream) ImageStream;
    }

    public void set_ImageStream(System.IO.MemoryStream A_0) { ImageStream = A_0; }

    /// <summary>
    /// Zero again means unread, so a gamma of 0 is recomputed on each call.
    /// </summary>
    internal float get_Gamma() {
        if (Gamma == 0f)
            Gamma = this.ReadGamma();
        return Gamma;
    }

    /// <summary>
    /// Returns null when the entry is absent. An indirect reference is resolved one level to its
    /// target object.
    /// </summary>
    internal PdfObject get_ColorSpace() {
        PdfDictionary a = pageDictionary;
        PdfObject b = null;
        PdfObject g;
        if (a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)) != null)
            b = a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        else if (a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1)) != null)
            b = a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 1));
        if (b is PdfReferenceHolder)
            g = ((PdfReferenceHolder) b).GetObject();
        else
            g = b;
        b = g;
        return b;
    }

    /// <summary>
    /// The flag is only ever set to true here, never cleared, so once an entry has matched it stays
    /// true for this instance. Either a boolean true or a string equal to the expected text counts.
    /// </summary>
    internal bool get_HasTransparency() {
        PdfDictionary a = pageDictionary;
        if (a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)) != null) {
            if ((a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)) is PdfBoolean) && ((PdfBoolean) a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))).Value)
                HasTransparency = true;
            if ((a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)) is PdfString) && ((PdfString) a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))).Text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))
                HasTransparency = true;
        }
        if (a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)) != null) {
            if ((a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)) is PdfBoolean) && ((PdfBoolean) a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))).Value)
                HasTransparency = true;
            if ((a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7)) is PdfString) && ((PdfString) a.GetItem(LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))).Text == LanvoDex.Actions.PdfNamedAction.DecryptString("", 7))
                HasTransparency = true;
        }
        return HasTransparency;
    }

    internal bool IsEnabled = true;

    public ImageDecoder() {
    }

    public ImageDecoder(IContentRenderer A_0, PdfObject A_1) {
        pageDictionary = A_1 as PdfDictionary;
        baseColor = A_0;
    }

    /// <summary>
    /// Passes false, which reaches LoadImage if that fallback is needed.
    /// </summary>
    public System.Drawing.Image RenderImage() { return this.RenderImage(false); }

    public System.Drawing.Image RenderImage(bool A_0) {
        System.Drawing.Image c;
        System.Drawing.Image e;
        float f;
        System.Drawing.Image h;
        try {
            System.IO.Stream a = null;
            IsRendering = false;
            LanvoDex.General.Render.ImageRenderEventArgs b = new LanvoDex.General.Render.ImageRenderEventArgs(this);
            // With a handler attached, decoding is skipped entirely. The handler must fill the
            // event's ImageStream, which is loaded as it is.
            if (ImageRendered != null) {
                ImageRendered(null, b);
                h = System.Drawing.Image.FromStream(b.ImageStream);
                return h;
            }
            a = GetDecodedStream();
            // Rewinds so decoding reads the stream from its start.
            a.Position = 0;
            c = this.DecodeImage(a);
            // This fallback runs when DecodeImage returns nothing and the last filter in the chain
            // has a particular name. The decoded bytes are then handed to GDI+ directly.
            if (c == null && get_Filter().Length > 0 && get_Filters()[get_Filters().Length - 1] == LanvoDex.Actions.PdfNamedAction.DecryptString("", 6)) {
                c = System.Drawing.Image.FromStream(a);
                // A color space that is itself a stream is rendered by a nested decoder. Its image
                // replaces the first only when strictly larger in both dimensions: 200x100 beats
                // 100x50, but 200x50 does not.
                if (get_ColorSpace() != null && get_ColorSpace() is ContentStream) {
                    ImageDecoder d = new ImageDecoder(baseColor, get_ColorSpace());
                    e = d.RenderImage();
                    if (e.Width > c.Width && e.Height > c.Height)
                        c = e;
                }
            }
            // The last fallback, which receives the caller's flag.
            if (c == null)
                c = this.LoadImage(a, A_0);
            System.Drawing.Color i = baseColor.GetColor();
            // The renderer color's alpha, scaled to 0..1. An alpha of 0 or 255 leaves the image
            // untouched, while 128 gives about 0.502 and is applied.
            f = i.A / 255f;
            if (f != 0f && f != 1f)
                c = MatrixHelper.ApplyAlpha(c as System.Drawing.Bitmap, f);
            // Non-JPEG bitmaps above one million pixels are re-encoded as PNG in memory and
            // reloaded, for example 1200x900 = 1,080,000. The original is disposed, and the memory
            // stream stays open because an image loaded with FromStream needs it.
            if ((c is System.Drawing.Bitmap) && c.Width * c.Height > 1000000 && !System.Drawing.Imaging.ImageFormat.Jpeg.Equals(c.RawFormat)) {
                System.IO.MemoryStream g = new System.IO.MemoryStream();
                c.Save(g, System.Drawing.Imaging.ImageFormat.Png);
                c.Dispose();
                c = System.Drawing.Image.FromStream(g);
            }
            h = c;
        }catch (System.Exception) {
            h = null;
        }
        return h;
    }

    /// <summary>
    /// Saves the image to a fixed path and opens that file through the shell. Any error is ignored.
    /// </summary>
    private void ShowImage(System.Drawing.Image A_0) {
        try {
            A_0.Save(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));

            System.Diagnostics.Process.Start(LanvoDex.Actions.PdfNamedAction.DecryptString("", 15));
        } catch (System.Exception) {
        }
    }
}
