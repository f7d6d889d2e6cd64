using System;

// jpeg
class EncoderOptions
{
    // attributes
    private int _hDpi = 75;
    private int _vDpi;
    private bool _isInterlaced;
    // constructors
    public EncoderOptions()
    {
    }
    /// <summary>
    /// This is a copy constructor.
    /// </summary>
    /// <param name="other"></param>
    internal EncoderOptions(EncoderOptions other)
    {
        if (other == null)
        {
            throw new ArgumentNullException("other");
        }
        this._hDpi = other._hDpi;
        this._vDpi = other._vDpi;
        this._isInterlaced = other._isInterlaced;
    }
    /// <summary>
    ///					This function compares two instances of this class
    /// </summary>
    /// <param name="obj">object of EncoderOptions class</param>
    /// <returns>boolean indicating the equality of two instances</returns>
    public override bool Equals(object obj)
    {
        EncoderOptions otherdctdps = obj as EncoderOptions;
        if (otherdctdps == null)
        {
            return false;
        }
        if (this._hDpi != otherdctdps._hDpi)
        {
            return false;
        }
        if (this._vDpi != otherdctdps._vDpi)
        {
            return false;
        }
        else if (this._isInterlaced != otherdctdps._isInterlaced)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    ///          This function gets the hash code of the object
    /// </summary>
    /// <returns> integer i.e. hash code</returns>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    /// <summary>
    /// gets or sets the field 1
    /// </summary>
    public int HDPI
    {
        get
        {
            return this._hDpi;
        }
        set
        {
            this._hDpi = value;
        }
    }
    /// <summary>
    /// gets or sets the smoothing
    /// </summary>
    public int Smoothing
    {
        get
        {
            return this._vDpi;
        }
        set
        {
            this._vDpi = value;
        }
    }
    /// <summary>
    /// gets or sets whether coding is optimized
    /// </summary>
    public bool OptimizeCoding
    {
        get
        {
            return this._isInterlaced;
        }
        set
        {
            this._isInterlaced = value;
        }
    }
}
