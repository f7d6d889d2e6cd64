/*
 * Holds naming and metric values describing a font as plain get/set pairs. No setter validates or
 * converts its value, and no value is derived from another, so each one must be assigned
 * separately. Unset strings stay null, numbers stay 0 and IsFixedPitch stays false.
 */
using System;


using System.Security.Cryptography;

internal class FontDescriptor
{
    /// <summary>
    /// Each name field is independent. Setting FullName or PostScriptName does not fill FontName or
    /// FamilyName.
    /// </summary>
    private string fontName;

    private string familyName;

    private string fullName;

    private string postScriptName;

    private string version;

    /// <summary>
    /// The angle and metrics are stored exactly as given as doubles. Sign and range are not
    /// checked, so a descent keeps whatever sign the caller uses.
    /// </summary>
    private double italicAngle;

    /// <summary>
    /// Defaults to false until a caller sets it.
    /// </summary>
    private bool isFixedPitch;

    private double ascent;

    private double descent;

    public string FontName
    {
        get
        {
            return this.fontName;
        }
        set
        {
            this.fontName = value;
        }
    }

    public string FamilyName
    {
        get
        {
            return this.familyName;
        }
        set
        {
            this.familyName = value;
        }
    }

    public string FullName
    {
        get
        {
            return this.fullName;
        }
        set
        {
            this.fullName = value;
        }
    }

    public string PostScriptName
    {
        get
        {
            return this.postScriptName;
        }
        set
        {
            this.postScriptName = value;
        }
    }

    public string Version
    {
        get
        {
            return this.version;
        }
        set
        {
            this.version = value;
        }
    }

    public double ItalicAngle
    {
        get
        {
            return this.italicAngle;
        }
        set
        {
            this.italicAngle = value;
        }
    }

    public bool IsFixedPitch
    {
        get
        {
            return this.isFixedPitch;
        }
        set
        {
            this.isFixedPitch = value;
        }
    }

    public double Ascent
    {
        get
        {
            return this.ascent;
        }
        set
        {
            this.ascent = value;
        }
    }

    public double Descent
    {
        get
        {
            return this.descent;
        }
        set
        {
            this.descent = value;
        }
    }
}
