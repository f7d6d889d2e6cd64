/// <summary>
/// Measures text elements with the owning run's font metrics, scaling widths by a fixed horizontal
/// factor.
/// </summary>
internal class TextWidthScaler : FontCache
{
  private readonly double scale;

  public TextWidthScaler(double scale)
  {
    this.scale = scale;
  }

  public double GetWidth(TextElement element)
  {
    string text = element.ToString();
    FontMetrics metrics = element.GetOwner().Provider().Brush();
    double width = metrics.MeasureWidth(text);
    width *= scale;
    return width;
  }

  public double GetExtraSpacing(TextElement element)
  {
    string text = element.ToString();
    if (!DataUtils.IsNonEmpty(text))
    {
      return 0.0;
    }
    FontMetrics metrics = element.GetOwner().Provider().Brush();
    double width = metrics.MeasureWidth(text);
    int count = CharEnumerable.GetLength(text);
    // Spreads the width change across characters: width 100, scale 1.2 and 5 characters give 4;
    // empty text returns 0 first, avoiding division by zero.
    return (width * (scale - 1.0)) / count;
  }
}
