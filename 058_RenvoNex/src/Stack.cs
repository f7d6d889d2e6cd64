// The tag-entry enumerator of the HtmlDocumentReader rendering's node (MimeNode, left out by RenvoNex.Outlook.props with that rendering):
// made only from MimeNode, named by nothing compiled.
#if RENVONEX_HTMLDOM
internal struct TagEntryEnumerator : System.Collections.Generic.IEnumerable<TagEntry>, System.Collections.Generic.IEnumerator<TagEntry>
{
    internal NameTable table;
    internal TagEntry[] entries;
    internal int index;
    internal TagEntry current;
    internal  TagEntryEnumerator(Book book, NameTable names, TagEntry[] tagEntries)
    {
        this.table = names;
        this.entries = tagEntries;
        // index counts down from 17 plus the entry count: values above 17 address the explicit
        // entries (index - 17), and 16 down to 2 are probed in the name table afterwards.
        this.index = 17 + ((this.entries == null) ? 0 : this.entries.Length);
        this.current = TagEntry.Empty;
    }

    internal  TagEntryEnumerator(MimeNode node)
    {
        this.table = node.Names();
        this.entries = node.Tree.hvt[node.Index()].hxf;
        this.index = 17 + ((this.entries == null) ? 0 : this.entries.Length);
        this.current = TagEntry.Empty;
    }

    /// <summary>
    /// The struct is its own enumerator and returns a boxed copy of itself, so enumerating the same
    /// value twice starts from the same saved index, not from where an earlier copy stopped.
    /// </summary>
    public System.Collections.Generic.IEnumerator<TagEntry> GetEnumerator()
    {
        return this;
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this;
    }
    TagEntry System.Collections.Generic.IEnumerator<TagEntry>.Current
    {
        get
        {
            return this.current;
        }
    }
    object System.Collections.IEnumerator.Current
    {
        get
        {
            return this.current;
        }
    }

    /// <summary>
    /// Explicit entries come first, from the last array element back to the first; then table ids
    /// 16 down to 2 are checked. Id 1 and id 0 are never visited, so an id of 0 still means an
    /// empty entry.
    /// </summary>
    public bool MoveNext() {
        if (this.index > 17) {
            this.index--;
            // With 3 entries, index starts at 20 and yields entries[2], entries[1], entries[0]
            // before falling through to the table loop.
            this.current = this.entries[this.index - 17];
            return true;
        }
        while (this.index > 1) {
            this.index--;
            // Only ids the table reports through qkj produce an entry; the others are passed over
            // without stopping.
            if (this.table.qkj((ushort)this.index)) {
                this.current.Assign((ushort)this.index, new PropertyValue(this.table.qkk((ushort)this.index)));
                return true;
            }
        }
        // On exhaustion current goes back to Empty, so reading Current after a false MoveNext
        // gives an id of 0.
        this.current = TagEntry.Empty;
        return false;
    }

    public void Reset() {
        this.index = 17 + ((this.entries == null) ? 0 : this.entries.Length);
        this.current = TagEntry.Empty;
    }

    /// <summary>
    /// Dispose drops the array only; a later MoveNext would fail while index is still above 17.
    /// </summary>
    public void Dispose() {
        this.entries = null;
    }

}
#endif
/// <summary>
/// Pairs a tag id with its value; id 0 marks the empty entry, which is also the default value of
/// the struct.
/// </summary>
internal struct TagEntry
{
    private ushort tagId;
    private PropertyValue tagValue;
    internal static readonly TagEntry Empty;
    internal  TagEntry(ushort id, PropertyValue value)
    {
        this.tagId = id;
        this.tagValue = value;
    }

    internal bool IsEmpty {
        get {
            return this.tagId == 0;
        }
    }

    internal ushort Id {
        get {
            return this.tagId;
        }
        set {
            this.tagId = value;
        }
    }

    internal PropertyValue Value {
        get {
            return this.tagValue;
        }
        set {
            this.tagValue = value;
        }
    }

    internal void Assign(ushort id, PropertyValue value) {
        this.tagId = id;
        this.tagValue = value;
    }

    public override string ToString() {
        return this.tagId.ToString() + " = " + this.tagValue.ToString();
    }

