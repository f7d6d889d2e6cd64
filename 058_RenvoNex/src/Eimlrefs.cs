/// <summary>
/// Holds numeric status constants next to ReaderPipeline2, a conversion step that first inspects
/// decoded input to pick a LevelChoice, then passes all work to the reader that yih creates for
/// that level. Until that reader exists, each Process or IsComplete call runs another detection
/// pass.
/// </summary>
internal class StatusCodes2 {
    internal const ushort Pending = 2;
    internal const ushort Running = 4;
    internal const ushort Waiting = 3;
    internal const ushort Idle = 1;
    internal const ushort Failed = 5;
    internal const ushort None = 0;
    internal const ushort Paused = 4;
    internal const ushort Closed = 7;
    public StatusCodes2() { }
}
internal partial class ReaderPipeline2 : RtfConversionStep, System.IDisposable {
    private RtfConversionStep inner;
    private int counter;
    private HtmlEscapingWriter writer;
    private StreamDecoder decoder;
    internal ReaderPipeline2(
            StreamDecoder decoder,
            HtmlEscapingWriter writer,
            ReaderSettings settings) {
        this.decoder = decoder;
        this.writer = writer;
        yih = settings;
    }
    public override bool IsComplete() {
        if (inner != null) {
            return inner.IsComplete();
        }
        Process();
        return false;
    }
    private void DetectReader() {
        // Each pass either picks a level, returns to wait (token 0, a first 8192 token, an
        // unmatched 20480 token, or ReadInput returning false), or reads more input and loops.
        while (true) {
            if (decoder.afu()) {
                ushort token = decoder.agg();
                if (token == 0) {
                    return;
                }
                // The first such token only bumps counter; a second one, with counter already 1,
                // settles on level 0.
                if (token == 8192) {
                    int previous = counter++;
                    if (previous != 0) {
                        StartReader((LevelChoice)0);
                    }
                    return;
                }
                // After more than ten earlier counted tokens, level 0 is chosen; otherwise afy and
                // afz decide, e.g. afy 291 with afz 0 gives level 0, with afz 1 gives level 2.
                if (token == 20480) {
                    int previous = counter++;
                    if (previous > 10) {
                        StartReader((LevelChoice)0);
                        return;
                    }
                    if (decoder.afy() == 291) {
                        if (decoder.afz() < 1) {
                            StartReader((LevelChoice)0);
                        } else {
                            StartReader((LevelChoice)2);
                        }
                        return;
                    }
                    if (decoder.afy() == 328) {
                        StartReader((LevelChoice)1);
                    }
                    return;
                }
                StartReader((LevelChoice)0);
                return;
            }
            if (decoder.agb()) {
                StartReader((LevelChoice)0);
                return;
            }
            if (!decoder.ReadInput(false)) {
                return;
            }
        }
    }
    /// <summary>
    /// Restarting first means the created reader starts from the decoder's restarted state, not
    /// from where detection left it.
    /// </summary>
    private void StartReader(LevelChoice level) {
        decoder.Restart();
        inner = yih.CreateReader(level, decoder, writer);
    }
    public override void Process() {
        if (inner != null) {
            inner.Process();
            return;
        }
        DetectReader();
    }
    /// <summary>
    /// Disposes decoder and writer but not inner, then drops both references.
    /// </summary>
    void System.IDisposable.Dispose() {
        System.IDisposable disposableDecoder = (object)decoder as System.IDisposable;
        if (disposableDecoder != null) {
            disposableDecoder.Dispose();
        }
        if (writer != null) {
            ((System.IDisposable)writer).Dispose();
        }
        decoder = null;
        writer = null;
        System.GC.SuppressFinalize(this);
    }
}
