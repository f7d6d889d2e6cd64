/*
 * Keeps entry collections alongside ascending long keys that mark range boundaries, and FindByKey
 * binary-searches the keys to pick an entry. Save writes each entry, then one index record holding
 * every key and each entry's start offset. Load reads that record back and seeks to each offset,
 * leaving one more key than entries.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Keeps drawing entries together with the sorted keys that index them
/// </summary>
class EntryTable : ChildSegment
{
    /// <summary>
    /// Must stay ascending for BinarySearch in FindByKey. The last key closes the final range and
    /// has no entry of its own.
    /// </summary>
    private System.Collections.ArrayList m_Connectors;
    private System.Collections.ArrayList m_Points;
    /// <summary>
    /// Set once Add2 has trimmed the starting key pair, so that trim runs at most once per table.
    /// </summary>
    private bool sorted;

    #region Constructor
    /// <summary>
    /// Create a new instance of EntryTable class
    /// </summary>
    /// <param name="toRead">Receives this table as a pending item</param>
    public EntryTable(StreamTextBuffer toRead)
    {
        m_Connectors = new System.Collections.ArrayList();
        m_Points = new System.Collections.ArrayList();

        toRead.PendingItems().Add(this);
    }
    #endregion
    #region Properties

	public ArrayList GetValues()
    {
        return this .m_Points ;
    }

	public void SetValues( ArrayList  value)
    {
        this .m_Points  = value;
    }

	public ArrayList GetKeys()
    {
        return this .m_Connectors ;
    }

	public void SetKeys( ArrayList  value)
    {
        this .m_Connectors  = value;
    }

    public override bool Equals3(object obj)
    {
        EntryTable toCompare = obj as EntryTable;

        if (toCompare == null)
            return false;

        // Compares keys, then entries, pairwise by index with Equals, using this table's counts as
        // the loop bounds.
        for ( int i = 0; i < this.m_Connectors.Count; i++ )
        {
            if ( !this.m_Connectors[ i ].Equals(toCompare.m_Connectors[ i ] ) )
                return false;
        }

        for (int i = 0; i < this.m_Points.Count; i++)
        {
            if (!this.m_Points[i].Equals(toCompare.m_Points[i]))
                return false;
        }
        return true;
    }
    #endregion
    #region Methods
	private void ClearEntries()
    {
        m_Connectors.Clear();
        m_Points.Clear();
    }
    public System.Collections.ArrayList GetIndexKeys()
    {
        return m_Connectors;
    }
    internal EntryCollection FindByKey(long shapeId)
    {
        // A miss returns the complement of the insertion point, and one less gives the entry whose
        // range holds shapeId. For keys 0, 10, 20 and shapeId 15, the search returns ~2, so entry
        // 1 is used.
        shapeId = m_Connectors.BinarySearch( shapeId );

        if ( shapeId < 0 )
            shapeId = ~shapeId - 1;

        return ( EntryCollection )m_Points[ ( int )shapeId ];

    }
    public void Add2( EntryCollection newItem, long index )
    {
        m_Points.Add( newItem );

        if ( !sorted )
        {
            // When the keys are exactly [x, 1], key 1 and the first entry are dropped before the
            // new key is appended. For keys 0, 1 with entry p0, adding p1 under 5 leaves keys 0, 5
            // and entry p1.
            if ( ( m_Connectors.Count == 2 ) && ( ( long )m_Connectors[ 1 ] == 1 ) )
            {
                m_Connectors.RemoveAt( 1 );
                m_Points.RemoveAt( 0 );
                sorted = true;
            }
        }

        m_Connectors.Add( index );
    }
    public void Save( DocumentWriter toWrite )
    {
        RecordGroup indexRecord = new RecordGroup( 0L );

        for ( int i = 0; i < m_Points.Count; i++ )
        {
            indexRecord.aclz().Add( m_Connectors[ i ] );

            // The position is taken before writing, so the stored offset marks where this entry
            // starts.
            long startPos = toWrite.ylh().BaseStream.Position;

            //write current shape to stream;
            ( ( EntryCollection )m_Points[ i ] ).__n06de973bb45531d52cdbd483( toWrite.ylh() );

            OffsetEntry treeItem = new OffsetEntry();
            treeItem.yjv((int)startPos );
            indexRecord.acma().Add( treeItem );
        }

        //write last element
        indexRecord.aclz().Add( m_Connectors[ m_Connectors.Count - 1 ] );

        toWrite.ylg( indexRecord );
    }
	public void Load( DocumentWriter toRead )
    {
        ClearEntries( );

        toRead.ylc().BaseStream.Seek( toRead.yli().acoz, SeekOrigin.Begin );

        RecordGroup spa = new RecordGroup( toRead.yli().acpa );
        spa.__n5feceb66ffc86f38d952786c( toRead.ylc() );

        // Stops one short because the final key has no offset; it is added after the loop.
        for ( int i = 0; i < spa.aclz().Count - 1; i++ )
        {
            toRead.yle().BaseStream.Position = ( ( OffsetEntry )spa.acma()[ i ] ).yjv();
            EntryCollection toAdd = new EntryCollection();
            toAdd.__n5feceb66ffc86f38d952786c( toRead.yle() );
            m_Points.Add( toAdd );
            m_Connectors.Add( spa.aclz()[ i ] );
        }

        m_Connectors.Add( spa.aclz()[ spa.aclz().Count - 1 ] );
    }
    #endregion
  }