    static  TagEntry()
    {
        Empty = default(TagEntry);
    }

}
internal class TopByteCodes
{
    internal const uint Code0F = 251658240u;
    internal const uint Code00A = 0u;
    internal const uint Code0E = 234881024u;
    internal const uint Code2E = 771751936u;
    internal const uint Code34 = 872415232u;
    internal const uint Code33 = 855638016u;
    internal const uint Code36 = 905969664u;
    internal const uint Code35 = 889192448u;
    internal const uint Code0D = 218103808u;
    internal const uint Code2B = 721420288u;
    internal const uint Code2A = 704643072u;
    internal const uint Code00B = 0u;
    internal const uint Code30 = 805306368u;
    internal const uint Code38 = 939524096u;
    internal const uint Code2C = 738197504u;
    internal const uint Code46 = 1174405120u;
    internal const uint Code48 = 1207959552u;
    internal const uint Code47 = 1191182336u;
    internal const uint Code2F = 788529152u;
    internal const uint Code29 = 687865856u;
    internal const uint Code28 = 671088640u;
    internal const uint Code39 = 956301312u;
    internal const uint Code1D = 486539264u;
    internal const uint Code20 = 536870912u;
    internal const uint Code1B = 452984832u;
    internal const uint Code1E = 503316480u;
    internal const uint Code1C = 469762048u;
    internal const uint Code1A = 436207616u;
    internal const uint Code19 = 419430400u;
    internal const uint Code1F = 520093696u;
    internal const uint Code16 = 369098752u;
    internal const uint Code15 = 352321536u;
    internal const uint Code11 = 285212672u;
    internal const uint Code18 = 402653184u;
    internal const uint Code17 = 385875968u;
    internal const uint Code10 = 268435456u;
    internal const uint Code13 = 318767104u;
    internal const uint Code14 = 335544320u;
    internal const uint Code12 = 301989888u;
    internal const uint Code0C = 201326592u;
    internal const uint Code08 = 134217728u;
    internal const uint Code37 = 922746880u;
    internal const uint Code31 = 822083584u;
    internal const uint Code01 = 16777216u;
    internal const uint Code2D = 754974720u;
    internal const uint Code32 = 838860800u;
    internal const uint Code3A = 973078528u;
}
/// <summary>
/// A FIFO byte queue built from a chain of segments. Writers append at the tail, readers take from
/// the head, and emptied segments go to a free list for reuse rather than being dropped.
/// </summary>
internal class SegmentedBuffer2
{
    private int length;
    private SegmentedBuffer2.Segment freeList, head, tail;

    /// <summary>
    /// A reused segment keeps its old array; TryGetBuffer grows it when it is empty and too small.
    /// </summary>
    private void AddSegment(int size) {
        SegmentedBuffer2.Segment segment = this.freeList;
        if (segment == null) {
            segment = new SegmentedBuffer2.Segment(size);
        } else {
            this.freeList = segment.Next;
            segment.Next = null;
        }
        if (this.tail == null) {
            this.head = segment;
        } else {
            this.tail.Next = segment;
        }
        this.tail = segment;
    }

    /// <summary>
    /// Must follow GetWriteBuffer with count no larger than the size asked for, since it extends
    /// the tail segment without a bounds check.
    /// </summary>
    public void CommitWrite(int count) {
        this.tail.Extend(count);
        this.length += count;
    }

    /// <summary>
    /// Tries the current tail first; a new or recycled segment is added only when the tail can't
    /// provide size free bytes.
    /// </summary>
    public void GetWriteBuffer(int size, out byte[] buffer, out int offset) {
        if (this.tail == null || !this.tail.TryGetBuffer(size, out buffer, out offset)) {
            this.AddSegment(size);
            this.tail.TryGetBuffer(size, out buffer, out offset);
        }
    }

    public void GetReadBuffer(out byte[] buffer, out int offset, out int count) {
        this.head.GetBuffer(out buffer, out offset, out count);
    }

    /// <summary>
    /// Stops when count is satisfied or the queue runs dry, so the result can be less than count;
    /// it is 0 when the buffer is already empty. Each drained segment goes to the free list as soon
    /// as it is emptied.
    /// </summary>
    public int Read(byte[] buffer, int offset, int count) {
        int total = 0;
        while (count != 0 && this.head != null) {
            int read = this.head.Read(buffer, offset, count);
            offset += read;
            count -= read;
            total += read;
            this.length -= read;
            if (this.head.Count == 0) {
                SegmentedBuffer2.Segment used = this.head;
                this.head = this.head.Next;
                if (this.head == null) {
                    this.tail = null;
                }
                used.Next = this.freeList;
                this.freeList = used;
            }
            if (this.head == null) {
                break;
            }
        }
        return total;
    }

    /// <summary>
    /// Skips bytes in the head segment only; count must not exceed head.Count or the segment
    /// counters go negative.
    /// </summary>
    public void Skip(int count) {
        this.head.Consume(count);
        this.length -= count;
        if (this.head.Count == 0) {
            SegmentedBuffer2.Segment used = this.head;
            this.head = this.head.Next;
            if (this.head == null) {
                this.tail = null;
            }
            used.Next = this.freeList;
            this.freeList = used;
        }
    }

