/// <summary>
/// Resolve and Evaluate forward to the expression returned by A_0.ᜃ().ᜀ(). When that is null,
/// Resolve returns EvaluationResult.ᜀ() and Evaluate returns Color.ទ. Apply does nothing, and
/// Create returns a fresh instance.
/// </summary>
internal class EmptyExpression : sprΩ, INode
{
    #region 方法

    public override EvaluationResult Resolve(EvaluationContext A_0)
    {
        sprΩ inner = A_0.ᜃ().ᜀ();
        if (inner == null)
        {
            return EvaluationResult.ᜀ();
        }
        return inner.Resolve(A_0);
    }

    public override void Apply(IContentNode A_0)
    {
    }

    public override sprΩ Create()
    {
        return new EmptyExpression();
    }

    public override Color Evaluate(EvaluationContext A_0)
    {
        sprΩ inner = A_0.ᜃ().ᜀ();
        if (inner == null)
        {
            return Color.ទ;
        }
        return inner.Evaluate(A_0);
    }

    #endregion
}
