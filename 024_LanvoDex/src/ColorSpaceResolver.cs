/// <summary>
/// Wraps a PDF dictionary and reads typed entries from it: a name string, a raw object, and two
/// boolean flags that default to false when their entries are absent. ResolveColorSpace turns the
/// raw object into a PDFColorSpace. It looks a name up directly and builds one from any other
/// object. The result is cached in a field so later calls reuse it.
/// </summary>
internal class ColorSpaceResolver : PdfDictionary {
    public const string SubtypeKey = "S";
    public const string InterpolateKey = "I";
    public const string ColorSpaceKey = "CS";
    public const string CcittKKey = "K";
    private LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace;
    public ColorSpaceResolver(PdfDictionary dictionary) : base(dictionary) {
    }
    public string GetName() {
        int key = 14;
        if (ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", key))) {
            return (kiu(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfString).mqm();
        }
        return null;
    }
    public PdfObject GetObject() {
        int key = 15;
        PdfObject result = null;
        if (ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", key))) {
            result = kiu(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        return result;
    }
    public bool GetInterpolate() {
        int key = 2;
        if (!ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", key))) {
            return false;
        }
        return (kiu(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfBooleanObject).abwv();
    }
    public bool GetOverprint() {
        int key = 14;
        if (!ContainsKey2(LanvoDex.Actions.PdfNamedAction.b("", key))) {
            return false;
        }
        return (kiu(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfBooleanObject).abwv();
    }
    /// <summary>
    /// These properties only forward to the getters, so each read looks the entry up in the
    /// dictionary again.
    /// </summary>
    public bool IsInterpolated {
        get {
            return GetInterpolate();
        }
    }
    public bool IsOverprinted {
        get {
            return GetOverprint();
        }
    }
    public LanvoDex.General.Render.ColorSpace.PDFColorSpace ResolveColorSpace() {
        // The cache is filled only when the entry exists; with no entry nothing is stored and
        // every call returns null.
        if (colorSpace == null && GetObject() != null) {
            if (GetObject() is PdfName) {
                string name = (GetObject() as PdfName).aeee();
                colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.GetColorSpace(name);
            } else {
                // Any object that is not a name goes to gau with a null dictionary argument.
                colorSpace = LanvoDex.General.Render.ColorSpace.PDFColorSpace.gau(GetObject(), (PdfDictionary)null);
            }
        }
        return (LanvoDex.General.Render.ColorSpace.PDFColorSpace)colorSpace;
    }
}
