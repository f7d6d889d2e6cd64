/*
 * Holds a value that is either the auto keyword or a CssLength, in two readonly fields set once by
 * the matching constructor; BuildCssText turns it back into CSS text, and CreateDefault gives a
 * zero, non-auto length.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// 表示边距样式值。
/// </summary>
internal class LengthOrAutoValue : CssValue2
{
    private readonly CssLength length;
    private readonly bool isAuto;

    /// <summary>
    /// 初始化 <see cref="LengthOrAutoValue"/> 类的新实例。
    /// </summary>
    internal LengthOrAutoValue(TokenReader value, CssLength length)
        : base(value)
    {
        this.isAuto = false;
        this.length = length;
    }

    /// <summary>
    /// 初始化 <see cref="LengthOrAutoValue"/> 类的新实例。
    /// </summary>
    internal LengthOrAutoValue(TokenReader value)
        : base(value)
    {
        this.isAuto = true;
        this.length = GetLength();
    }

    /// <summary>
    /// 获取一个值，该值表示是否由浏览器决定值。
    /// </summary>
    public bool IsAuto()
    {
        return this.isAuto;
    }

    /// <summary>
    /// 获取边距所代表的长度值。
    /// </summary>
    public CssLength GetLength()
    {
        return this.length;
    }

    /// <summary>
    /// 获取样式值的字符串值。
    /// </summary>
    protected override string BuildCssText()
    {
        var key = 7;
        if (this.IsAuto())
        {
            // Auto values are rendered by PdfNamedAction.b with key 7, and any other value uses
            // the length's own ToString.
            return PdfNamedAction.b("", key);
        }

        return this.GetLength().ToString();
    }

    /// <summary>
    /// 初始化边距的默认值。
    /// </summary>
    public static LengthOrAutoValue CreateDefault()
    {
        // Default: an empty source token, a length of 0 with unit Number, and isAuto false.
        return new LengthOrAutoValue(TokenReader.CreateEmpty(),
            new CssLength(0f, CssUnitType.Number));
    }
}
