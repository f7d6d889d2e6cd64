/*
 * A stack of byte windows over arrays the caller still holds, where only the top window is
 * visible. AddSegment pushes a window and reuses a Segment object left behind by an earlier
 * RemoveSegment. RemoveSegment pops back, but never below the first window. The indexer reads and
 * writes through the top window, relative to its Offset.
 */
using System;
using System.Collections;




internal class SegmentedBuffer
	{
		private class Segment
		{
			public byte[] Data;

			public int Offset;

			public int Length;
		}

		private ArrayList segments = new ArrayList();

		private int currentIndex = -1;

		private int lastIndex = -1;

		public byte this[int index]
		{
			
			get
			{
				// Only the upper bound is checked, and writes land in the caller's array at Offset
				// + index.
				if (index >= CurrentSegment().Length)
				{
					throw new IndexOutOfRangeException();
				}
				return CurrentSegment().Data[CurrentSegment().Offset + index];
			}
			set
			{
				if (index >= CurrentSegment().Length)
				{
					throw new IndexOutOfRangeException();
				}
				CurrentSegment().Data[CurrentSegment().Offset + index] = value;
			}
		}

		public long CurrentLength()
		{
			// With no segment added yet, currentIndex is -1 and the list access throws.
			Segment segment = (Segment)segments[currentIndex];
			return segment.Length;
		}

		public SegmentedBuffer()
		{
		}

		public SegmentedBuffer(byte[] data)
		{
			AddSegment(data);
		}

		public SegmentedBuffer(byte[] data, int offset, int length)
		{
			AddSegment(data, offset, length);
		}

		public void AddSegment(byte[] data)
		{
			AddSegment(data, 0, data.Length);
		}

		public void AddSegment(byte[] data, int offset, int length)
		{
			if (currentIndex < lastIndex)
			{
				currentIndex++;
			}
			else
			{
				currentIndex++;
				lastIndex++;
				segments.Add(new Segment());
			}
			CurrentSegment().Data = data;
			CurrentSegment().Offset = offset;
			CurrentSegment().Length = length;
		}

		public void RemoveSegment()
		{
			if (currentIndex > 0)
			{
				currentIndex--;
			}
		}

		private Segment CurrentSegment()
		{
			return (Segment)segments[currentIndex];
		}
	}
