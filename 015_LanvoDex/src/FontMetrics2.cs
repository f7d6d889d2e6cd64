/*
 * Holds a name and ten integer font measurements that are set once by the constructor and then
 * exposed only through getters, so an instance never changes after it is built.
 */
#pragma warning disable
internal sealed class FontMetrics2
{
	#region 变量
    private string _name;
    private int _unitsPerEm;
    private int _ascender;
    private int _descender;
    private int _lineGap;
    private int _capHeight;
    private int _xHeight;
    private int _italicAngle;
    private int _stemWidth;
    private int _flags;
    private int _weightClass;
	#endregion
	#region 构造函数
    /// <summary>
    /// Callers must pass values in this parameter order, which is not the field order: xHeight
    /// comes before capHeight, and weightClass, flags, stemWidth, lineGap and italicAngle follow in
    /// that order. Swapping two ints still compiles but stores them in the wrong fields.
    /// </summary>
    internal FontMetrics2(string name, int unitsPerEm, int ascender, int descender, int xHeight, int capHeight, int weightClass, int flags, int stemWidth, int lineGap, int italicAngle)
    {
        _name = name;
        _unitsPerEm = unitsPerEm;
        _ascender = ascender;
        _descender = descender;
        _xHeight = xHeight;
        _capHeight = capHeight;
        _weightClass = weightClass;
        _flags = flags;
        _stemWidth = stemWidth;
        _lineGap = lineGap;
        _italicAngle = italicAngle;
    }
	#endregion
	#region 属性
    public string Name
    {
        get { return _name; }
    }

    public int UnitsPerEm
    {
        get { return _unitsPerEm; }
    }

    public int Ascender
    {
        get { return _ascender; }
    }

    public int Descender
    {
        get { return _descender; }
    }

    public int LineGap
    {
        get { return _lineGap; }
    }

    public int CapHeight
    {
        get { return _capHeight; }
    }

    public int XHeight
    {
        get { return _xHeight; }
    }

    public int ItalicAngle
    {
        get { return _italicAngle; }
    }

    public int StemWidth
    {
        get { return _stemWidth; }
    }

    public int Flags
    {
        get { return _flags; }
    }

    public int WeightClass
    {
        get { return _weightClass; }
    }
	#endregion
}
