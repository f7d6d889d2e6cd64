/// <summary>
/// Keeps a value as text, formatted from a double or taken from a string, and evaluates that text
/// against an EvaluationContext on demand.
/// </summary>
internal class TextValue2 {
    private readonly string text;
    internal TextValue2(double value) {
        text = InvariantConvert.FormatDoublePatternC(value);
    }

    internal TextValue2(string value) {
        // Rejected input gets a fixed fallback string, so text is always set.
        if (!DataUtilities.IsNonEmpty(value)) {
            text = LanvoDex.Actions.PdfNamedAction.b("", 11);
            return;
        }
        text = value;
    }

    internal string Text {
        get {
            return text;
        }
    }

    internal double Evaluate(EvaluationContext context) {
        return Evaluator.Resolve(text, context);
    }

    internal double EvaluateRounded(EvaluationContext context) {
        return UnitConverter.DegreesFromAngleUnits(Evaluate(context));
    }
}
