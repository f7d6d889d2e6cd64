/// <summary>
/// When visited, passes itself and then its stored action name to the visitor, then calls agqx with
/// no arguments.
/// </summary>
internal class NamedActionNode : ActionBase2 {
    private string actionName;
    internal NamedActionNode(DocumentContext context, string actionName) : base(context) {
        this.actionName = actionName;
    }
    public override void Accept(ActionVisitor visitor) {
        visitor.agqw((ActionBase2)this);
        visitor.aafr(actionName);
        visitor.agqx();
    }
}
