/*
 * Gathers the results of its child handlers into a StreamWriter while the node walks its data. The
 * constructor sets three ASCII delimiter sequences, no terminators, and three children: a
 * StreamHandler over the buffer's data, then two CollectionHandlers. ProcessChild writes to the
 * writer, so Reset, or the Writer setter, has to supply one before any child result arrives.
 */
using System.Text;
using System.Collections;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class ObjectSerializer : DocumentNode, IStackHolder, IOwner {
    private StreamWriter writer;
    private Stack stack;

    public ObjectSerializer(DataBuffer disposition, DocumentNode pdfFilters)
            : base(disposition, pdfFilters) {
        base.Delimiters = new byte[3][];
        base.Delimiters[0] = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 5));
        base.Delimiters[1] = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 5));
        base.Delimiters[2] = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 5));
        // Empty rather than null, so this node has zero terminators.
        base.Terminators = new byte[0][];

        ArrayList children = new ArrayList();
        children.Add(new StreamHandler(this, disposition.Data));
        children.Add(new CollectionHandler(disposition, this));
        children.Add(new CollectionHandler(disposition, this));
        // Reset casts Children[0] to StreamHandler, so the StreamHandler must stay first in this
        // list.
        base.Children = (ContentNode[])children.ToArray(typeof(ContentNode));
    }

    public StreamWriter Writer {
        get { return writer; }
        set { writer = value; }
    }

    public Stack ObjectStack {
        get { return stack; }
        set { stack = value; }
    }

    public override void Reset() {
        // A new writer and stack on each reset, so nothing from an earlier pass carries over; the
        // StreamHandler is then marked active before the base reset runs.
        writer = new StreamWriter();
        stack = new Stack();

        ((StreamHandler)Children[0]).IsActive = true;
        base.Reset();
    }

    /// <summary>
    /// Succeeds at every position: it reports a match starting at i with an empty byte sequence, so
    /// this node never rejects input itself.
    /// </summary>
    protected override bool TryMatch(int i, out byte[] outDictParm, out int outDictParmi) {
        outDictParmi = i;
        outDictParm = new byte[0];
        return true;
    }

    protected override void Advance(int encipherable) {
        base.Advance(encipherable);
    }

    public override void ProcessChild(object child) {
        StreamHandler streamHandler;
        CollectionHandler collectionHandler;
        if ((streamHandler = child as StreamHandler) != null)
        {
            writer.Write(streamHandler.Result);
        }
        else if ((collectionHandler = child as CollectionHandler) != null)
        {
            // The collection result goes through the object overload and is followed by a String
            // type marker.
            writer.Write((object)collectionHandler.Result);
            writer.Write(ObjectTypeEnum.String);
        }

        // Base processing runs after the write, for every child, including one that is neither
        // handler type.
        base.ProcessChild(child);
    }
}
