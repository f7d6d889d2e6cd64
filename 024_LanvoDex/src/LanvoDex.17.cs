/// <summary>
/// Two stack operators either discard the top value or replace it with its natural log, and a
/// runner calls a buffer routine repeatedly.
/// </summary>
internal class PopOperation : OperatorBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        stack.Pop();
    }
    public PopOperation() {
    }
}
internal class LnOperation : OperatorBase, IStackOperation {
    public override void Execute(System.Collections.Generic.Stack<object> stack) {
        // Math.Log with base E gives the natural log, so a converted value of zero yields negative
        // infinity and a negative value yields NaN.
        stack.Push((object)System.Math.Log(esg(stack.Pop()), System.Math.E));
    }
    public LnOperation() {
    }
}
internal class BatchRunner : DecoderBase {
    public BatchRunner(EncoderSource source) : base(source) {
    }
    public override void Execute() {
        // The loop re-reads the bound from jhg() on every pass.
        for (int i = 0; i < ItemSource.jhg(); i++) {
            BufferUtil.adnj();
        }
    }
}
