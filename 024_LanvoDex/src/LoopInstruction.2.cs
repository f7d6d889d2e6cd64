/// <summary>
/// Calls Trace.aocu repeatedly, re-reading ExecutionLimits.mzh() as the loop bound before every
/// iteration.
/// </summary>
internal class LoopInstruction : DecoderBase {
    public LoopInstruction(BitmapContext context) : base(context) {
    }
    public override void __n5feceb66ffc86f38d952786c() {
        for (int i = 0; i < ExecutionLimits.mzh(); i++) {
            Trace.aocu();
        }
    }
}
