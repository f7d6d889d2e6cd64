/// <summary>
/// Hands out line widths: the first NextWidth call returns startOffset and every later call returns
/// baseOffset. With width 500, left indent 20, right indent 30 and first-line indent 10, the calls
/// give 440, then 450. A negative first-line indent instead adds the left indent back, giving 470
/// first.
/// </summary>
internal class PositionCalculator : IMeasurement
{
    private readonly double startOffset;

    private readonly double baseOffset;

    private bool isFirst = true;

    public PositionCalculator(ParagraphIndents indents, double width)
    {
        baseOffset = width - indents.LeftIndent() - indents.RightIndent();
        if (indents.FirstLineIndent() >= 0.0)
        {
            startOffset = baseOffset - indents.FirstLineIndent();
        }
        else
        {
            startOffset = baseOffset + indents.LeftIndent();
        }
    }

    public double StartOffset()
    {
        return startOffset;
    }

    public double BaseOffset()
    {
        return baseOffset;
    }

    public double NextWidth()
    {
        if (isFirst)
        {
            isFirst = false;
            return StartOffset();
        }
        return BaseOffset();
    }
}
