/// <summary>
/// Calls ExecutionTrace.Step once per iteration. It reads ExecutionLimits.GetIterationCount() again
/// at every loop check.
/// </summary>
internal class CounterLoopInstruction : ElementBase {
    public CounterLoopInstruction(ExecutionContext context) : base(context) { }

    public override void Execute() {
        for (int i = 0; i < ExecutionLimits.GetIterationCount(); i++) {
            ExecutionTrace.Step();
        }
    }
}
