/*
 * Keeps one list of FieldState entries, keyed by int position, for each subdocument, and can load
 * them from a reader or write them to a stream. The reading constructor passes two values taken
 * from the sprᶀ object to a loader as stream position and length. PlcfReader then calls back into
 * a private overload that stores each entry in m_bkmkPlcc, the list being filled. The writing
 * method emits each non-null list in a fixed order and stores each list's start position and byte
 * length back into a sprᶀ object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Collections;
using WelriTec;
using WelriTec.Core;
using WelriTec.Collections;
using Fields = WelriTec.Fields;

[System.CLSCompliant ( false )]
internal class SubdocumentTableIndex : sprᴐ
{
	private Stream m_Stream;
	private BinaryReader m_doc;
	/// <summary>
	/// This is the list currently being filled while loading, and the PlcfReader callback writes
	/// into it, so it must be assigned before PlcfReader.ᜀ runs.
	/// </summary>
	SortedItemList<int, FieldState> m_bkmkPlcc;
	/// <summary>
	/// This is written after the last key of every list, so a list of n entries gets n+1 positions.
	/// </summary>
	private int m_lastCp;

	internal SortedItemList<int, FieldState> EndBkmk
	{
		// Returns the list stored under WordSubdocument.Main, or null when nothing was loaded or
		// added for it; the properties below do the same for their own subdocument.
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.Main ) )
				return m_dictBookmarks[WordSubdocument.Main];
			else
				return null;
		}
	}

	internal SortedItemList<int, FieldState> StartBkmk
	{
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.HeaderFooter ) )
				return m_dictBookmarks[WordSubdocument.HeaderFooter];
			else
				return null;
		}
	}

	internal SortedItemList<int, FieldState> StartFnBkMk
	{
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.Footnote ) )
				return m_dictBookmarks[WordSubdocument.Footnote];
			else
				return null;
		}
	}

	internal SortedItemList<int, FieldState> StartAnnBkmk
	{
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.Annotation ) )
				return m_dictBookmarks[WordSubdocument.Annotation];
			else
				return null;
		}
	}

	internal SortedItemList<int, FieldState> StartEdBkmk
	{
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.Endnote ) )
				return m_dictBookmarks[WordSubdocument.Endnote];
			else
				return null;
		}
	}

	internal SortedItemList<int, FieldState> StartTbBkmk
	{
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.TextBox ) )
				return m_dictBookmarks[WordSubdocument.TextBox];
			else
				return null;
		}
	}

	internal SortedItemList<int, FieldState> StartHtbBkmk
	{
		get
		{
			if ( m_dictBookmarks.ContainsKey ( WordSubdocument.HeaderTextBox ) )
				return m_dictBookmarks[WordSubdocument.HeaderTextBox];
			else
				return null;
		}
	}

	/// <summary>
	/// Passed to PlcfReader on every load.
	/// </summary>
	internal int formatVersion = 2;
	private Dictionary<WordSubdocument, SortedItemList<int, FieldState>> m_dictBookmarks = new Dictionary<WordSubdocument, SortedItemList<int, FieldState>> ();

	#region Constructors

	internal SubdocumentTableIndex ( sprᶀ A_0, BinaryReader A_1 )
	{
		m_dictBookmarks = new Dictionary<WordSubdocument, SortedItemList<int, FieldState>> ();
		m_doc = A_1;
		// Each call creates and assigns a fresh list, so after this constructor all seven
		// subdocuments have a list, even an empty one, and every property returns non-null.
		_Create ( WordSubdocument.Main, A_0.អ (), A_0.bal () );
		_Create ( WordSubdocument.HeaderFooter, A_0.ayv (), A_0.azs () );
		_Create ( WordSubdocument.Footnote, A_0.ᜤ (), A_0.ᜋ () );
		_Create ( WordSubdocument.Annotation, A_0.ᜪ (), A_0.azu () );
		_Create ( WordSubdocument.Endnote, A_0.bbp (), A_0.bam () );
		_Create ( WordSubdocument.TextBox, A_0.azg (), A_0.ayy () );
		_Create ( WordSubdocument.HeaderTextBox, A_0.ᝊ (), A_0.ᝁ () );
	}

	internal SubdocumentTableIndex ()
	{
	}
	#endregion
	#region Methods
	/// <summary>
	/// Adds one entry at key A_2 for subdocument A_0, creating that subdocument's list on first
	/// use.
	/// </summary>
	internal void _Create ( WordSubdocument A_0, FieldState A_1, int A_2 )
	{
		SortedItemList<int, FieldState> l_1;
		if ( !m_dictBookmarks.ContainsKey ( A_0 ) )
		{
			l_1 = new SortedItemList<int, FieldState> ();
			m_dictBookmarks.Add ( A_0, l_1 );
		}
		m_dictBookmarks[A_0].Add ( A_2, A_1 );
	}
	/// <summary>
	/// Uses the dictionary indexer, so an absent subdocument throws KeyNotFoundException instead of
	/// returning null.
	/// </summary>
	internal SortedItemList<int, FieldState> _Create ( WordSubdocument A_0 )
	{
		return m_dictBookmarks[A_0];
	}


	/// <summary>
	/// Lists are written in the order Main, HeaderFooter, Footnote, Annotation, Endnote, TextBox,
	/// HeaderTextBox, skipping any that are null.
	/// </summary>
	internal void _Create ( Stream A_0, sprᶀ A_1, int A_2 )
	{
		m_Stream = A_0;
		m_lastCp = A_2;
		if ( m_dictBookmarks.Count > 0 )
		{
			if ( EndBkmk != null )
			{
				// The length stored after writing is the current position minus the value then
				// read back from A_1; for example, position 148 and value 100 give 48.
				A_1.ᝦ ( (int)m_Stream.Position );
				_WriteBookmark ( EndBkmk );
				A_1.bam ( (int)( m_Stream.Position - A_1.អ () ) );
			}

			if ( StartBkmk != null )
			{
				A_1.ᜑ ( (int)m_Stream.Position );
				_WriteBookmark ( StartBkmk );
				A_1.ᜡ ( (int)( m_Stream.Position - A_1.ayv () ) );
			}

			if ( StartFnBkMk != null )
			{
				A_1.azt ( (int)m_Stream.Position );
				_WriteBookmark ( StartFnBkMk );
				A_1.ᝆ ( (int)( m_Stream.Position - A_1.ᜤ () ) );
			}

			if ( StartAnnBkmk != null )
			{
				A_1.ᝊ ( (int)m_Stream.Position );
				_WriteBookmark ( StartAnnBkmk );
				A_1.ᜰ ( (int)( m_Stream.Position - A_1.ᜪ () ) );
			}

			if ( StartEdBkmk != null )
			{
				A_1.ᝡ ( (int)m_Stream.Position );
				_WriteBookmark ( StartEdBkmk );
				A_1.bai ( (int)( m_Stream.Position - A_1.bbp () ) );
			}

			if ( StartTbBkmk != null )
			{
				A_1.bbk ( (int)m_Stream.Position );
				_WriteBookmark ( StartTbBkmk );
				A_1.bbl ( (int)( m_Stream.Position - A_1.azg () ) );
			}

			if ( StartHtbBkmk != null )
			{
				A_1.ថ ( (int)m_Stream.Position );
				_WriteBookmark ( StartHtbBkmk );
				A_1.bbb ( (int)( m_Stream.Position - A_1.ᝊ () ) );
			}
		}
	}


	/// <summary>
	/// Links the entry at key A_1 to the first of the next two entries whose ᜀ() is 21, or to a new
	/// empty FieldState when neither is, and returns null when no entry is found at that key.
	/// </summary>
	internal FieldState _GetBookmark ( WordSubdocument A_0, int A_1 )
	{
		int i, p;
		FieldState bkmk, b, next;
		SortedItemList<int, FieldState> l_1;
		l_1 = m_dictBookmarks[A_0];
		bkmk = l_1[A_1];
		if ( bkmk == null )
			return null;
		i = l_1.IndexOfValue ( bkmk );
		b = new FieldState ();
		p = i + 1;
		while ( p <= i + 2 )
		{
			next = l_1.GetByIndex ( p );
			if ( next.ᜀ () == 21 )
			{
				b = next;
				break;
			}
			p++;
		}
		bkmk.ᜀ ( b );
		return bkmk;
	}


	private void _Create ( BinaryReader A_0, int A_1, int A_2 )
	{
		// Builds each entry from the reader's current data and stores it at key A_1, replacing any
		// entry already there.
		FieldState apEntry = new FieldState ( A_0 );
		m_bkmkPlcc[A_1] = apEntry;
	}


	private void _Create ( WordSubdocument A_0, int A_1, int A_2 )
	{
		m_bkmkPlcc = new SortedItemList<int, FieldState> ();
		m_dictBookmarks[A_0] = m_bkmkPlcc;

		// The reader is moved to A_1 before PlcfReader.ᜀ is handed the length A_2.
		m_doc.BaseStream.Position = A_1;

		PlcfReader.ᜀ ( m_doc, A_2, formatVersion, new EntryReadCallback ( _Create ) );
	}

	/// <summary>
	/// Writes every key in list order, then m_lastCp, then each entry in the same key order; keys 0
	/// and 10 with m_lastCp 50 write 0, 10, 50 followed by two entries.
	/// </summary>
	private void _WriteBookmark ( SortedItemList<int, FieldState> A_0 )
	{
		System.Collections.Generic.IEnumerator<int> l_e;
		int i, len, ikey;

		for ( i = 0, len = A_0.Count; i < len; i++ )
			sprᴐ.ᜁ ( m_Stream, A_0.GetKey ( i ) );

		sprᴐ.ᜁ ( m_Stream, m_lastCp );

		l_e = A_0.Keys.GetEnumerator ();
		try
		{
			while ( l_e.MoveNext () )
			{
				ikey = l_e.Current;
				A_0[ikey].ᜀ ( m_Stream );
			}
		}
		finally
		{
			if ( l_e != null )
				l_e.Dispose ();
		}
	}

	#endregion
}
