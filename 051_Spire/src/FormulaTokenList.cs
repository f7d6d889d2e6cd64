using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

internal partial class FormulaTokenList : TokenCollection2
{
	#region Fields
	private bool blSorted = false;
	#endregion Fields
	#region Ctors

	/// <summary>
	/// Creates new instance of object.
	/// </summary>
	/// <param name="book"></param>
	public FormulaTokenList(  SheetStream book ) : base(book)
	{
		
	}

	#endregion Ctors
	#region Methods
	
	#region Operations with items

	/// <summary>
	/// Adds new item to collection
	/// </summary>
	/// <param name="item">item to add to collection</param>
	/// <returns>Index of added item</returns>
	public int Append(VersionInfo item)
	{
		blSorted = false;
		return base.Add(item);
	}

	/// <summary>
	/// Inserts the specified item at specified position.
	/// </summary>
	/// <param name="index">Position at which to add the item.</param>
	/// <param name="item">Item to add.</param>
	public void InsertToken(int index, VersionInfo item)
	{
		blSorted = false;
		base.Insert(index, item);
	}

	/// <summary>
	/// Searches the sorted items for an item with the specified major value.
	/// </summary>
	/// <param name="imageIndex">Major value to search for.</param>
	/// <param name="defaultIndex">Index of the found item, or index at which such an item would be inserted.</param>
	/// <returns>True if item is found; false otherwise.</returns>
	public bool BinarySearch(int imageIndex, ref int defaultIndex)
	{
		int iLow, iHigh, iMed;
		bool bRes;

		if( !blSorted )
			SortByCode();
		
		bRes = false;
		iLow = 0;
		iHigh = Count - 1;
		while( iHigh >= iLow )
		{
			iMed = ( iLow + iHigh ) >> 1;
			if( this[ iMed ].Major == imageIndex )
			{
				iLow = iMed;
				bRes = true;
				break;
			}
			else 
				if( this[ iMed ].Major < imageIndex )
				iLow = iMed + 1;
			else 
				iHigh = iMed - 1;
		}
		defaultIndex = iLow;
		return bRes;
	}
	/// <summary>
	/// Sorts items by their major value.
	/// </summary>
	public void SortByCode()
	{
		base.Sort( new CodeComparer() );
		blSorted = true;
	}
	/// <summary>
	/// Writes items to the stream and stores the stream position at which the item with the specified index starts.
	/// </summary>
	/// <param name="stream"></param>
	/// <param name="markIndex">Index of the item whose position is stored.</param>
	/// <param name="markPosition">Stream position of that item.</param>
	public unsafe void WriteTokensFrom(ChunkedStream stream, int markIndex, ref int markPosition)
	{
		if( !blSorted )
			SortByCode();
		for( int i = 0; i < Count; )
		{
			if( i == markIndex )
				markPosition = (int)stream.Position;
			int next = i + 1;
			RecordHeader tmpRecord = new RecordHeader();
			tmpRecord.Id = 0x7D;
			tmpRecord.Length = (ushort)sizeof( TokenBlockHeader );
			byte[] Barray = RecordHeader.ToArray( tmpRecord );
			stream.WriteChunk(Barray,Barray.Length);
			TokenBlockHeader block = new TokenBlockHeader();
			block.RowFirst = this[ i ].Major;
			block.RowLast = this[ next - 1 ].Major;
			block.ColumnFirst = this[ i ].Minor;
			block.ColumnLast = this[ i ].Build;
			block.TokenCount = this[ i ].Revision;
			block.Reserved = 0;
			Barray = TokenBlockHeader.ToByteArray(block);
			stream.WriteChunk(Barray,Barray.Length);
			i = next;
		}
	}
	/// <summary>
	/// Writes items to the stream.
	/// </summary>
	/// <param name="stream"></param>
	public unsafe void WriteTokens(ChunkedStream stream)
	{
		if( !blSorted )
			SortByCode();
		for( int i = 0; i < Count; )
		{
			int next = i + 1;
			RecordHeader tmpRecord = new RecordHeader();
			tmpRecord.Id = 0x7D;
			tmpRecord.Length = (ushort)sizeof( TokenBlockHeader );
			byte[] Barray = RecordHeader.ToArray( tmpRecord );
			stream.WriteChunk(Barray,Barray.Length);
			TokenBlockHeader block = new TokenBlockHeader();
			block.RowFirst = this[ i ].Major;
			block.RowLast = this[ next - 1 ].Major;
			block.ColumnFirst = this[ i ].Minor;
			block.ColumnLast = this[ i ].Build;
			block.TokenCount = this[ i ].Revision;
			block.Reserved = 0;
			Barray = TokenBlockHeader.ToByteArray(block);
			stream.WriteChunk(Barray,Barray.Length);
			i = next;
		}
	}
	#endregion Operations with items
	#endregion Methods

	#region Properties

	/// <summary>
	/// 
	/// </summary>
	/// <param name="index"></param>
	/// <returns></returns>
	public VersionInfo this[int index]
	{
		get
		{
			return base[index] as VersionInfo;
		}
		set
		{
			base[index] = value;
		}
	}

	public unsafe int SerializedSize
	{
		get
		{
			int iRes = 0;
			if( !blSorted )
				SortByCode();
			
			for( int j = 0, iLen = 0; j < Count; j += iLen )
			{
				VersionInfo r = this[ j ];
				iRes += sizeof( RecordHeader ) + sizeof( TokenBlockHeader );
				for( iLen = 1; iLen + j < Count; ++iLen )
					if( !r.MatchesVersion( this[ j + iLen ] ) )
						break;
			}
			return iRes;
		}
	}

	#endregion Properties
	#region Nested classes

	#region CodeComparer

	private class CodeComparer : IComparer
	{
		#region IComparer Members

		int IComparer.Compare(object x, object y)
		{
			return (x as VersionInfo).Major <= (y as VersionInfo).Major ? ( x as VersionInfo ).Major < ( y as VersionInfo ).Major ? -1 : 0 : 1;
		}
		#endregion
	}

	#endregion 
	#region TokenBlockHeader

	[StructLayout(LayoutKind.Sequential,Pack=1)]
	private partial struct TokenBlockHeader
	{
		public ushort RowFirst;
		public ushort RowLast;
		public ushort ColumnFirst;
		public ushort ColumnLast;
		public ushort TokenCount;
		public byte Reserved;

		[DllImport("kernel32", EntryPoint = "CopyMemory")]
		private static extern void CopyMemory(IntPtr destination, IntPtr source, int length);

		public static unsafe int ByteSize
		{
			get
			{
				return sizeof( TokenBlockHeader );
			}
		}
	}

	#endregion 

	#endregion
}
