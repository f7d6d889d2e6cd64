/// <summary>
/// Holds one child node: evaluating delegates to that child, or yields EvaluationResult.Empty when
/// none is set, and copying clones the child.
/// </summary>
internal class ValueWrapperNode : NodeBase, IValueContainer
{
    public Node Value
    {
        get { return this.content; }
        set { this.content = value; }
    }

    protected override EvaluationResult Evaluate(EvaluationContext context)
    {
        if (this.Value != null)
            return this.Value.Evaluate(context, null);
        return EvaluationResult.Empty;
    }

    public override Node Copy()
    {
        ValueWrapperNode copy = new ValueWrapperNode();
        if (this.Value != null)
            copy.Value = this.Value.Clone();
        base.CopyTo(copy);
        return copy;
    }

    public override void SetValue(Node value)
    {
        this.Value = value;
    }

    public ValueWrapperNode()
    {
    }
}
