/// <summary>
/// Calls RasterIO.ReadNext while the index stays below ByteSource.ReadCount(), which is called
/// again on each pass.
/// </summary>
internal class LoopOperation : DecoderBase {
    public LoopOperation(DecoderContext context) : base(context) {
    }
    public override void Execute() {
        for (int x = 0; x < ByteSource.ReadCount(); x++) {
            RasterIO.ReadNext();
        }
    }
}
