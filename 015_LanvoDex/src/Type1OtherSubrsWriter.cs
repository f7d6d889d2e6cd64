/*
 * Collects the elements of a bracketed block into a TypedItem tagged AutoFillInstruction. With no
 * start markers and "]" as the only end marker, a block runs until the base class meets a closing
 * bracket. TryWriteEntry accepts positions where a number is parsed, and WriteEntry stores the
 * element at the reported index. Finish converts the collection to a byte array, sets the item's
 * kind, disables this writer and notifies its owner. Initialize must run first to create both
 * collections.
 */
using System.Collections;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

internal class Type1OtherSubrsWriter : SourcedNode
{
    private TypedItem m_arrayAnalyzer;
    private ArrayList m_acCollection; //accumulates the array data

    public Type1OtherSubrsWriter(FontContext context, SourcedNode parent) : base(context, parent)
    {
        StartMarkers = new byte[0][]; //no starters
        byte[][] end = new byte[1][];
        end[0]= System.Text.Encoding.ASCII.GetBytes("]"); //block ends with "]"
        EndMarkers = end;
    }

    public TypedItem Output
    {
        get
        {
            return (m_arrayAnalyzer);
        }
        set
        {
            m_arrayAnalyzer = value;
        }
    }

    public override void Initialize()
    {
        m_arrayAnalyzer = new TypedItem();
        m_acCollection = new ArrayList();
        base.Reset();
    }

    protected override bool TryWriteEntry(int pos, out byte[] data, out int endIndex)
    {
        endIndex = -1;
        data = null;
        if (NumberParser.IsNumericAt(Data, pos))
        {
            // The entry ends where it starts, and no raw bytes are returned for it.
            endIndex = pos;
            data = new byte[0]; //this type of block returns no raw data
            return (true);
        }
        else
            return (false);
    }

    protected override void WriteEntry(int seqIndex)
    {
        // Elements are kept in arrival order; that order becomes the order of the final array.
        m_acCollection.Add(Data[seqIndex]);
        base.AdvancePosition(seqIndex);
    }

    protected override void Finish()
    {
        m_arrayAnalyzer.Value = (byte[]) m_acCollection.ToArray(typeof(byte));
        m_arrayAnalyzer.Kind = ArrayItemTypeEnum.AutoFillInstruction;
        // Disabling after finishing keeps this writer from collecting again.
        SetEnabled(false);
        base.NotifyOwner();
    }
} //class
