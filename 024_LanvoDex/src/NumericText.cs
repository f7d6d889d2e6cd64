using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Numeric value kept as text.
/// </summary>
class NumericText
{
    /// <summary>
    /// The numeric value as text.
    /// </summary>
    private readonly string ccz;

    /// <summary>
    /// Initializes a new instance of the <see cref="NumericText"/> class.
    /// </summary>
    /// <param name="val">Val.</param>
    internal NumericText(double val)
    {
        ccz = NumberFormatter.sad(val);
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericText"/> class.
	/// </summary>
	/// <param name="val">Val.</param>
    internal NumericText(string val)
    {
        if (StringValidator.adbj(val))
        {
            ccz = val;
        }
        else
        {
            ccz = LanvoDex.Annotations.Pdf3DActivation.b("", 12);
        }
    }

    /// <summary>
    /// Gets the value as text.
    /// </summary>
    internal string GetValue()
    {
        return ccz;
    }

    /// <summary>
    /// Evaluates the value in the given context.
    /// </summary>
    internal double Evaluate(EvaluationContext val)
    {
        return ExpressionEvaluator.zxd(ccz, val);
    }
}
