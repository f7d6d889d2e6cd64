internal struct Cursor {
    private BaseCodec owner;
    private int index;
    internal static readonly Cursor Empty;
    internal Cursor(BaseCodec owner, int index) : this() {
        this.owner = owner;
        this.index = index;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsNull() {
        return this.owner == null;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal CalendarType GetKey() {
        // An Empty cursor returns default values here, while the accessors below assume a non-null
        // owner.
        if (!this.IsNull()) {
            return this.owner.Slots[this.index].Op;
        }
        return default(CalendarType);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ContentType2 GetValue() {
        if (!this.IsNull()) {
            return this.owner.Slots[this.index].Handle;
        }
        return default(ContentType2);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Cursor Previous() {
        // Index 0 is never reached going backward: from index 1 this returns Empty, as from index
        // 0.
        if (this.index > 1) {
            return new Cursor(this.owner, this.index - 1);
        }
        return Cursor.Empty;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal Cursor Next() {
        // Next on Empty would dereference a null owner; callers check IsNull first.
        if (this.index == this.owner.Depth - 1) {
            return Cursor.Empty;
        }
        return new Cursor(this.owner, this.index + 1);
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SlotFlags GetAttributes() {
        return this.owner.Slots[this.index].ValueBuffer;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAttributes(SlotFlags value) {
        this.owner.Slots[this.index].ValueBuffer = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal FlagSet GetComment() {
        return this.owner.Slots[this.index].LabelSet;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetComment(FlagSet value) {
        this.owner.Slots[this.index].LabelSet = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ValueEntry[] GetChildren() {
        return this.owner.Slots[this.index].Items;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal TreeCursor GetSpan() {
        return new TreeCursor(this.owner.Backend, this.owner.Slots[this.index].StateId);
    }
    internal void WriteStream(ScanMode mode, ushort code, Operand operand) {
        // Before an operand is written, the packet or row it refers to gets a holder (Packet.gbh / TableRowRef.AddRef), so the
        // written reference counts as a holder.
        if (operand.ncr()) {
            Packet packet = this.owner.ReadSymbol(operand);
            packet.gbh();
        }
        else if (operand.nct()) {
            TableRowRef row = this.owner.FetchEntry(operand);
            row.AddRef();
        }
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, operand);
    }
    internal void WritePacket(ScanMode mode, ushort code, Packet packet) {
        packet.gbh();
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, packet.gbd());
    }
    internal void WriteText(ScanMode mode, ushort code, string text) {
        Packet packet = this.owner.GetSymbolByName(false, text);
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, packet.gbd());
    }
    internal void WriteSegment(ScanMode mode, ushort code, CharSegment segment) {
        Packet packet = this.owner.GetSymbol(false, segment);
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, packet.gbd());
    }
    internal void WriteChars(ScanMode mode, ushort code, char[] chars, int start, int length) {
        Packet packet = this.owner.GetSymbol(false, new CharSegment(chars, start, length));
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, packet.gbd());
    }
    internal void WriteBlock(ScanMode mode, ushort code, TableRowRef row) {
        // The row gets a reference for this write before its key goes into the output.
        row.AddRef();
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, row.ToKey);
    }
    internal void WriteToken(ScanMode mode, ushort code, out ColorSpace token) {
        TableRowRef row = this.owner.ResolveTarget(false, out token);
        this.owner.PrimaryBuffer.AddEntry(((byte)mode), code, row.ToKey);
    }
    internal void WriteCode(int kind, int value) {
        this.owner.PrimaryBuffer.ImportSegment(kind, value);
    }
    internal void WriteHeader(int kind, SlotRef slot) {
        this.owner.PrimaryBuffer.ImportSegment(kind, slot.Index2());
    }
    static Cursor() {
        // Empty uses a null owner and index -1; IsNull looks only at the owner.
        Cursor.Empty = new Cursor(null, -1);
    }
}
#if RENVONEX_CLIENT_COPIES // read result over the left-out ResponseReader2/Connection pool layer (see RenvoNex.Mime.props)
internal class AsyncReader : AsyncOperationResult {
    private const ConflictResolution FinishedState = (ConflictResolution)8;
    private System.Text.StringBuilder lineBuilder;
    private System.Collections.ArrayList responses;
    private ResponseReader2 reader;
    private static System.AsyncCallback readCallback;
    private int bytesRead;
    private int headerBytes;
    internal AsyncReader(ResponseReader2 reader, System.AsyncCallback callback, object state) : base(null, state, callback) {
        this.reader = reader;
    }
    internal void ProcessChunk(Connection connection) {
        // A reader now bound to another connection, or one already finished, completes at once
        // without reading.
        if (this.reader.Session != connection || this.reader.State == FinishedState) {
            this.responses = new System.Collections.ArrayList();
            this.CompleteWithoutResult();
            return;
        }
        if (this.reader.Buffer == null) {
            this.reader.Buffer = new byte[1024];
        }
        if (this.reader.Chars == null) {
            this.reader.Chars = new char[1024];
        }
        // A fresh builder and result list per call keep records from an earlier response out of
        // this one.
        this.lineBuilder = new System.Text.StringBuilder();
        this.responses = new System.Collections.ArrayList();
        this.ReadLoop();
    }
    internal static Record[] GetResults(System.IAsyncResult result) {
        AsyncReader asyncReader = (AsyncReader)result;
        // Blocks until the read finishes; responses holds only Record items, so the typed ToArray
        // cast holds.
        asyncReader.WaitForResult();
        return (Record[])asyncReader.responses.ToArray(typeof(Record));
    }
    private void ReadLoop() {
        while (true) {
            // A read that finishes at once is handled here in the loop rather than in the
            // callback; repeated synchronous reads then add no stack depth.
            System.IAsyncResult result = this.reader.Transport.BeginRead(this.reader.Buffer, 0, this.reader.Buffer.Length, readCallback, this);
            if (!result.CompletedSynchronously) {
                return;
            }
            this.bytesRead = this.reader.Transport.EndRead(result);
            if (!this.ProcessReceivedData()) {
                return;
            }
        }
    }
    private static void OnReadCompleted(System.IAsyncResult result) {
        // Synchronous completions return early, because ReadLoop already handles them after
        // BeginRead returns.
        if (result.CompletedSynchronously) {
            return;
        }
        System.Exception error = null;
        AsyncReader asyncReader = (AsyncReader)result.AsyncState;
        try {
            asyncReader.bytesRead = asyncReader.reader.Transport.EndRead(result);
            if (asyncReader.ProcessReceivedData()) {
                asyncReader.ReadLoop();
            }
        }
        catch (System.Exception ex) {
            error = ex;
        }
        // Errors from EndRead or parsing complete the operation with that exception, so a waiting
        // GetResults caller is released instead of blocking.
        if (error != null) {
            asyncReader.Complete(error);
        }
    }
    private bool ProcessReceivedData() {
        // Zero bytes means the peer closed the connection before the final line arrived, which is
        // reported as an IOException.
        if (this.bytesRead == 0) {
            throw new System.IO.IOException(string.Format("Unable to read data from the transport connection: {0}.", "The connection was closed."));
        }
        int offset = 0;
        while (offset != this.bytesRead) {
            int count = this.reader.ParseLine(this.reader.Buffer, offset, this.bytesRead - offset, true);
            // The first four bytes of each line are left out of the collected text; headerBytes
            // counts them across reads so a prefix split between chunks is still skipped exactly
            // once in total.
            if (this.headerBytes < 4) {
                int skipped = System.Math.Min(4 - this.headerBytes, count);
                this.headerBytes = this.headerBytes + skipped;
                offset = offset + skipped;
                count = count - skipped;
                if (count == 0) {
                    continue;
                }
            }
            // Bytes map one to one onto chars at the same index, so Chars must be at least as long
            // as Buffer; both are created at 1024.
            for (int i = offset; i < offset + count; i++) {
                this.reader.Chars[i] = ((char)this.reader.Buffer[i]);
            }
            this.lineBuilder.Append(this.reader.Chars, offset, count);
            offset = offset + count;
            if ((int)this.reader.State == 0) {
                // The stored text drops the last two characters, the line terminator. A completed
                // line is stored, the builder is replaced and headerBytes resets so the next
                // line's prefix is skipped again.
                this.responses.Add(new Record(this.reader.Status, this.lineBuilder.ToString(0, this.lineBuilder.Length - 2), this.reader.Marker));
                this.lineBuilder = new System.Text.StringBuilder();
                this.headerBytes = 0;
            }
            else if (this.reader.State == FinishedState) {
                this.responses.Add(new Record(this.reader.Status, this.lineBuilder.ToString(0, this.lineBuilder.Length - 2), this.reader.Marker));
                // Bytes after the final line were already read from the transport; they are handed
                // back through wkd so a later reader can still see them.
                this.reader.Transport.wkd(this.reader.Buffer, offset, this.bytesRead - offset);
                this.CompleteWithoutResult();
                return false;
            }
        }
        return true;
    }
    static AsyncReader() {
        AsyncReader.readCallback = new System.AsyncCallback(AsyncReader.OnReadCompleted);
    }
}
#endif
