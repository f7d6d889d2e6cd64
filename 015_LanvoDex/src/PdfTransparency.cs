/*
 * Holds a fill opacity, a stroke opacity and a blend mode in a PdfObjectDictionary, which
 * IProvider2.Content exposes. The constructor checks the values and stores them, and the
 * properties read them back from the dictionary, so Equals compares the stored entries rather than
 * the constructor arguments.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class PdfTransparency : IProvider2
{
    private PdfObjectDictionary dictionary = new PdfObjectDictionary();

    public float FillOpacity
    {
        get
        {
            int key = 19;
            return GetNumber(PdfNamedAction.b("", key));
        }
    }

    public float StrokeOpacity
    {
        get
        {
            int key = 19;
            return GetNumber(PdfNamedAction.b("", key));
        }
    }

    public PdfBlendMode BlendMode
    {
        get
        {
            int key = 6;
            string name = GetName(PdfNamedAction.b("", key));
            // Enum.Parse ignores case here, and it throws if the stored name is missing (GetName
            // then returns null) or is not a PdfBlendMode member.
            return (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), name, true);
        }
    }

    public PdfTransparency(float fillOpacity, float strokeOpacity, PdfBlendMode blendMode)
    {
        int key = 12;
        // Negative opacities are rejected, while values above 1 pass through unchecked.
        if (fillOpacity < 0f)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }
        if (strokeOpacity < 0f)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        }
        // Under PDF/A-1B a zero opacity becomes 1, and any blend mode whose value is not 0 is
        // replaced by Normal.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            fillOpacity = fillOpacity == 0f ? 1f : fillOpacity;
            strokeOpacity = strokeOpacity == 0f ? 1f : strokeOpacity;
            blendMode = blendMode == 0 ? blendMode : PdfBlendMode.Normal;
        }
        dictionary.SetFloat(PdfNamedAction.b("", key), fillOpacity);
        dictionary.SetFloat(PdfNamedAction.b("", key), strokeOpacity);
        dictionary.SetNameValue(PdfNamedAction.b("", key), blendMode.ToString());
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        PdfTransparency other = obj as PdfTransparency;
        if (other == null)
        {
            return false;
        }
        bool result = true;
        // Opacities are compared with exact float equality.
        result &= other.FillOpacity == FillOpacity;
        result &= other.StrokeOpacity == StrokeOpacity;
        result &= other.BlendMode == BlendMode;
        return result;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    private float GetNumber(string key)
    {
        // A missing entry, or one that is not a PdfNumber, reads as 0.
        PdfNumber number = dictionary.izy(key) as PdfNumber;
        if (number == null)
        {
            return 0f;
        }
        return number.FloatValue;
    }

    private string GetName(string key)
    {
        PdfName name = dictionary.izy(key) as PdfName;
        if (name != null)
        {
            return name.Encoded;
        }
        return null;
    }

    IEnabledState IProvider2.Content
    {
        get { return dictionary; }
    }
}
