/*
 * Lays out one line of text spans within a maximum width. The constructor copies the source spans
 * and drops trailing non-word spans, then sums word and space widths over what is left. Alignment
 * then sets each span's position and width: left, centered or right by a start offset, or
 * justified by stretching spaces. Style turns the placed spans into one path element shifted by
 * the line's stored x and y.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class ParagraphLayout2 : ITextSpacing
{
    private readonly double _maxWidth;
    private readonly ArrayListWindow _sourceSpans;
    private readonly Extent3D _widthCache = new Extent3D();
    private double _spaceWidth;
    private ArrayListWindow _lineSpans;
    private double _wordWidth;
    private bool _isLayoutDone;
    private double _lineY;
    private double _lineX;

    public ParagraphLayout2(double maxWidth, ArrayListWindow sourceSpans)
    {
        _sourceSpans = sourceSpans;
        _maxWidth = maxWidth;
        // Trimming must come first, because Measure reads the trimmed span list and it is still
        // null before then.
        TrimTrailingSpans();
        Measure();
    }

    public ArrayListWindow LineSpans()
    {
        return _lineSpans;
    }

    internal ArrayListWindow SourceSpans()
    {
        return _sourceSpans;
    }

    // ITextSpacing (015 ParagraphLayout): the line's Top is its x (ParagraphLayout adds the left margin and the first-line indent to it;
    // 015 FlowBox sets y and x); a line is empty when no span is left after trimming.
    public double Top()
    {
        return LineX();
    }

    public void Top(double value)
    {
        LineX(value);
    }

    public bool IsEmpty()
    {
        return !LineSpans().HasItems;
    }

    public void Alignment(TextAlignment alignment)
    {
        // Natural line width: the sum of word and space widths of the trimmed spans.
        var num = _spaceWidth + _wordWidth;
        switch (alignment)
        {
            case TextAlignment.Left:
                PlaceSpans(0.0);
                return;
            case TextAlignment.Center:
                // Example: with a max width of 100, words of 60 and spaces of 10, the line is 70
                // wide and starts at 15.
                PlaceSpans((_maxWidth - num) / 2.0);
                return;
            case TextAlignment.Right:
                PlaceSpans(_maxWidth - num);
                return;
            case TextAlignment.Justified:
                Justify();
                return;
        }
        throw new ArgumentOutOfRangeException(nameof(alignment));
    }

    /// <summary>
    /// Collects each placed span's path into one element, which is then shifted by the line's x and
    /// y. Run Alignment first so the spans have positions.
    /// </summary>
    public PathElement2 Style()
    {
        var element = new ChartSeriesElement();
        for (var index = 0; index < _lineSpans.Count; index++)
        {
            var span = (ILayoutSpan)_lineSpans.ItemAt(index);
            element.Add(span.CreatePath());
        }

        element.Data = new TransformMatrix();
        element.Effect.Translate((float)LineX(), (float)Spacing());
        return element;
    }

    public Dimension2 WidthCache()
    {
        return _widthCache;
    }

    public bool IsLayoutDone()
    {
        return _isLayoutDone;
    }

    public void IsLayoutDone(bool value)
    {
        _isLayoutDone = value;
    }

    public double Spacing()
    {
        return _lineY;
    }

    public void LineY(double value)
    {
        _lineY = value;
    }

    public double LineX()
    {
        return _lineX;
    }

    public void LineX(double value)
    {
        _lineX = value;
    }

    /// <summary>
    /// Word and space widths come only from the trimmed spans. The width cache, however, grows over
    /// every source span's owner, trailing ones included.
    /// </summary>
    private void Measure()
    {
        _spaceWidth = 0.0;
        _wordWidth = 0.0;
        _widthCache.Reset();
        for (var index = 0; index < _lineSpans.Count; index++)
        {
            var span = (ILayoutSpan)_lineSpans.ItemAt(index);
            switch (span.SpanType)
            {
                case BasicLayoutSpanType.Word:
                    _wordWidth += span.Length();
                    continue;
                case BasicLayoutSpanType.Space:
                    _spaceWidth += span.Length();
                    continue;
                case BasicLayoutSpanType.BreakLine:
                    // Line breaks add no width but are accepted. Any other span type throws.
                    continue;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        for (var index = 0; index < _sourceSpans.Count; index++)
        {
            var sourceSpan = (ILayoutSpan)_sourceSpans.ItemAt(index);
            _widthCache.ExpandTo(sourceSpan.Owner());
        }
    }

    /// <summary>
    /// Scales every space so words plus spaces fill the max width. Example: a max width of 100,
    /// words of 60 and spaces of 10 give a factor of 4, so the spaces fill 40.
    /// </summary>
    private void Justify()
    {
        var num1 = (_maxWidth - _wordWidth) / _spaceWidth;
        var num2 = 0.0;
        for (var index = 0; index < _lineSpans.Count; index++)
        {
            var span = (ILayoutSpan)_lineSpans.ItemAt(index);
            span.Total(span.SpanType != BasicLayoutSpanType.Space
                ? span.Length()
                : span.Length() * num1);
            // Positions run from 0 and advance by each span's Offset after its width is set.
            span.Extent(num2);
            num2 += span.Offset();
        }
    }

    /// <summary>
    /// Places spans left to right from x at their natural lengths; x carries the running position.
    /// </summary>
    private void PlaceSpans(double x)
    {
        for (var index = 0; index < _lineSpans.Count; index++)
        {
            var span = (ILayoutSpan)_lineSpans.ItemAt(index);
            span.Extent(x);
            span.Total(span.Length());
            x = x + span.Offset();
        }
    }

    /// <summary>
    /// Removes spaces and line breaks from the end until a word is last or the list is empty. The
    /// source list itself is left intact.
    /// </summary>
    private void TrimTrailingSpans()
    {
        _lineSpans = _sourceSpans.Clone();
        while (LineSpans().HasItems)
        {
            var last = (ILayoutSpan)_lineSpans.Last;
            if (last.SpanType == BasicLayoutSpanType.Word)
            {
                return;
            }

            _lineSpans.TrimEnd(1);
        }
    }
}
