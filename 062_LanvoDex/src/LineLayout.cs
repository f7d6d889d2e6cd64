/*
 * Lays out one line of text spans within a maximum width. The constructor clones the line, strips
 * trailing non-word spans from the clone, and sums the word and space widths of what remains. It
 * also folds the Size of every original span into a dimensions object. Alignment then assigns each
 * remaining span a position, either shifted by an offset or with spaces stretched to fill the
 * width. Wrapped gathers the span contents into one node, translated by the stored offsets.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System;

/// <summary>
/// 普通文本的行布局。
/// </summary>
internal class LineLayout : ITextLayout
{
  #region 字段...
  /// <summary>
  /// The width the line is aligned within; the centre and right offsets and the justify factor are
  /// all computed against it.
  /// </summary>
  private readonly double _maxWidth;
  private readonly BasicLayoutLine _line;
  /// <summary>
  /// The sum of Space span widths in the trimmed clone, while _left holds the sum of Word span
  /// widths.
  /// </summary>
  private double _layoutWidth;
  private BasicLayoutLine _line1;
  private double _left;
  private bool _flag;
  private double _x;
  private double _y;
  /// <summary>
  /// Holds the combined Size of every span in the untrimmed line, so trailing spaces and breaks
  /// still count.
  /// </summary>
  private readonly Dimensions3D _basicLayoutLines = new Dimensions3D();
  #endregion

  /// <summary>
  /// InitializeLine must run first, because InitializeLineList sums over the trimmed clone it
  /// produces.
  /// </summary>
  public LineLayout(double maxWidth, BasicLayoutLine line)
  {
    _line = line;
    _maxWidth = maxWidth;
    InitializeLine();
    InitializeLineList();
  }

  #region 属性...
  /// <summary>
  /// 布局后的片段。
  /// </summary>
  public BasicLayoutLine Spans
  {
    get { return _line1; }
  }

  /// <summary>
  /// 原始行的全部片段。
  /// </summary>
  internal BasicLayoutLine AllSpans
  {
    get { return _line; }
  }

  /// <summary>
  /// 尺寸。
  /// </summary>
  public Dimensions Widths
  {
    get { return _basicLayoutLines; }
  }

  /// <summary>
  /// 是否两端对齐。
  /// </summary>
  public bool IsJustified
  {
    get { return _flag; }
    set { _flag = value; }
  }

  /// <summary>
  /// 左侧位置。
  /// </summary>
  public double Metrics
  {
    get { return _x; }
  }

  /// <summary>
  /// 设置左侧位置。
  /// </summary>
  public double Indent
  {
    set { _x = value; }
  }

  /// <summary>
  /// 上方位置。
  /// </summary>
  public double Leading
  {
    get { return _y; }
    set { _y = value; }
  }
  #endregion

  #region ITextLayout 成员...
  Dimensions ITextLayout.Size
  {
    get { return Widths; }
  }

  bool ITextLayout.Wrapped
  {
    get { return IsJustified; }
  }

  double ITextLayout.Left
  {
    get { return Metrics; }
    set { Indent = value; }
  }

  double ITextLayout.Top
  {
    get { return Leading; }
  }

  double ITextLayout.Indent
  {
    set { Leading = value; }
  }

  PsGraphicsPath ITextLayout.Metrics()
  {
    return Wrapped();
  }

  /// <summary>
  /// 对齐方式。
  /// </summary>
  /// <param name="alignment">对齐方式。</param>
  public void Alignment(TextAlignment alignment)
  {
    // The trimmed line's total width, words plus spaces. Example: with a max of 100, words of 60
    // and spaces of 20, the width is 80, so Center starts at 10 and Right at 20. A line wider than
    // the max gets a negative offset.
    double width = _layoutWidth + _left;
    switch (alignment)
    {
      case TextAlignment.Left:
        Move(0);
        break;
      case TextAlignment.Center:
        Move((_maxWidth - width) / 2);
        break;
      case TextAlignment.Right:
        Move(_maxWidth - width);
        break;
      case TextAlignment.Justified:
        Justify();
        break;
      default:
        throw new ArgumentOutOfRangeException("alignment");
    }
  }

  /// <summary>
  /// 生成整行的图形对象。
  /// </summary>
  /// <returns>放置到行位置的图形对象。</returns>
  public PsGraphicsPath Wrapped()
  {
    DocumentNode gp = new DocumentNode();
    for (int i = 0; i < _line1.Length; i++)
    {
      BasicLayoutSpan span = (BasicLayoutSpan)_line1.GetItem(i);
      gp.Add3((PsGraphicsPath)span.Content);
    }
    // Translates the node by Leading first and Metrics second, the values set through the Leading
    // and Indent setters.
    gp.SetParent(new TransformMatrix());
    gp.GetParent().Translate((float)Leading, (float)Metrics);

    return gp;
  }
  #endregion

  #region 方法...
  #region 对齐方式
  /// <summary>
  /// 两端对齐。
  /// </summary>
  private void Justify()
  {
    BasicLayoutSpan layoutSpan;
    // Scales only the spaces, so that words plus stretched spaces equal the max width. With a max
    // of 100, words of 60 and spaces of 20, the factor is 2 and the line ends at 100. With no
    // spaces the divisor is 0, so the double result is infinity or NaN instead of an exception.
    double factor = (_maxWidth - _left) / _layoutWidth;
    double right = 0;
    for (int i = 0; i < _line1.Length; i++)
    {
      layoutSpan = (BasicLayoutSpan)_line1.GetItem(i);
      // SpanHeight receives the span's advance and SpanWidth its start position; the running
      // position then moves on by that advance.
      layoutSpan.SetSpanHeight(layoutSpan.SpanType == BasicLayoutSpanType.Space ? layoutSpan.SpanWidth * factor : layoutSpan.SpanWidth);
      layoutSpan.SetSpanWidth(right);
      right += layoutSpan.SpanHeight;
    }
  }

  /// <summary>
  /// 移动。
  /// </summary>
  /// <param name="x">起始位置。</param>
  private void Move(double x)
  {
    for (int i = 0; i < _line1.Length; i++)
    {
      BasicLayoutSpan basicLayoutSpan = (BasicLayoutSpan)_line1.GetItem(i);
      basicLayoutSpan.SetSpanWidth(x);
      basicLayoutSpan.SetSpanHeight(basicLayoutSpan.SpanWidth);
      x += basicLayoutSpan.SpanHeight;
    }
  }
  #endregion
  #region 初始化
  /// <summary>
  /// 初始化行，去掉行尾的非单词片段。
  /// </summary>
  private void InitializeLine()
  {
    _line1 = _line.Clone();
    // Drops the last span until a Word ends the clone, so a line with no words ends up empty. The
    // original _line stays untouched for AllSpans and Widths.
    while (Spans.HasItems)
    {
      BasicLayoutSpan span = (BasicLayoutSpan)_line1.Last;
      if (span.SpanType == BasicLayoutSpanType.Word)
      {
        return;
      }

      _line1.Truncate(1);
    }
  }
  /// <summary>
  /// 计算单词与空格的宽度以及尺寸。
  /// </summary>
  private void InitializeLineList()
  {
    BasicLayoutSpan span;
    BasicLayoutSpanType basicLayoutSpanType;
    _layoutWidth = 0;
    _left = 0;
    _basicLayoutLines.Reset();
    int index = 0;
    while (index < _line1.Length)
    {
      span = (BasicLayoutSpan)_line1.GetItem(index);
      basicLayoutSpanType = span.SpanType;
      switch (basicLayoutSpanType)
      {
        case BasicLayoutSpanType.Word:
          _left += span.SpanWidth;
          break;
        case BasicLayoutSpanType.Space:
          _layoutWidth += span.SpanWidth;
          break;
        // Line breaks add no width, and any span type other than Word, Space or BreakLine throws.
        case BasicLayoutSpanType.BreakLine:
          break;
        default:
          throw new ArgumentOutOfRangeException();
      }
      index++;
    }
    index = 0;
    while (index < _line.Length)
    {
      span = (BasicLayoutSpan)_line.GetItem(index);
      _basicLayoutLines.MaxWith(span.Size);
      index++;
    }
  }
  #endregion
  #endregion
}
