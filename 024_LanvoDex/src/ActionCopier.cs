/// <summary>
/// Clones by copying base state into a new instance, and writes its stored value through the
/// context's writer.
/// </summary>
internal class ActionCopier : ActionCopierBase {
    public override ActionCopierBase Clone() {
        ActionCopier copy = new ActionCopier();
        CopyTo(copy);
        return copy;
    }
    public override void Write(ActionWriterContext context) {
        context.GetWriter().WriteValue(GetValue());
    }
}