    public void Clear() {
        while (this.head != null) {
            this.head.Reset();
            SegmentedBuffer2.Segment used = this.head;
            this.head = this.head.Next;
            if (this.head == null) {
                this.tail = null;
            }
            used.Next = this.freeList;
            this.freeList = used;
        }
        this.length = 0;
    }

    public int Length {
        get {
            return this.length;
        }
    }

    internal class Segment
    {
        private const int DefaultSize = 4096;
        private byte[] data;
        private int count, start;
        private SegmentedBuffer2.Segment next;

        public Segment(int size)
        {
            this.Allocate(size);
        }
        private void Allocate(int size) {
            // Segments hold at least 2048 bytes before doubling.
            if (size < 2048) {
                size = 2048;
            }

            // Doubles the request and rounds up to a whole KiB: 2048 becomes 4096, and 3000
            // becomes 6144.
            size = (size * 2 + 1023) / 1024 * 1024;
            this.data = new byte[size];
        }

        public void Extend(int added) {
            this.count += added;
        }

        public bool TryGetBuffer(int size, out byte[] buffer, out int offset) {
            // An empty segment rewinds to offset 0 so the whole array is free again.
            if (this.count == 0) {
                this.start = 0;
                if (this.data.Length < size) {
                    this.Allocate(size);
                }
            }
            if (this.data.Length - (this.start + this.count) >= size) {
                buffer = this.data;
                offset = this.start + this.count;
                return true;
            }
            // When too little room is left at the end, up to 63 live bytes are moved to the front
            // to free the space. Larger amounts are not moved, and the caller then adds a new
            // segment.
            if (this.count < 64 && this.data.Length - this.count >= size) {
                System.Buffer.BlockCopy(this.data, this.start, this.data, 0, this.count);
                this.start = 0;
                buffer = this.data;
                offset = this.start + this.count;
                return true;
            }
            buffer = null;
            offset = 0;
            return false;
        }

        public void GetBuffer(out byte[] buffer, out int offset, out int count) {
            buffer = this.data;
            offset = this.start;
            count = this.count;
        }

        public int Read(byte[] buffer, int offset, int count) {
            int read = System.Math.Min(count, this.count);
            System.Buffer.BlockCopy(this.data, this.start, buffer, offset, read);
            this.count -= read;
            this.start += read;
            return read;
        }

        public void Consume(int consumed) {
            this.start += consumed;
            this.count -= consumed;
        }

        public void Reset() {
            this.count = 0;
        }

        public int Count {
            get {
                return this.count;
            }
        }

        public SegmentedBuffer2.Segment Next {
            get {
                return this.next;
            }
            set {
                this.next = value;
            }
        }
    }
}
#if RENVONEX_CLIENT_COPIES // CAPA command of the internal Pop3Client copy, left out with it (see RenvoNex.Mime.props)
internal class CapaCommand
{
    internal CapaCommand()
    {
    }
    /// <summary>
    /// A multi-line reply is read as the status line, then the capability lines, then the closing
    /// line. Only the lines in between are returned. A failed status, or a reply with only the
    /// status and closing lines, gives null.
    /// </summary>
    private static string[] ParseResponse(Pop3Response[] responses) {
        if (responses != null && responses.Length >= 2) {
            if (responses[0].rny() != RenvoNex.Implementation.Pop3.Pop3StatusCode.Ok || responses.Length <= 2) {
                return null;
            }
            string[] capabilities = new string[responses.Length - 2];
            for (int i = 1; i < responses.Length - 1; i++) {
                capabilities[i - 1] = responses[i].rnw();
            }
            return capabilities;
        }
        // A single-line reply is accepted only when its status is Ok, and then gives null; any
        // other shape throws.
        if (responses == null || responses.Length != 1 || responses[0].rny() != RenvoNex.Implementation.Pop3.Pop3StatusCode.Ok) {
            throw new Pop3Exception("The server returned an invalid response for the CAPA command.");
        }
        return null;
    }
    /// <summary>
    /// Fills the client's send buffer with two protocol parts and returns the command name that is
    /// passed on with it.
    /// </summary>
    private static string BuildCommand(Pop3Client client) {
        string command = "CAPA";
        client.get_SendBuffer().sag(Pop3Protocol.gvh);
        client.get_SendBuffer().sag(Pop3Protocol.gvi);
        return command;
    }

    internal string[] GetCapabilities(Pop3Client client) {
        string command = CapaCommand.BuildCommand(client);
        return CapaCommand.ParseResponse(Pop3Protocol.gut.oiy(client, command));
    }
}
#endif
