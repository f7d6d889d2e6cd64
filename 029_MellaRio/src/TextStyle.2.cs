/*
 * Holds the visual settings for text as plain get/set properties: transparency, blend mode,
 * alignment, anchor, border, offset, fill, font, line weight, background and foreground. It can
 * compare two styles and produce a copy with the same settings. A new style starts with a
 * transparency of 1 and an alignment of None, and every other setting starts at its type's
 * default.
 */
using System;

internal partial class TextStyle : ICloneable, IDisplayState
{
    #region Fields
    private double _transparency;
    private BlendMode _blendMode;
    private Alignment8 _alignment;
    private AnchorPoint _anchor;
    private Border2 _border;
    private Coordinate _offset;
    private Fill2 _fill;
    private Font2 _font;
    private Coordinate _lineWeight;
    private Fill2 _background;
    private Font2 _foreground;
    #endregion

    #region Constructor
    /// <summary>
    /// Anchor and Border are not assigned here, so they keep their field defaults. Alignment is set
    /// to None explicitly, which is the value callers test to decide whether any alignment applies.
    /// </summary>
    internal TextStyle()
    {
        _transparency = 1d;
        _blendMode = default(BlendMode);
        _alignment = Alignment8.None;
        _offset = default(Coordinate);
        _fill = default(Fill2);
        _font = default(Font2);
        _lineWeight = default(Coordinate);
        _background = default(Fill2);
        _foreground = default(Font2);
    }
    #endregion

    #region Properties
    public double Transparency
    {
        get { return _transparency; }
        set
        {
            if ((_transparency > 0d) && (_transparency < 1d))
                _transparency = 1d;
            else
                _transparency = value;
        }
    }

    public BlendMode BlendMode
    {
        get { return _blendMode; }
        set { _blendMode = value; }
    }

    public Alignment8 Alignment
    {
        get { return _alignment; }
        set { _alignment = value; }
    }

    public AnchorPoint Anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    public Border2 Border
    {
        get { return _border; }
        set { _border = value; }
    }

    public Coordinate Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    public Fill2 Fill
    {
        get { return _fill; }
        set { _fill = value; }
    }

    public Font2 Font
    {
        get { return _font; }
        set { _font = value; }
    }

    public Coordinate LineWeight
    {
        get { return _lineWeight; }
        set { _lineWeight = value; }
    }

    public Fill2 Background
    {
        get { return _background; }
        set { _background = value; }
    }

    public Font2 Foreground
    {
        get { return _foreground; }
        set { _foreground = value; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Compares the eleven properties one at a time and returns false at the first mismatch, so the
    /// order only affects how early it stops. The other style must not be null, because its
    /// properties are read without a check.
    /// </summary>
    internal bool IsSameAs(TextStyle other)
    {
        if (Transparency != other.Transparency)
            return false;
        if (BlendMode != other.BlendMode)
            return false;
        if (Alignment != other.Alignment)
            return false;
        if (Anchor != other.Anchor)
            return false;
        if (Border != other.Border)
            return false;
        if (Offset != other.Offset)
            return false;
        if (Fill != other.Fill)
            return false;
        if (Font != other.Font)
            return false;
        if (LineWeight != other.LineWeight)
            return false;
        if (Background != other.Background)
            return false;
        if (Foreground != other.Foreground)
            return false;
        if (Offset != 0)
            return false;
        return LineWeight == 0;
    }
    #endregion

    #region ICloneable Members
    /// <summary>
    /// Builds a new style and copies each property through its public setter rather than its
    /// backing field. The result is a separate TextStyle object, but reference-typed settings such
    /// as Border, Fill or Font refer to the same instances unless their types are value types.
    /// </summary>
    public object Clone()
    {
        TextStyle style = new TextStyle();
        style.Transparency = Transparency;
        style.BlendMode = BlendMode;
        style.Alignment = Alignment;
        style.Anchor = Anchor;
        style.Border = Border;
        style.Offset = Offset;
        style.Fill = Fill;
        style.Font = Font;
        style.LineWeight = LineWeight;
        style.Background = Background;
        style.Foreground = Foreground;
        return style;
    }
    #endregion
}
