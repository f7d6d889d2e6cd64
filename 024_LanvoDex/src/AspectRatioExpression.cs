internal partial class AspectRatioExpression : ExpressionBase, IAspectRatio {
    public AspectRatioExpression(ValueSource feature, ValueSource value) : base(feature, value) {
        if (value.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.AspectRatio) {
            // The ratio text is read as a stream of numeric tokens. The first number read becomes
            // ratioWidth and the second becomes ratioHeight.
            TokenEnumerator enumerator = NumberReader.Read(value.Text(), NumberReader.NumberType.Number);
            try {
                enumerator.MoveNext();
                ratioWidth = new NumberParser(true).Parse(enumerator.CurrentToken()).Value();
                enumerator.MoveNext();
                ratioHeight = new NumberParser(true).Parse(enumerator.CurrentToken()).Value();
            } finally {
                if (enumerator != null) {
                    ((System.IDisposable)enumerator).Dispose();
                }
            }
            return;
        }
        // Any value whose token kind is not an aspect ratio is rejected with a ParseException.
        throw new ParseException(value);
    }

    /// <summary>
    /// The two ratios are compared with exact float equality. Ratios that differ only by rounding
    /// therefore do not match.
    /// </summary>
    public override bool MatchesRatio(RenderBox box) { return ratioWidth / ratioHeight == (float)box.ViewportSize().Width / (float)box.ViewportSize().Height; }
}
