/// <summary>
/// Holds a stroke alpha, a fill alpha and a blend mode in a PdfDictionary, which is handed out as
/// the PDF object through IPdfWrapper.Element. The constructor checks the values and, under
/// PDF/A-1b, adjusts them before writing them with jqj. The properties read the values back from
/// the dictionary with jqk, and Equals compares those read-back values rather than the constructor
/// arguments.
/// </summary>
internal class PdfPatternHolder : IPdfWrapper {
    public float StrokeAlpha {
        get {
            return GetNumber(LanvoDex.Actions.PdfNamedAction.b("", 8));
        }
    }

    public float FillAlpha {
        get {
            return GetNumber(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }
    }

    public LanvoDex.Graphics.PdfBlendMode BlendMode {
        get {
            string name = GetName(LanvoDex.Actions.PdfNamedAction.b("", 19));
            // The parse ignores case, so the stored name only has to match the spelling of an enum
            // member.
            return (LanvoDex.Graphics.PdfBlendMode)System.Enum.Parse(typeof(LanvoDex.Graphics.PdfBlendMode), name, true);
        }
    }

    private PdfDictionary dictionary = new PdfDictionary();

    public PdfPatternHolder(float strokeAlpha, float fillAlpha, LanvoDex.Graphics.PdfBlendMode blendMode) {
        // Only negative alphas are refused; zero, and values above one, pass this check.
        if (strokeAlpha < 0f) {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        if (fillAlpha < 0f) {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        // Under the global PDF/A-1b level, a zero alpha becomes 1 and any blend mode but Normal is
        // replaced, so (0, 0.5, Multiply) is stored as (1, 0.5, Normal).
        if (LanvoDex.PdfNewDocument.ConformanceLevel == LanvoDex.PdfConformanceLevel.Pdf_A1B) {
            strokeAlpha = strokeAlpha == 0f ? 1f : strokeAlpha;
            fillAlpha = fillAlpha == 0f ? 1f : fillAlpha;
            if (blendMode != LanvoDex.Graphics.PdfBlendMode.Normal) {
                blendMode = LanvoDex.Graphics.PdfBlendMode.Normal;
            }
        }
        dictionary.jqj(LanvoDex.Actions.PdfNamedAction.b("", 15), strokeAlpha);
        dictionary.jqj(LanvoDex.Actions.PdfNamedAction.b("", 15), fillAlpha);
        dictionary.jqj(LanvoDex.Actions.PdfNamedAction.b("", 15), blendMode.ToString());
    }

    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }
        PdfPatternHolder other = obj as PdfPatternHolder;
        if (other == null) {
            return false;
        }
        bool result = true;
        result &= other.StrokeAlpha == StrokeAlpha;
        result &= other.FillAlpha == FillAlpha;
        result &= other.BlendMode == BlendMode;
        return result;
    }

    public override int GetHashCode() {
        return base.GetHashCode();
    }

    private float GetNumber(string key) {
        PdfNumber number = dictionary.jqk(key) as PdfNumber;
        // A missing key, or a value that is not a PdfNumber, reads as 0.
        if (number == null) {
            return 0f;
        }
        return number.adkw();
    }

    private string GetName(string key) {
        PdfName name = dictionary.jqk(key) as PdfName;
        // Returns null when the key is missing or its value is not a PdfName.
        if (!PdfName.AreNotEqual(name, (PdfName)null)) {
            return null;
        }
        return name.EncodedName;
    }

    PdfObject IPdfWrapper.Element {
        get {
            return dictionary;
        }
    }
}
