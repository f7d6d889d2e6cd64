using System.Linq;
using System.Text;
using LanvoDex.General.Paper.Css.Model;

/// 
/// Represents the font-size Declaration
/// More details can be found <a href="http://www.w3.org/TR/CSS2/fonts.html#font-size-props">here</a>
/// 
internal class FontSizeValue : DeclarationBase
{
    private AbsoluteFontSize absoluteSize;

    private RelativeFontSize relativeSize;

    private ComputedLength length;

    private SizeType sizeType;

    /// 
    /// Returns the Value if it is an Value
    /// 
    public ComputedLength GetLength()
    {
        return length;
    }

    /// 
    /// Returns the Value if it is an RelativeFontSize
    /// 
    public RelativeFontSize GetRelativeSize()
    {
        return relativeSize;
    }

    /// 
    /// Returns the Value if it is an AbsoluteFontSize
    /// 
    public AbsoluteFontSize GetAbsoluteSize()
    {
        return absoluteSize;
    }

    /// 
    /// Returns if the declaration holds an absolute size
    /// 
    public bool IsAbsolute()
    {
        return sizeType == SizeType.Absolute;
    }

    /// 
    /// Returns if the declaration holds a relative size
    /// 
    public bool IsRelative()
    {
        return sizeType == SizeType.Relative;
    }

    /// 
    /// Returns if the declaration is containing a value
    /// 
    public bool IsValue()
    {
        return sizeType == SizeType.Value;
    }

    /// 
    /// Creates a new font-size Declaration with the given AbsoluteFontSize
    /// 
    /// <param name="value">The AbsoluteFontSize to use for this declaration</param>
    internal FontSizeValue(CssTokenReader token, AbsoluteFontSize value)
        : base(token)
    {
        absoluteSize = value;
        sizeType = SizeType.Absolute;
    }

    /// 
    /// Creates a new font-size Declaration with the given RelativeFontSize
    /// 
    /// <param name="value">The RelativeFontSize to use for this declaration</param>
    internal FontSizeValue(CssTokenReader token, RelativeFontSize value)
        : base(token)
    {
        relativeSize = value;
        sizeType = SizeType.Relative;
    }

    /// 
    /// Creates a new font-size Declaration with the given Value
    /// 
    /// <param name="value">The length to use for this declaration</param>
    internal FontSizeValue(CssTokenReader token, ComputedLength value)
        : base(token)
    {
        length = value;
        sizeType = SizeType.Value;
    }

    protected override string Serialize()
    {
        var builder = new StringBuilder();
        if (IsAbsolute()) builder.Append(EnumConverter.Get<AbsoluteFontSize>().Format(GetAbsoluteSize()));
        else if (IsRelative()) builder.Append(EnumConverter.Get<RelativeFontSize>().Format(GetRelativeSize()));
        else builder.Append(GetLength());
        return builder.ToString();
    }

    public static FontSizeValue CreateMedium()
    {
        return new FontSizeValue(CssTokenReader.Empty(), AbsoluteFontSize.Medium);
    }

    private enum SizeType
    {
        Absolute,
        Relative,
        Value
    }
}
