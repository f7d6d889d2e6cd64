using System;
using System.Collections.Generic;

/// <summary>
/// Holds a source and a target buffer together with links to neighbouring blocks.
/// </summary>
[CLSCompliant(false)]
internal class BufferPair : IDisposable
{
	private byte[] sourceBuffer;
	private byte[] targetBuffer;
	private List<int> primaryPositions;
	private List<int> secondaryPositions;
	private BlockLink link;
	private BlockLink nextLink;

	#region Constructors

	/// <summary>
	/// Construction of a BufferPair.
	/// </summary>
	internal BufferPair()
	{
	}

	#endregion

	#region Destructor and Cleanup code
	/// <summary>
	/// Cleans up resources for BufferPair.
	/// </summary>
	public void Dispose()
	{
		// Buffers are zeroed before the references are dropped, so the bytes are wiped for any
		// other holder of the same arrays as well.
		if( sourceBuffer != null ) {
			System.Array.Clear( sourceBuffer, 0, sourceBuffer.Length );
			sourceBuffer = null;
		}
		if( targetBuffer != null ) {
			System.Array.Clear( targetBuffer, 0, targetBuffer.Length );
			targetBuffer = null;
		}
		if( primaryPositions != null ) {
			primaryPositions.Clear(); 
			primaryPositions = null;
		} 
		if( secondaryPositions != null ) {
			secondaryPositions.Clear(); 
			secondaryPositions = null;
		}
	}
	#endregion

	#region Properties
	/// <summary>
	/// Sets or gets the source buffer.
	/// </summary>
	internal byte[] SourceBuffer
	{
		get { return sourceBuffer; }
		set { sourceBuffer = value; }
	}

	/// <summary>
	/// Sets or gets the target buffer.
	/// </summary>
	internal byte[] TargetBuffer
	{
		get { return targetBuffer; }
		set { targetBuffer = value; }
	}

	/// <summary>
	/// Sets or gets the link.
	/// </summary>
	internal BlockLink Link
	{
		get { return link; }
		set { link = value; }
	}

	/// <summary>
	/// Sets or gets the next link.
	/// </summary>
	internal BlockLink NextLink
	{
		get { return nextLink; }
		set { nextLink = value; } 
	}
	#endregion
	
	#region TryReplaceRange(bool, int, int, int) method
	/// <summary>
	/// Both bounds go through FindIndex, so each picks the first entry at or above its value.
	/// Example: list [2,5,9,14], from 4, to 10, shift 3 gives start 1, stop 2+1=3, so [2,4,4,11].
	/// </summary>
	private bool TryReplaceRange( bool usePrimary, int fromValue, int toValue, int shift )
	{
		int start = FindIndex( usePrimary, fromValue );
		int stop = FindIndex( usePrimary, toValue );

		if( start == int.MaxValue || stop == int.MaxValue ) {
			return false;
		}

		// Makes the entry found for toValue part of the filled range when it equals toValue and
		// leaves the shift to the entries after it.
		List<int> list = usePrimary ? primaryPositions : secondaryPositions;
		if( list[stop] == toValue ) {
			stop++;
		}
		FillRange( fromValue, start, stop, usePrimary );
		ShiftFrom( stop, shift, usePrimary );
		return true;
	}
	#endregion

	#region FillRange()
	private void FillRange( int value, int start, int stop, bool usePrimary )
	{
		List<int> list;
		if (usePrimary) {
			list = this.primaryPositions;
		} else {
			list = this.secondaryPositions;
		}

		for (int index = start; index < stop; index++) {
			list[index] = value;
		}
	}
	#endregion

	#region FindIndex(bool, int)
	private int FindIndex( bool usePrimary, int minimum )
	{
		List<int> list;
		if( usePrimary ){
			list = primaryPositions;
		} else {
			list = secondaryPositions;
		}

		int n = list.Count;
		for (int index = 0; index < n; index++) {
			// The first match wins, so this only finds the lowest qualifying entry when the list
			// is in ascending order.
			if( list[index] >= minimum ){
				return index;
			}
		}
		// Signals that no entry meets the minimum, and TryReplaceRange checks for exactly this
		// value. An empty list also returns it.
		return int.MaxValue;
	}
	#endregion

	#region ShiftFrom()
	private void ShiftFrom( int start, int amount, bool usePrimary )
	{
		List<int> list;
		if (usePrimary) {
			list = this.primaryPositions;
		} else {
			list = this.secondaryPositions;
		}

		int last = list.Count;
		for (int index = start; index < last; index++) {
			// Subtracts, so a positive amount moves the later positions down.
			list[index] = list[index] - amount;
		}
	}
	#endregion
}
