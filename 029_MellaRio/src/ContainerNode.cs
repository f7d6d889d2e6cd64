using System.Collections;

internal class ContainerNode : CellStyle9
{
    #region Constructors

    internal ContainerNode(SheetContext2 immutableContainer)
        : base(immutableContainer, (RecordKind)0, immutableContainer)
    {
        m_records = new ArrayList();
        GetView().atzd().alqw(0x201);
        
        _sequentialRecords = new RectangleBounds();
    }
    #endregion
    #region  Properties

    /// <summary>
    /// Gets the extra data.
    /// </summary>
    internal RectangleBounds ExtraData
    {
        get { return _sequentialRecords; }
    }

    /// <summary>
    /// Gets or sets the depth.
    /// </summary>
    internal int Depth
    {
        get { return depth; }
        set { depth = value; }
    }

    /// <summary>
    /// Gets the total height of this node and its children.
    /// </summary>
    internal int TotalHeight
    {
        get
        {
            int size = GetHeight() - 8;

            if (!IsEmpty())
                return size;

            if (m_records == null)
                return size;

            foreach (CellStyle9 record in m_records)
            {
                if(record.IsEmpty())
                {
                    size += ((ContainerNode)record).TotalHeight + 8;
                }
                else
                {
                    size += record.GetHeight();
                }
            }

            return size;
        }
    }

    #endregion
    #region  Methods

    /// <summary>
    /// Gets the child at the specified index.
    /// </summary>
    internal CellStyle9 this[int index]
    {
        get { return (CellStyle9)m_records[index]; }
    }

    /// <summary>
    /// Returns the internal ArrayList instance.
    /// </summary>
    internal ArrayList Children
    {
        get { return m_records; }
    }

    /// <summary>
    /// Gets all children as an array.
    /// </summary>
    internal CellStyle9[] ToArray()
    {
        CellStyle9[] records;

        if (m_records == null)
            return null;

        records= new CellStyle9[m_records.Count];

        for(int i = 0; i < m_records.Count; i++)
        {
            records[i] = (CellStyle9)m_records[i];
        }

        return records;
    }

    /// <summary>
    /// Drops the internal list.
    /// </summary>
    internal void DetachChildren()
    {
        m_records = null;
    }

    /// <summary>
    /// Creates new list of children.
    /// </summary>
    internal void ClearChildren()
    {
        m_records = new ArrayList();
    }

    internal void AddChild(CellStyle9 record)
    {
        record.SetContext(this);
        m_records.Add(record);
        
    }

    /// <summary>
    /// Copies data from another node.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="context"></param>
    internal void CopyFrom(ContainerNode stream, CopyOptions context)
    {
        base.CopyFrom(stream, context);

        if (stream._sequentialRecords != null)
        {
            _sequentialRecords = new RectangleBounds();
            _sequentialRecords.CopyFrom(stream._sequentialRecords);
        }
    }


    #endregion 
    #region Fields

    private ArrayList m_records;
    private RectangleBounds _sequentialRecords;
    private int depth;

    #endregion
}
    
internal class ContentNode : CellStyle9
{
    #region Constructors
    
    internal ContentNode(SheetContext2 immutableContainer, CellFormat5 itemsLib)
        : base(immutableContainer, (RecordKind)25, immutableContainer)
    {
        _itemsLib = itemsLib;
        Shadow = new SheetRow(this);
    }
    #endregion
    #region  Properties

    /// <summary>
    /// Gets the content.
    /// </summary>
    internal CellFormat5 Content
    {
        get 
        { 
            return _itemsLib; 
        }
    }

    /// <summary>
    /// Gets the content.
    /// </summary>
    public CellFormat5 ContentValue
    {
        get
        {
            return _itemsLib;
        }
    }

    #endregion
    #region  Methods

    /// <summary>
    /// Copies data from another node.
    /// </summary>
    /// <param name="stream"></param>
    /// <param name="context"></param>
    internal void CopyFrom(ContentNode stream, CopyOptions context)
    {
        base.CopyFrom(stream, context);

        _itemsLib.rka(stream._itemsLib);
    }

    #endregion 
    #region Fields

    private CellFormat5 _itemsLib;

    #endregion
}
