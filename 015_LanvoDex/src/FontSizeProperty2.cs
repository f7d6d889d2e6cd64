using System.Text;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeProperty2 : CssValueNode
{
    private AbsoluteFontSize _absoluteSize;
    private RelativeFontSize _relativeSize;
    private CssLength2 _size;
    private SizeType _sizeType;

    internal FontSizeProperty2(CssToken token, AbsoluteFontSize absoluteSize)
        : base(token)
    {
        _absoluteSize = absoluteSize;
        _sizeType = SizeType.Absolute;
    }

    internal FontSizeProperty2(CssToken token, RelativeFontSize relativeSize)
        : base(token)
    {
        _relativeSize = relativeSize;
        _sizeType = SizeType.Relative;
    }

    internal FontSizeProperty2(CssToken token, CssLength2 length)
        : base(token)
    {
        _size = length;
        _sizeType = SizeType.Value;
    }

    /// <summary>
    /// Factory method for properties in the cascade
    /// </summary>
    public static FontSizeProperty2 CreateMedium()
    {
        return new FontSizeProperty2(CssToken.CreateEmpty(), AbsoluteFontSize.Medium);
    }

    public CssLength2 GetValue()
    {
        return _size;
    }

    public RelativeFontSize GetRelativeSize()
    {
        return _relativeSize;
    }

    public AbsoluteFontSize GetAbsoluteSize()
    {
        return _absoluteSize;
    }

    public bool IsAbsolute()
    {
        return _sizeType == SizeType.Absolute;
    }

    public bool IsRelative()
    {
        return _sizeType == SizeType.Relative;
    }

    public bool IsValue()
    {
        return _sizeType == SizeType.Value;
    }

    protected override string BuildText()
    {
        var sb = new StringBuilder();
        if (IsAbsolute())
            sb.Append(CssValueRegistry.GetConverter<AbsoluteFontSize>().FormatValue(GetAbsoluteSize()));
        else if (IsRelative())
            sb.Append(CssValueRegistry.GetConverter<RelativeFontSize>().FormatValue(GetRelativeSize()));
        else
            sb.Append(GetValue());
        return sb.ToString();
    }

    /// <summary>
    /// Represents the type of the font size.
    /// </summary>
    private enum SizeType
    {
        /// <summary>
        /// An absolute font size, e.g. medium
        /// </summary>
        Absolute,
        /// <summary>
        /// A relative font size, e.g. smaller
        /// </summary>
        Relative,
        /// <summary>
        /// A font size specified as a real value
        /// </summary>
        Value
    }
}
