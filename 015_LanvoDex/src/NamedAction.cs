/*
 * Measures a value by resolving a name against an evaluation context and passing the result
 * through a scale converter.
 */
using System;
using LanvoDex.Actions;

/// <summary>
///     A measure taken from a named variable and converted by a scale converter.
/// </summary>
internal class UnaryFormula : IMeasureProvider
{
    #region Fields

    private readonly IScaleConverter _converter;

    private readonly string _actionName;

    #endregion

    #region Constructors and Destructors

    public UnaryFormula(string[] parts, IScaleConverter converter)
    {
        // Only the second element of parts is kept; fewer than two elements throws, and any
        // elements after the second are ignored.
        if (parts.Length < 2)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 9), PdfNamedAction.b("", 9));
        }
        this._actionName = parts[1];
        this._converter = converter;
    }

    #endregion

    #region Properties

    public string ActionName
    {
        get { return this._actionName; }
    }

    #endregion

    #region Methods

    public double Measure(EvaluationContext context)
    {
        // The name is resolved on every call, so the result follows the context's current values.
        double value = Evaluator.Resolve(this.ActionName, context);
        return this._converter.Convert(value);
    }

    #endregion
}
