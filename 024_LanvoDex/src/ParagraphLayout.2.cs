/*
 * Lays out one line of spans. The constructor copies the spans, drops leading spans up to the
 * first word, and totals word and space widths. JustifyText then positions each span horizontally,
 * and BuildLayout turns the spans into a translated LayoutNode. Split must run before Measure, and
 * JustifyText before BuildLayout, since each reads what the earlier step sets.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

/// <summary>
/// Returns result of text justification.
/// </summary>
internal class ParagraphLayout : LayoutBase2
{
    #region fields

    readonly double _boxWidth;
    readonly SpanCollection _text;
    /// <summary>
    /// Refilled by Measure with the measure of every original span, leading ones included.
    /// </summary>
    readonly MutableTransform2D _spanWidths = new MutableTransform2D();
    readonly IBoundsProvider _layoutState;
    readonly IListFilter _enumeratorAdapter;

    /// <summary>
    /// Measure puts the space-span total here and the word-span total in _width; break-line spans
    /// count toward neither.
    /// </summary>
    double _whiteSpaceWidth;
    SpanCollection _splitText;
    double _width;

    bool _isWrapped;
    bool _hasContent;

    double _renderingWhiteSpaceOffset;
    double _renderingXOffset;
    #endregion

    #region consruction

    /// <summary>
    /// Initializes a new instance of the <see cref="ParagraphLayout"/> class.
    /// </summary>
    /// <param name="boxWidth">Width of the box.</param>
    /// <param name="text">The markup text.</param>
    public ParagraphLayout(double boxWidth
        , SpanCollection text)
        : this(boxWidth, text, null, null)
    {
    }

    /// <summary>
    /// Split runs before Measure because Measure totals the trimmed copy; the shorter overload
    /// passes null for both extra arguments, so BuildLayout then always translates by Offset.
    /// </summary>
    public ParagraphLayout(double boxWidth
        , SpanCollection text
        , IBoundsProvider layoutState
        , IListFilter enumerator)
    {
        _layoutState = layoutState;
        _enumeratorAdapter = enumerator;
        _text = text;
        _boxWidth = boxWidth;
        Split();
        Measure();
    }
    #endregion 

    #region properties
    public SpanCollection Lines
    {
        get { return _splitText; }
    }

    internal SpanCollection Spans
    {
        get { return _text; }
    }

    public bool IsWrapped
    {
        get { return _isWrapped; }
        set { _isWrapped = value; }
    }

    public LayoutMeasure SpanWidths
    {
        get { return _spanWidths; }
    }

    public bool HasContent
    {
        get { return _hasContent; }
        set { _hasContent = value; }
    }

    /// <summary>
    /// BuildLayout translates vertically by this; a value within 0.005 of zero lets a wrapped
    /// layout take its top from the host.
    /// </summary>
    public double Offset
    {
        get { return _renderingWhiteSpaceOffset; }
        set { _renderingWhiteSpaceOffset = value; } 
    }

    /// <summary>
    /// Horizontal start of the line, overwritten by JustifyText and read by BuildLayout.
    /// </summary>
    public double Width
    {
        get { return _renderingXOffset; }
        set { _renderingXOffset = value; }
    }
    #endregion

    #region methods

    /// <summary>
    /// Spans are placed from 0, relative to Width. With maxPosition 200, position 20, words 100 and
    /// spaces 20, the 60 left over gives a Center start of 30 and a Right start of 60.
    /// </summary>
    public void JustifyText(TextAlignment verticalAlignment, double position, double maxPosition)
    {
        Width = position;
        switch (verticalAlignment)
        {
            case TextAlignment.Left:
                Rearrange(0);
                break;
            case TextAlignment.Center:
                Rearrange((maxPosition - position - _width - _whiteSpaceWidth) / 2);
                break;
            case TextAlignment.Right:
                Rearrange(maxPosition - position - _width - _whiteSpaceWidth);
                break;
            case TextAlignment.Justified:
                JustifyText(maxPosition - position);
                break;
            default:
                throw new ArgumentOutOfRangeException("verticalAlignment");
        }
    }

    /// <summary>
    /// Scales space spans so the line fills maxPosition and keeps word widths: with 180 available,
    /// words 100 and spaces 20, ratio is 4, so spaces grow to 80.
    /// </summary>
    private void JustifyText(double maxPosition)
    {
        double ratio = (maxPosition - _width) / _whiteSpaceWidth;
        double offset = 0d;
        for (int i = 0; i < _splitText.WordCount; i++)
        {
            LayoutSpan term = (LayoutSpan) _splitText.GetWord(i);
            term.Width = term.SpanType == BasicLayoutSpanType.Space ? term.Width * ratio : term.Width;
            term.Position = offset;
            offset += term.AdvanceWidth;
        }
    }

    public ChartElement BuildLayout()
    {
        LayoutNode node = new LayoutNode();
        for (int i = 0; i < _splitText.WordCount; i++)
        {
            LayoutSpan span = (LayoutSpan)_splitText.GetWord(i);
            node.AddChild((ChartElement)span.BuildLayout());
        }
        node.Marker(new TransformMatrix());

        TextFrameLayoutHost host = _layoutState as TextFrameLayoutHost;
        // Only with a LineWrapper filter, a TextFrameLayoutHost state and a near-zero Offset is
        // the host's first item checked; if its offset exceeds 0.005 the node moves down to that
        // top plus SpanWidths.Total.
        if (_enumeratorAdapter is LineWrapper && host != null && CompareDoubles(Offset, 0d, 0.005) == 0)
        {
            float top = (float)host.GetLayoutBox().Items[0].Offset;
            if (CompareDoubles(top, 0d, 0.005) > 0)
            {
                node.Primary().Translate((float)Width, top + (float)SpanWidths.Total);
                return node;
            }
        }
        node.Primary().Translate((float)Width, (float)Offset);
        return node;
    }
    #endregion

    /// <summary>
    /// For each term of _splitText, calculates the Position (relative to the interior of the Box) and width.
    /// </summary>
    /// <param name="offset"></param>
    void Rearrange(double offset)
    {
        // Lays spans end to end from offset, each start advancing by the previous span's
        // AdvanceWidth.
        for (int index = 0; index < _splitText.WordCount; index++)
        {
            LayoutSpan term = (LayoutSpan)_splitText.GetWord(index);
            term.Position = offset;
            term.Width = term.Width;
            offset += term.AdvanceWidth;
        }
    }

    void Split()
    {
        _splitText = _text.SequenceCopy();
        // With no word in the input, this empties Lines.
        while (Lines.HasWords)
        {
            LayoutSpan word = (LayoutSpan)_splitText.GetFirstWord();
            if (word.SpanType == BasicLayoutSpanType.Word)
            {
                return;
            }
            _splitText.RemoveWordHead(1);
        }
    }

    void Measure()
    {
        _whiteSpaceWidth = 0d;
        _width = 0d;
        _spanWidths.Clear();
        // Any span type other than Word, Space or BreakLine throws.
        for (int i = 0; i < _splitText.WordCount; i++)
        {
            LayoutSpan word = (LayoutSpan)_splitText.GetWord(i);
            switch (word.SpanType)
            {
                case BasicLayoutSpanType.Word:
                    _width += word.Width;
                    break;
                case BasicLayoutSpanType.Space:
                    _whiteSpaceWidth += word.Width;
                    break;
                case BasicLayoutSpanType.BreakLine:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        // Walks _text rather than _splitText, so spans dropped by Split still add their measure.
        for (int i = 0; i < _text.WordCount; i++)
        {
            LayoutSpan span = (LayoutSpan)_text.GetWord(i);
            _spanWidths.Add(span.Measure);
        }
    }

    public static sbyte CompareFloats(float value1, float value2, float tolerance)
    {
        if (Math.Abs(value1 - value2) < tolerance)
        {
            return 0;
        }
        if (value1 > value2)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// Returns 0 when the difference is strictly below tolerance, else the sign of value1 minus
    /// value2: CompareDoubles(0.004, 0, 0.005) gives 0, and 0.006 gives 1.
    /// </summary>
    public static sbyte CompareDoubles(double value1, double value2, double tolerance)
    {
        if (Math.Abs(value1 - value2) < tolerance)
        {
            return 0;
        }
        if (value1 > value2)
        {
            return 1;
        }
        return -1;
    }
}
