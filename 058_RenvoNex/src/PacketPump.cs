/// <summary>
/// Turns results read from a BufferState session into written output. Each Process call does one of
/// two things. It reads one PrintMode and acts on it, or, once Dirty is set, it retries finishing
/// the TreeWalker's run. IsComplete calls Process and then reports whether state 1 has finished the
/// output and a walker run has cleared Dirty. Restart resets the session and counters so another
/// run can begin.
/// </summary>
internal class PacketPump : BaseCodec, System.IDisposable {
    #region Fields
    protected bool Finished;
    protected ResourceBase Source;
    protected int Marker;
    protected int Stage;
    protected int Retries;
    private TreeWalker walker;
    protected bool Paused;
    protected BufferState Session;
    protected int Pending;
    #endregion
    #region Constructor
    /// <summary>
    /// The walker is initialized and the opening instruction and stream data are written before any
    /// session state is read.
    /// </summary>
    public PacketPump(BufferState session, TreeWalker treeWalker, ResourceBase source, System.IO.Stream stream, bool option, int limit) {
        Session = session;
        walker = treeWalker;
        walker.Initialize(Engine, (SearchScope3)0, (string)null);
        Source = source;
        EndBuild();
        if (Source != null) {
            Source.HasHost();
        }
        EmitInstruction((CalendarType)6, false);
        Top.WriteStream((ScanMode)9, 21, new Operand((ImportanceScore)2, 10));
    }
    #endregion
    #region Methods and constructors
    /// <summary>
    /// Each call advances the pump by one step, so callers poll this. It returns true only after
    /// state 1 sets Finished and a later Process clears Dirty through a successful walker run.
    /// </summary>
    public override bool IsComplete() {
        Process();
        if (Finished) {
            return !Dirty;
        }
        return false;
    }
    private bool TryFinishWalk() {
        if (!walker.TryRun()) {
            return false;
        }
        // Clearing Dirty lets IsComplete return true and stops Process from retrying.
        Dirty = false;
        return true;
    }
    /// <summary>
    /// Dirty is not reset here, so after a restart while Dirty is set, Process keeps retrying the
    /// walk before it reads new states.
    /// </summary>
    public void Restart(string text) {
        Session.Reset(text);
        Finished = false;
        Marker = 0;
        Retries = 0;
        Pending = 0;
        Stage = 0;
        Paused = false;
    }
    private void ProcessBody(MethodBody body) {
        TextNodeReader.CharEnumerator characters = body.Characters;
        TextNodeReader.CharEnumerator enumerator = characters.GetEnumerator();
        while (enumerator.MoveNext()) {
            TextCursor cursor = enumerator.View;
            // Only cursors with code 16777216 are written, and all others are skipped.
            if (cursor.Code() != 16777216u) {
                cursor.Code();
                continue;
            }
            FlagMask payload = cursor.Payload();
            // Unlisted payloads are ignored. 0 and 805306368 copy the cursor's raw bytes. The
            // others write ComputeLength as a word, byte or int, except 268435456, which calls
            // Finish(1) instead.
            switch (payload) {
                case 0u:
                case (FlagMask)805306368u:
                    WriteSpan(cursor.Buffer(), cursor.Offset(), cursor.Length());
                    break;
                case (FlagMask)134217728u:
                case (FlagMask)536870912u:
                    WriteWord(cursor.ComputeLength());
                    break;
                case (FlagMask)268435456u:
                    Finish(1);
                    break;
                case (FlagMask)402653184u:
                    WriteByte(cursor.ComputeLength());
                    break;
                case (FlagMask)671088640u:
                    WriteInt(cursor.ComputeLength());
                    break;
            }
        }
    }
    protected void HandleState(PrintMode state) {
        switch (state) {
            case (PrintMode)1:
                // Finish(1) runs only when a Source exists and reports a user name, but the trim
                // and dirty mark happen either way.
                if (Source != null && Source.HasUserName()) {
                    Finish(1);
                }
                TrimStack();
                MarkDirty();
                // Set only after the closing calls above, so IsComplete reports completion only once
                // output has been finalized.
                Finished = true;
                break;
            case (PrintMode)2:
                ProcessBody(Session.Output);
                break;
            case (PrintMode)3:
                if (walker.CanAdvance()) {
                    int depth = Session.Output.Depth;
                    // The encoding is chosen from the output's Depth and is applied only while the
                    // walker can advance.
                    walker.SetEncoding(CharsetResolver.GetEncoding(depth));
                }
                break;
        }
    }
    public override void Process() {
        // Once Dirty is set, no further states are read; each call only retries finishing the
        // walk.
        if (Dirty) {
            if (WalkerReady()) {
                TryFinishWalk();
            }
            return;
        }
        if (Finished) {
            return;
        }
        PrintMode state = Session.ReadResult();
        // A zero result is ignored, leaving every field unchanged until a later call.
        if (state != 0) {
            HandleState(state);
        }
    }
    void System.IDisposable.Dispose() {
        if (Session != null) {
            ((System.IDisposable)Session).Dispose();
        }
        Session = null;
        System.GC.SuppressFinalize(this);
    }
    #endregion
    #region Operators
    private bool WalkerReady() {
        return walker.IsActive();
    }
    #endregion
}
