/*
 * Stores stroke alpha, fill alpha and a blend mode in a PdfDictionary2 that is exposed through the
 * sprᾏ interface. The properties and Equals read these values back from that dictionary.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class TransparencyState : sprᾏ
{
    private PdfDictionary2 entries = new PdfDictionary2();

    public float StrokeAlpha
    {
        get
        {
            float g = this.GetFloat(PdfNamedAction.b("", 17));
            return g;
        }
    }

    public float FillAlpha
    {
        get
        {
            float g = this.GetFloat(PdfNamedAction.b("", 18));
            return g;
        }
    }

    public PdfBlendMode BlendMode
    {
        get
        {
            string g = this.GetName(PdfNamedAction.b("", 19));
            // Names match enum members case-insensitively.
            PdfBlendMode blendMode = (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), g, true);
            return blendMode;
        }
    }

    public TransparencyState(float A_0, float A_1, PdfBlendMode A_2)
    {
        int num = 13;
        // Negative alphas are rejected; values above 1 are not checked here.
        if (A_0 < 0f)
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        if (A_1 < 0f)
            throw new System.ArgumentOutOfRangeException(PdfNamedAction.b("", num), PdfNamedAction.b("", num));
        // Under PDF/A-1b conformance a zero alpha becomes 1. The blend mode is kept only when it
        // equals the enum's zero value; otherwise it becomes Normal.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            A_0 = A_0 == 0f ? 1f : A_0;
            A_1 = A_1 == 0f ? 1f : A_1;
            A_2 = A_2 == 0 ? A_2 : PdfBlendMode.Normal;
        }
        entries.SetFloat(PdfNamedAction.b("", num), A_0);
        entries.SetFloat(PdfNamedAction.b("", num), A_1);
        entries.SetName(PdfNamedAction.b("", num), A_2.ToString());
    }

    public override bool Equals(object A_0)
    {
        if (A_0 == null)
            return false;
        TransparencyState other = A_0 as TransparencyState;
        if (other == null)
            return false;

        // Compares the three values read back from each instance's dictionary, not object
        // identity.
        return this.StrokeAlpha == other.StrokeAlpha
            && this.FillAlpha == other.FillAlpha
            && this.BlendMode == other.BlendMode;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    private float GetFloat(string A_0)
    {
        float a;
        sprỘ num = entries.ᜈ(A_0) as sprỘ;
        // A missing key or a non-numeric entry yields 0.
        if (num == null)
            a = 0.0f;
        else
            a = num.ᜂ();
        return a;
    }

    private string GetName(string A_0)
    {
        string a = null;
        PdfName name = entries.ᜈ(A_0) as PdfName;
        // Returns null when the entry is missing or is not a name.
        if (name != null)
            a = name.ᜅ();
        return a;
    }

    sprỶ sprᾏ.ᜀ
    {
        get { return this.entries; }
    }
}
