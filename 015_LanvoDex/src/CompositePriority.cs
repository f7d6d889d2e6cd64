/*
 * Parses a comma-separated list of corner radius sets, or the single keyword none, into
 * CompositePriority and turns it back into CSS text. The token constructor walks the tokens once,
 * filling one CornerRadiusSet at a time and adding it to the list of sets when a comma or the end
 * of the tokens is reached. BuildCssString reads the same list back in order. IsPixel and IsColor
 * decide how each token is read, and any token matching neither, nor inset, nor a comma, ends
 * parsing with CssParseException.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Composite value made of corner radius sets
/// 
/// 由圆角集合组成的复合值
/// </summary>
internal class CompositePriority : CssValue2
{
    /// <summary>
    /// Whether the value is "none"
    /// 
    /// 是否为 none
    /// </summary>
    private bool none;

    /// <summary>
    /// Details
    /// 
    /// 明细
    /// </summary>
    private IList<CornerRadiusSet> detailed = new List<CornerRadiusSet>();

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    /// <param name="tokens">Token;标记</param>
    internal CompositePriority(IList<TokenReader> tokens)
        : base(tokens[0])
    {
        // A single token must be none; a single length such as 2px throws here, because a set with
        // only a top-left radius is never valid. An empty list fails earlier, at tokens[0] in the
        // base call.
        if (tokens.Count == 1)
        {
            if (tokens[0].TokenType == TokenType.KeywordNone)
            {
                this.none = true;

                return;
            }

            throw new CssParseException(tokens[0]);
        }

        // range is the 1-based number of the next corner to fill and restarts at 1 for each set.
        var range = 1;
        var current = new CornerRadiusSet();
        using (var iterator = tokens.GetEnumerator())
        {
            while (iterator.MoveNext())
            {
                var token = iterator.Current;
                // Inset is tested before IsColor, which accepts any Ident token, so the inset
                // keyword sets the flag and is not read as a color.
                if (TokenType.KeywordInset == token.TokenType)
                {
                    current.SetInset(true);

                    continue;
                }

                if (CompositePriority.IsPixel(token))
                {
                    var pixel = new LengthParser(false).Parse(token);
                    // Lengths fill the corners in the order top-left, top-right, bottom-right,
                    // bottom-left; for example, 1px 2px 3px sets three corners and leaves
                    // bottom-left null.
                    switch (range)
                    {
                        case 1:
                            current.SetTopLeft(pixel);

                            break;
                        case 2:
                            current.SetTopRight(pixel);

                            break;
                        case 3:
                            current.SetBottomRight(pixel);

                            break;
                        case 4:
                            current.SetBottomLeft(pixel);

                            break;
                        // A fifth length in one set has no corner to go to, so it throws.
                        default:

                            throw new CssParseException(token);
                    }

                    range++;
                }
                else if (CompositePriority.IsColor(token))
                {
                    // A later color token in the same set replaces the earlier one, since
                    // SetMeasure only keeps the last value.
                    var color = new StyleValueReader().Parse(token);
                    current.SetMeasure(new ColorPropertyValue(token, color));
                }
                else if (TokenType.Comma == token.TokenType)
                {
                    // Each set needs at least top-left and top-right before its comma; for
                    // example, 1px, 2px 3px throws at the comma.
                    if (current.GetTopLeft() == null || current.GetTopRight() == null)
                    {
                        throw new CssParseException(token);
                    }
                    this.detailed.Add(current);
                    current = new CornerRadiusSet();
                    // A fresh set and range start the next entry, so the inset flag and color do
                    // not carry across the comma.
                    range = 1;
                }
                else
                {
                    throw new CssParseException(token);
                }
            }
        }

        // The last set has no closing comma and is checked here with the same two-corner rule,
        // reporting the final token on failure.
        if (current.GetTopLeft() == null || current.GetTopRight() == null)
        {
            throw new CssParseException(tokens[tokens.Count - 1]);
        }
        this.detailed.Add(current);
    }

    /// <summary>
    /// Default construction method
    /// 
    /// 默认构造方法
    /// </summary>
    internal CompositePriority() : base(TokenReader.Create())
    {
        // The list of sets stays empty, so BuildCssString's loop runs zero times for this
        // instance.
        this.none = true;
    }

    /// <summary>
    /// ToString
    /// 
    /// 转换成字符串
    /// </summary>
    /// <returns>String;字符串</returns>
    protected override string BuildCssString()
    {
        var css = new StringBuilder();
        // Sets are written in the order they were parsed.
        for (var index = 0; index < this.GetRadiusSets().Count; index++)
        {
            var p = this.GetRadiusSets()[index];
            if (p.GetInset())
            {
                // The extra argument depends on css.Length, so it differs only while nothing has
                // been appended yet, that is, for the start of the first set.
                css.AppendFormat(PdfNamedAction.b("#51v", 16), css.Length == 0 ? "" : PdfNamedAction.b("", 16));
            }

            // Top-left and top-right are always written, because the constructor guarantees both
            // are set.
            css.AppendFormat(PdfNamedAction.b("#50v", 16), p.GetTopLeft(), p.GetTopRight(), css.Length == 0 ? "" : PdfNamedAction.b("", 16));

            // Bottom corners and color are appended only when set, each checking whether the
            // builder is still empty.
            if (p.GetBottomRight() != null)
            {
                css.AppendFormat(PdfNamedAction.b("", 16), p.GetBottomRight(), css.Length == 0 ? "" : PdfNamedAction.b("", 16));
            }

            if (p.GetBottomLeft() != null)
            {
                css.AppendFormat(PdfNamedAction.b("", 16), p.GetBottomLeft(), css.Length == 0 ? "" : PdfNamedAction.b("", 16));
            }

            if (p.GetMeasure() != null)
            {
                css.AppendFormat(PdfNamedAction.b("", 16), p.GetMeasure(), css.Length == 0 ? "" : PdfNamedAction.b("", 16));
            }

            // The separator goes between sets only, never after the last one.
            if (index != this.GetRadiusSets().Count - 1)
            {
                css.Append(PdfNamedAction.b("#52v", 16));
            }
        }

        return css.ToString();
    }

    /// <summary>
    /// Create an instance with the value "none"
    /// 
    /// 创建一个值为 none 的实例
    /// </summary>
    /// <returns>CompositePriority;复合值</returns>
    public static CompositePriority CreateNone()
    {
        return new CompositePriority();
    }

    /// <summary>
    /// Get whether the value is "none"
    /// 
    /// 取得是否为 none
    /// </summary>
    public bool IsNone()
    {
        return this.none;
    }

    /// <summary>
    /// Get the corner radius sets
    /// 
    /// 取得圆角集合
    /// </summary>
    public IList<CornerRadiusSet> GetRadiusSets()
    {
        // The live list is returned, so a caller that adds or removes sets changes what
        // BuildCssString writes.
        return this.detailed;
    }

    /// <summary>
    /// Judge if is the color
    /// 
    /// 判断是否是颜色
    /// </summary>
    /// <param name="token">Token;标记</param>
    /// <returns>Boolean;逻辑值</returns>
    private static bool IsColor(TokenReader token)
    {
        if (token.TokenType == TokenType.Hexcolor)
        {
            return true;
        }

        if (token.TokenType == TokenType.Color)
        {
            return true;
        }

        // Any identifier counts as a color, so an unknown keyword is handed to StyleValueReader
        // rather than rejected here.
        return token.TokenType == TokenType.Ident;
    }

    /// <summary>
    /// Judge if is the unit of length
    /// 
    /// 判断是否是长度单位
    /// </summary>
    /// <param name="token">Token;标记</param>
    /// <returns>Boolean;逻辑值</returns>
    private static bool IsPixel(TokenReader token)
    {
        // Eight length unit types are accepted; a percentage or a plain number is not among them
        // and so falls through to the other checks.
        if (token.TokenType == TokenType.ValueEms
            || token.TokenType == TokenType.ValueExs
            || token.TokenType == TokenType.ValuePx
            || token.TokenType == TokenType.ValueCm
            || token.TokenType == TokenType.ValueMm
            || token.TokenType == TokenType.ValueIn
            || token.TokenType == TokenType.ValuePt)
        {
            return true;
        }

        return token.TokenType == TokenType.ValuePc;
    }

    /// <summary>
    /// Corner radius set
    /// 
    /// 圆角集合
    /// </summary>
    internal class CornerRadiusSet
    {
        private CssLength topLeft;

        private CssLength topRight;

        private CssLength bottomRight;

        private CssLength bottomLeft;

        /// <summary>
        /// Holds the optional color of the set; it stays null when no color token appears.
        /// </summary>
        private ColorPropertyValue measure;

        /// <summary>
        /// Defaults to false and is set only by an inset token in this set.
        /// </summary>
        private bool inset;

        public CssLength GetTopLeft()
        {
            return this.topLeft;
        }

        internal void SetTopLeft(CssLength value)
        {
            this.topLeft = value;
        }

        public CssLength GetTopRight()
        {
            return this.topRight;
        }

        internal void SetTopRight(CssLength value)
        {
            this.topRight = value;
        }

        public CssLength GetBottomRight()
        {
            return this.bottomRight;
        }

        internal void SetBottomRight(CssLength value)
        {
            this.bottomRight = value;
        }

        public CssLength GetBottomLeft()
        {
            return this.bottomLeft;
        }

        internal void SetBottomLeft(CssLength value)
        {
            this.bottomLeft = value;
        }

        public ColorPropertyValue GetMeasure()
        {
            return this.measure;
        }

        internal void SetMeasure(ColorPropertyValue value)
        {
            this.measure = value;
        }

        public bool GetInset()
        {
            return this.inset;
        }

        internal void SetInset(bool value)
        {
            this.inset = value;
        }

        /// <summary>
        /// All corners and the color start as null, which is what the constructor's two-corner
        /// checks test for.
        /// </summary>
        public CornerRadiusSet()
        {
        }
    }
}
