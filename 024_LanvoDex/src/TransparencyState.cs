/*
 * Stores stroke opacity, fill opacity and blend mode in a private PDF dictionary that the
 * constructor fills once and the read-only properties read back through two lookup helpers. Under
 * PDF/A-1b conformance the constructor rewrites the inputs before storing them. Equality compares
 * the three property values, and the dictionary is exposed only through the explicit
 * IAutomaticFieldCollection.Element implementation.
 */
using System;
using LanvoDex;
using LanvoDex.Graphics;

/// <summary>
///   Holds the transparency settings (opacities and blend mode) of a
///   graphics state.
/// </summary>
internal partial class TransparencyState : IAutomaticFieldCollection
{
    /// <summary>
    ///   Gets the stroke opacity.
    /// </summary>
    public float StrokeOpacity
    {
        get
        {
            // Through GetFloat, this reads 0 when the key holds no numeric value.
            float lvReturn = GetFloat(_("9C1C6DA35B91C1EC2F0332FE732CC595"));
            return lvReturn;
        }
    }

    /// <summary>
    ///   Gets the fill opacity.
    /// </summary>
    public float FillOpacity
    {
        get
        {
            float lvReturn = GetFloat(_("AA031C70E9F5ECE7FCC555FA94B4BD0F"));
            return lvReturn;
        }
    }

    /// <summary>
    ///   Gets the blend mode.
    /// </summary>
    public PdfBlendMode BlendMode
    {
        get
        {
            string blendmode = GetBlendMode(_("C544E70A38FDC5FA6B0D24C60C23DB45"));
            // Enum.Parse ignores case here, so a stored name that differs only in letter case from
            // a PdfBlendMode member still maps to that member.
            return (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), blendmode, true);
        }
    }

    /// <summary>
    /// Backing store for all three settings, created with the instance and never replaced.
    /// </summary>
    private PdfDictionary mData = new PdfDictionary();

    /// <summary>
    ///   Initialize a new instance of TransparencyState.
    /// </summary>
    public TransparencyState(float strokeOpacity, float fillOpacity, PdfBlendMode blendMode)
    {
        // Only negative values are rejected; 0 and any positive value pass.
        if (strokeOpacity < 0)
            throw new ArgumentOutOfRangeException(_("F2AEC9DC516BDA55514473EE846C2D1716C7F613E46E3AA3BD18BA9FAF5FFE01"), _("F2AEC9DC516BDA55514473EE846C2D1716C7F613E46E3AA3BD18BA9FAF5FFE01"));
        if (fillOpacity < 0)
            throw new ArgumentOutOfRangeException(_("BBA16425A479F4B3D33FBB76ED2FDBCCE39CB8F36A8E1A8EE80E5008DB4ABF3F33611A900658A33D1A2FB326E70A46E1"), _("BBA16425A479F4B3D33FBB76ED2FDBCCE39CB8F36A8E1A8EE80E5008DB4ABF3F33611A900658A33D1A2FB326E70A46E1"));

        // PDF/A-1b allows no transparency, so a zero opacity is raised to 1 and any blend mode
        // becomes Normal, while a nonzero opacity such as 0.5 is stored as given.
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            if (strokeOpacity == 0)
                strokeOpacity = 1f;
            if (fillOpacity == 0)
                fillOpacity = 1f;
            if (blendMode != PdfBlendMode.Normal)
                blendMode = PdfBlendMode.Normal;
        }

        // Opacities are stored as numbers and the blend mode as a name taken from the enum
        // member's ToString, for example Normal.
        mData.SetNumber(_("B608FC790A0017EEE40F0C94A75456C1"), strokeOpacity);
        mData.SetNumber(_("066C9A9FE4B148FECE8E4A8CF2E589AA"), fillOpacity);
        mData.SetName(_("1D4DE889612BC1AF583CCFD7FA8D22C7"), blendMode.ToString());
    }

    /// <summary>
    /// If the two instance is equal, return true, other wise return false.
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
        if (obj == null)
            return false;
        TransparencyState inst = obj as TransparencyState;
        bool ret = true;
        // If obj is not a TransparencyState, ret becomes false here, and the && short-circuit
        // keeps the lines below from reading inst.
        ret = ret && inst != null;
        ret = ret && (inst.StrokeOpacity == this.StrokeOpacity);
        ret = ret && (inst.FillOpacity == this.FillOpacity);
        ret = ret && (inst.BlendMode == this.BlendMode);
        return ret;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    private float GetFloat(string key)
    {
        float lvReturn = 0f;
        // A missing key or a value of another type gives null from the as-cast, which leaves the 0
        // default.
        NumericPrimitive lvNumber = mData.GetValue(key) as NumericPrimitive;
        if (lvNumber != null)
            lvReturn = lvNumber.Priority;
        return lvReturn;
    }

    private string GetBlendMode(string key)
    {
        // Stays null when the key is absent or its value is not a PdfName.
        string lvReturn = null;
        PdfName name = mData.GetValue(key) as PdfName;
        if (name != null)
            lvReturn = name.Value;
        return lvReturn;
    }

    IStatusHolder IAutomaticFieldCollection.Element
    {
        // Returns the field itself, so callers get the same dictionary object that the properties
        // read.
        get { return mData; }
    }
}
