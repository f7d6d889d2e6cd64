using System;
using System.Collections.Generic;

/// <summary>
/// Represents a stack of byte array segments, of which the last added one is current
/// </summary>
internal class SegmentedByteBuffer
{
	#region Fields

	private List<Segment> segments = new List<Segment>();
	private int currentIndex = -1;
	private int lastIndex = -1;

	#endregion


	#region Constructors
	/// <summary>
	/// Creates an empty buffer
	/// </summary>
	public SegmentedByteBuffer()
	{
	}

	/// <summary>
	/// Creates a buffer with the input array as first segment
	/// </summary>
	public SegmentedByteBuffer(byte[] bytes)
	{
		Append(bytes);
	}

	/// <summary>
	/// Creates a buffer with the input array as first segment
	/// </summary>
	public SegmentedByteBuffer(byte[] bytes, int offset, int size)
	{
		Append(bytes, offset, size);
	}

	#endregion


	#region Methods
	/// <summary>
	/// Adds new array into list and makes it as current
	/// </summary>
	/// <param name="bytes">Array to add</param>
	public void Append(byte[] bytes)
	{
		Append(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Adds new array into list and makes it as current
	/// </summary>
	/// <param name="bytes">Array to add</param>
	/// <param name="offset">Offset to use</param>
	/// <param name="size">Length to use</param>
	public void Append(byte[] bytes, int offset, int size)
	{
		// If there is a free segment, use it again
		if (currentIndex < lastIndex)
		{
			currentIndex++;
		}
		else
		{
			// Else add new into list
			currentIndex++;
			lastIndex++;
			segments.Add(new Segment());
		}

		// Initialize segment with input data
		Current.Bytes = bytes;
		Current.Offset = offset;
		Current.Size = size;
	}

	/// <summary>
	/// Cancel last added array and mark it as removed
	/// </summary>
	public void Pop()
	{
		if (currentIndex > 0)
		{
			// Mark segment as free
			currentIndex--;
		}
	}
	#endregion


	#region Properties

	/// <summary>
	/// Gets current array
	/// </summary>
	private Segment Current
	{
		get { return segments[currentIndex]; }
	}


	/// <summary>
	/// Gets length of current array
	/// </summary>
	public long Length
	{
		get { return segments[currentIndex].Size; }
	}


	/// <summary>
	/// Gets or sets value at the specified index in current array
	/// </summary>
	public byte this[int index]
	{
		get
		{
			if (index >= Current.Size)
				throw new IndexOutOfRangeException();
			return Current.Bytes[Current.Offset + index];
		}
		set
		{
			if (index >= Current.Size)
				throw new IndexOutOfRangeException();
			Current.Bytes[Current.Offset + index] = value;
		}
	}

	#endregion


	#region Classes

	/// <summary>
	/// Represents a part of an array given by offset and size
	/// </summary>
	private class Segment
	{
		/// <summary>
		/// Array itself
		/// </summary>
		public byte[] Bytes;

		/// <summary>
		/// Offset in array
		/// </summary>
		public int Offset;

		/// <summary>
		/// Actual size of array from offset
		/// </summary>
		public int Size;
	}

	#endregion
}
