/*
 * Holds fill alpha, stroke alpha and blend mode in a PdfDictionary, which is exposed through
 * IPdfWrapper.Element. The constructor rejects negative alphas. Under PDF/A-1b conformance it
 * turns zero alphas into 1 and any non-zero blend mode into Normal. The properties read the values
 * back from the dictionary, and Equals compares all three of them.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;

internal class PdfTransparencyState : IPdfWrapper
{
    private PdfDictionary m_dictionary = new PdfDictionary();

    #region Constructors
    public PdfTransparencyState(float fillAlpha, float strokeAlpha, PdfBlendMode blendMode)
    {
        string errorMessage = "Value out of range.";
        // Only negative values are rejected; no upper limit is checked here.
        if (fillAlpha < 0)
            throw new ArgumentOutOfRangeException(errorMessage, errorMessage);
        else if (strokeAlpha < 0)
            throw new ArgumentOutOfRangeException(errorMessage, errorMessage);
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            if (fillAlpha == 0)
                fillAlpha = 1;
            if (strokeAlpha == 0)
                strokeAlpha = 1;
            // Any blend mode whose underlying value is not zero is replaced, so Normal is the only
            // mode left under this conformance level.
            if (blendMode != 0)
                blendMode = PdfBlendMode.Normal;
        }
        m_dictionary.SetProperty("FillAlpha", fillAlpha);
        m_dictionary.SetProperty("StrokeAlpha", strokeAlpha);
        // The blend mode is stored by its enum name, which BlendMode later parses back
        // case-insensitively.
        m_dictionary.SetProperty("BM", blendMode.ToString());
    }
    #endregion

    #region Overriden methods

    /// <summary>
    /// Determines whether the specified System.Object is equal to the current System.Object.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        bool result = false;
        if (obj == null)
            return result;
        // An object of any other type fails the cast and compares as not equal.
        PdfTransparencyState state = obj as PdfTransparencyState;
        if (state == null)
            return result;
        result = true;
        result &= (state.FillAlpha == this.FillAlpha);
        result &= (state.StrokeAlpha == this.StrokeAlpha);
        result &= (state.BlendMode == this.BlendMode);
        return result;
    }

    /// <summary>
    /// Serves as a hash function for a particular type.
    /// </summary>
    /// <returns></returns>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    #endregion

    #region Private methods
    private float GetFloat(string key)
    {
        float result = 0.0f;
        // Returns 0 when the entry is missing or is not a PdfNumber.
        PdfNumber number = m_dictionary.GetItem(key) as PdfNumber;
        if (number != null)
            result = number.GetIndex();
        return result;
    }

    private string GetString(string key)
    {
        // Stays null when the entry is missing or is not a PdfName.
        string result = null;
        PdfName name = m_dictionary.GetItem(key) as PdfName;
        if (PdfName.AreDifferent(name, null))
            result = name.GetValue();
        return result;
    }
    #endregion

    #region Properties
    public float StrokeAlpha
    {
        get { return GetFloat("StrokeAlpha"); }
    }

    public float FillAlpha
    {
        get { return GetFloat("FillAlpha"); }
    }

    public PdfBlendMode BlendMode
    {
        get
        {
             string bl = GetString("BM");
             return (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), bl, true);
        }
    }
    #endregion

    #region IPdfWrapper Members
    PdfObject IPdfWrapper.Element
    {
        get { return m_dictionary; }
    }
    #endregion

}
