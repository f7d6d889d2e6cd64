/*
 * Reassembles EMF+ object records that may be split across several records, then decodes them into
 * the render context's object table. ReadRecords reads a continuation flag, an object type and an
 * object id from the current record's flags. It buffers the payload in a memory stream until the
 * object is complete, then FinishObject decodes the buffer and resets the state. Since this state
 * persists between calls, fragments must arrive consecutively. NodeStack separately discards
 * stacked nodes until one at a requested level is found.
 */
using System.Collections;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordDecoder
{
    private readonly RenderContext context;
    /// <summary>
    /// This is the whole object's byte count: the leading Int32 of a continued first record, or
    /// else the single record's payload size.
    /// </summary>
    private int totalSize;
    private MemoryStream stream;
    private int objectId;
    private EmfPlusObjectType objectType;
    /// <summary>
    /// This stays true from a continued first record until FinishObject runs, so each later call
    /// appends instead of starting a new object.
    /// </summary>
    private bool isContinuing;
    public MetafileRecordDecoder(RenderContext context)
    {
        this.context = context;
    }

    private RecordHeaderInfo Header()
    {
        return this.context.RecordHeader();
    }

    private BinaryReader2 Reader()
    {
        return this.context.Reader();
    }

    public void ReadRecords()
    {
        bool flag = this.Header().Flags().GetBit(0);
        EmfPlusObjectType type = (EmfPlusObjectType) this.Header().Flags().GetBits(1, 7);
        int id = this.Header().Flags().GetBits(8, 15);
        if (!this.isContinuing)
        {
            this.stream = new MemoryStream();
            this.objectId = id;
            this.objectType = type;
            if (flag)
            {
                this.isContinuing = true;
                this.totalSize = this.Reader().ReadInt32();
                // A continued first record begins with the 4-byte total, so with a DataSize of
                // 1004 the code reads the total and then 1000 payload bytes.
                byte[] buffer = this.Reader().ReadBytes(this.PayloadSize(4));
                this.stream.Write(buffer, 0, buffer.Length);
            }
            else
            {
                this.totalSize = this.PayloadSize(0);
                byte[] buffer3 = this.Reader().ReadBytes(this.totalSize);
                this.stream.Write(buffer3, 0, buffer3.Length);
                this.FinishObject();
            }
        }
        else
        {
            // Each later fragment repeats the size field, which is read only to move the reader
            // past it.
            this.Reader().ReadInt32();
            byte[] buffer2 = this.Reader().ReadBytes(this.PayloadSize(4));
            this.stream.Write(buffer2, 0, buffer2.Length);
            // The object ends when a fragment lacks the continuation flag or the buffered bytes
            // reach the announced total.
            if (!flag || this.stream.Length >= this.totalSize)
            {
                this.FinishObject();
            }
        }
    }

    private int PayloadSize(int headerBytes)
    {
        // For example, a DataSize of 2 with headerBytes 4 gives -2, which becomes 0; sizes above
        // int.MaxValue are capped.
        long size = (long) this.Header().DataSize() - headerBytes;
        if (size < 0L)
        {
            return 0;
        }
        return size > int.MaxValue ? int.MaxValue : (int) size;
    }

    private void FinishObject()
    {
        this.stream.Position = 0L;
        // The rewind is needed because writing left the position at the end; only a non-null
        // result is stored under the object id.
        object objectData = new ObjectDecoder(this.stream, this.context).Decode(this.objectType, (int) this.stream.Length);
        if (objectData != null)
        {
            this.context.ObjectTable().SetObject(this.objectId, objectData);
        }
        Guard.DisposeSafely(this.stream);
        this.stream = null;
        // Clearing the flag makes the next record begin a new object.
        this.isContinuing = false;
    }
}

internal class NodeStack
{
    private readonly Stack nodes = new Stack();

    public void Push(StackNode node)
    {
        this.nodes.Push(node);
    }

    /// <summary>
    /// The matching node is popped too, and any nodes above it are discarded. For a stack holding
    /// levels 3, 2, 1 from the top, PopUntil(1) returns the level-1 node and leaves the stack
    /// empty; with no match it returns null.
    /// </summary>
    public StackNode PopUntil(int level)
    {
        while (true)
        {
            if (this.nodes.Count <= 0)
            {
                return null;
            }
            StackNode stateRepository = (StackNode) this.nodes.Pop();
            if (stateRepository.Level() == level)
            {
                return stateRepository;
            }
        }
    }
}
