/*
 * Parses the clip property into a ClipValue that keeps one token per side and, for sides that are
 * not auto, a parsed length. ParseValue accepts either auto, which marks all four sides auto, or a
 * shape token whose text is enumerated into values read as top, right, bottom and left. ClipValue
 * records each side through one of two setters. One sets the side's auto flag; the other stores a
 * length and clears the flag. BuildText reads those flags to choose what to print. CreateDefault
 * on each class yields a value with every side auto.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Handle css property "clip"
/// </summary>
internal class ClipProperty : CssPropertyValue<ClipValue>
{
    internal ClipProperty(Token errorTerm, IList<Token> terms)
        : base(PropertyType.Clip, errorTerm, terms)
    {

    }

    internal ClipProperty(ClipValue val)
        : base(PropertyType.Clip, val)
    {

    }

    private ClipProperty()
    {

    }
    #region override
    internal override ClipValue ParseValue(IList<Token> terms)
    {
        // With no terms there is no token to blame, so the error is raised through Reader().
        if (terms.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }

        var first = terms[0];
        // A single auto keyword stands for all four sides; the same token is stored on each, and
        // any further terms are not examined.
        if (first.Kind == TokenType.KeywordAuto)
        {
            var auto = new ClipValue();
            auto.SetTop(first);
            auto.SetRight(first);
            auto.SetBottom(first);
            auto.SetLeft(first);
            return auto;
        }

        // Any first token other than auto or a shape is rejected.
        if (first.Kind != TokenType.KeywordShape)
        {
            throw new UnexpectedTokenException(Reader());
        }

        var res = new ClipValue();
        // The shape's text is enumerated as dimension values; each MoveNext below advances to the
        // next side, in top, right, bottom, left order.
        var css = CssValues.CreateNumber(first.Value, CssValues.NumberType.Dimension);
        CssLength l;
        css.MoveNext();
        // Each side is auto, a length, or an error; auto is tested before the length parser, so
        // the keyword is never parsed as a length.
        if (css.Current.Kind == TokenType.KeywordAuto)
        {
            res.SetTop(css.Current);
        }
        else if (new CssValueParser().TryParse(css.Current, out l))
        {
            res.SetTopWithSpec(css.Current, l);
        }
        else
        {
            throw new UnexpectedTokenException(css.Current);
        }
        // Same three-way test as the top side, now for the right side.
        css.MoveNext();
        if (css.Current.Kind == TokenType.KeywordAuto)
        {
            res.SetRight(css.Current);
        }
        else if (new CssValueParser().TryParse(css.Current, out l))
        {
            res.SetRightWithSpec(css.Current, l);
        }
        else
        {
            throw new UnexpectedTokenException(css.Current);
        }
        // Same three-way test, now for the bottom side.
        css.MoveNext();
        if (css.Current.Kind == TokenType.KeywordAuto)
        {
            res.SetBottom(css.Current);
        }
        else if (new CssValueParser().TryParse(css.Current, out l))
        {
            res.SetBottomWithSpec(css.Current, l);
        }
        else
        {
            throw new UnexpectedTokenException(css.Current);
        }
        // Same three-way test, now for the left side.
        css.MoveNext();
        if (css.Current.Kind == TokenType.KeywordAuto)
        {
            res.SetLeft(css.Current);
        }
        else if (new CssValueParser().TryParse(css.Current, out l))
        {
            res.SetLeftWithSpec(css.Current, l);
        }
        else
        {
            throw new UnexpectedTokenException(css.Current);
        }
        // Only four values are consumed, and the sides are independent: for auto on the right and
        // lengths elsewhere, only IsRightSet returns true.
        return res;
    }

    protected override CssPropertyValue<ClipValue> CreateInstance()
    {
        return new ClipProperty();
    }
    #endregion

    public static ClipProperty CreateDefault()
    {
        return new ClipProperty(ClipValue.CreateDefault());
    }
}

/// <summary>
/// Hold the computed css clip value
/// </summary>
internal class ClipValue : CssExpression
{
    //clip: auto | <shape>
    //<shape>: rect(<top> <right> <bottom> <left>)

    private Token _top;
    private Token _right;
    private Token _bottom;
    private Token _left;
    /// <summary>
    /// A length counts only while its side's auto flag is false; the auto setters leave a stored
    /// length in place.
    /// </summary>
    private CssLength _topSpec;
    private CssLength _rightSpec;
    private CssLength _bottomSpec;
    private CssLength _leftSpec;
    /// <summary>
    /// True after the plain setter ran, meaning the side is auto; the IsXSet methods return these
    /// flags.
    /// </summary>
    private bool _topAuto;
    private bool _rightAuto;
    private bool _bottomAuto;
    private bool _leftAuto;

    /// <summary>
    /// Initializes a new instance of the ClipValue class.
    /// </summary>
    internal ClipValue()
        : base(Token.CreateEmpty())
    {

    }

    /// <summary>
    /// Stores a length for top and clears its auto flag, so BuildText prints the length.
    /// </summary>
    internal void SetTopWithSpec(Token top, CssLength spec)
    {
        _top = top;
        _topSpec = spec;
        _topAuto = false;
    }

    internal void SetRightWithSpec(Token right, CssLength spec)
    {
        _right = right;
        _rightSpec = spec;
        _rightAuto = false;
    }

    internal void SetBottomWithSpec(Token bottom, CssLength spec)
    {
        _bottom = bottom;
        _bottomSpec = spec;
        _bottomAuto = false;
    }

    internal void SetLeftWithSpec(Token left, CssLength spec)
    {
        _left = left;
        _leftSpec = spec;
        _leftAuto = false;
    }

    /// <summary>
    /// Marks top as auto without clearing _topSpec; any earlier length stays but BuildText ignores
    /// it.
    /// </summary>
    internal void SetTop(Token top)
    {
        _top = top;
        _topAuto = true;
    }

    internal void SetRight(Token right)
    {
        _right = right;
        _rightAuto = true;
    }

    internal void SetBottom(Token bottom)
    {
        _bottom = bottom;
        _bottomAuto = true;
    }

    internal void SetLeft(Token left)
    {
        _left = left;
        _leftAuto = true;
    }

    #region public property

    /// <summary>
    /// gets the value about the top is auto or not.
    /// </summary>
    public bool IsTopSet()
    {
        // Returns true when top is auto, not when a length was given.
        return _topAuto;
    }

    /// <summary>
    /// gets the value about the right is auto or not.
    /// </summary>
    public bool IsRightSet()
    {
        return _rightAuto;
    }

    /// <summary>
    /// gets the value about the bottom is auto or not.
    /// </summary>
    public bool IsBottomSet()
    {
        return _bottomAuto;
    }

    /// <summary>
    /// gets the value about the left is auto or not.
    /// </summary>
    public bool IsLeftSet()
    {
        return _leftAuto;
    }

    /// <summary>
    /// Returns the length last stored for top; BuildText uses it only while top is not auto.
    /// </summary>
    public CssLength TopSpec()
    {
        return _topSpec;
    }

    public CssLength RightSpec()
    {
        return _rightSpec;
    }

    public CssLength BottomSpec()
    {
        return _bottomSpec;
    }

    public CssLength LeftSpec()
    {
        return _leftSpec;
    }

    #endregion

    #region string
    /// <summary>
    /// Appends the sides in top, right, bottom, left order, each through its own format resource,
    /// using the auto text or the length's string.
    /// </summary>
    protected override string BuildText()
    {
        var res = new System.Text.StringBuilder();
        res.AppendFormat(SR.DependencyObject_ClipTop, IsTopSet() ? SR.DependencyObject_Auto : TopSpec().ToString());
        res.AppendFormat(SR.DependencyObject_ClipRight, IsRightSet() ? SR.DependencyObject_Auto : RightSpec().ToString());
        res.AppendFormat(SR.DependencyObject_ClipBottom, IsBottomSet() ? SR.DependencyObject_Auto : BottomSpec().ToString());
        res.AppendFormat(SR.DependencyObject_ClipLeft, IsLeftSet() ? SR.DependencyObject_Auto : LeftSpec().ToString());
        return res.ToString();
    }
    #endregion

    #region statics
    /// <summary>
    /// Every side is auto with an empty token; this differs from the auto path in ParseValue only
    /// in the stored tokens.
    /// </summary>
    public static ClipValue CreateDefault()
    {
        var res = new ClipValue();
        res.SetTop(Token.CreateEmpty());
        res.SetRight(Token.CreateEmpty());
        res.SetBottom(Token.CreateEmpty());
        res.SetLeft(Token.CreateEmpty());
        return res;
    }
    #endregion

}
