/// <summary>
/// Holds an expression as text: a number is formatted by InvariantConvert, a non-empty string is
/// kept, an empty one is replaced by a helper's result, and ToNumber evaluates the text against the
/// given context.
/// </summary>
internal class NamedValue {
    private readonly string text;

    internal NamedValue(double value)
    {
        text = InvariantConvert.FormatDoublePatternC((value));
    }
    internal NamedValue(string value)
    {
        if (!DataUtilities.IsNonEmpty(value))
        {
            text = LanvoDex.Actions.PdfNamedAction.b("", 8);
        }
        else
        {
            text = value;
        }
    }

    internal string Text {
        get { return text; }
    }

    internal double ToNumber(EvaluationContext context) {
        return Evaluator.Resolve(text, context);
    }
}
