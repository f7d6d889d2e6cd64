/// <summary>
/// Collects text into chunks and closes them into groups. FlushChunk turns the current buffer into
/// a CellFormatWriter and records the source buffer's length at that moment. MarkBoundary records
/// start and end marks against that same length. ResolveRecords ends a group: it flushes, stores
/// the group's length and flag, and rewrites the pending offsets and marks relative to the given
/// position, so flushes and marks for a group must come before its ResolveRecords call. The getters
/// copy the per-group lists into arrays with one slot per group.
/// </summary>
internal class ChunkWriter
{
	private System.Collections.ArrayList chunkGroups = new System.Collections.ArrayList();

	private System.Collections.ArrayList indexGroups = new System.Collections.ArrayList();

	private System.Collections.ArrayList chunkLengths = new System.Collections.ArrayList();

	private System.Collections.ArrayList chunkFlags = new System.Collections.ArrayList();

	private ColorTagParser parser;

	private System.Collections.ArrayList pendingChunks = new System.Collections.ArrayList();

	private System.Collections.ArrayList pendingOffsets = new System.Collections.ArrayList();

	private int totalLength;

	private int currentLength;

	/// <summary>
	/// Source length at the previous ResolveRecords call, zero before the first one.
	/// </summary>
	private int lastBoundary;

	/// <summary>
	/// Holds the running total of entryValues.Count at each group end, not a per-group count.
	/// </summary>
	private System.Collections.ArrayList groupCounts = new System.Collections.ArrayList();

	private System.Text.StringBuilder currentText;

	private System.Collections.ArrayList entryValues = new System.Collections.ArrayList();

	private System.Collections.ArrayList nestedGroupIndexes = new System.Collections.ArrayList();

	private System.Collections.ArrayList boundaries = new System.Collections.ArrayList();

	private System.Text.StringBuilder sourceText;

	internal ChunkWriter(ColorTagParser colorParser, System.Text.StringBuilder current, System.Text.StringBuilder source)
	{
		parser = colorParser;


		currentText = current;
		sourceText = source;
	}

	internal void FlushChunk()
	{
		// An empty buffer makes no chunk and adds no offset, so a group can close with no chunks
		// at all.
		if (currentText.Length < 1)
			return;

		CellFormatWriter writer = new CellFormatWriter(parser, currentText.ToString());
		// Clearing the buffer here keeps the next flush from repeating this text.
		currentText.Length = 0;
		currentLength += writer.TotalLength;

		if (writer.GetColumnIndexes() != null)
		{
			int[] indexes = writer.GetColumnIndexes();
			for (int i = 0; i < indexes.Length; i++)
			{
				int index = indexes[i];
				entryValues.Add(index);
			}
		}

		pendingChunks.Add(writer);
		// Absolute source length at flush time; ResolveRecords turns it into a value relative to
		// the group's position.
		pendingOffsets.Add(sourceText.Length);
	}

	internal void ResolveRecords(bool reversed, int position)
	{
		FlushChunk();
		chunkFlags.Add(reversed);
		chunkLengths.Add(currentLength);
		totalLength += currentLength;
		currentLength = 0;
		// Because this is cumulative, the entries of group n run from the previous group's count
		// up to this one.
		groupCounts.Add(entryValues.Count);

		if (pendingChunks.Count > 0)
		{
			CellFormatWriter[] chunks = new CellFormatWriter[pendingChunks.Count];
			int[] offsets = new int[chunks.Length];

			for (int i = 0; i < chunks.Length; i++)
			{
				chunks[i] = (CellFormatWriter)pendingChunks[i];
				// Reversed groups measure back from position, forward groups measure ahead of it:
				// with position 10, an offset 4 becomes 6 when reversed and -6 when forward.
				if (reversed)
					offsets[i] = position - (int)pendingOffsets[i];
				else
					offsets[i] = (int)pendingOffsets[i] - position;
			}

			if (reversed)
			{
				// A chunk flushed exactly at the previous group end is marked int.MaxValue: with
				// lastBoundary 4 and position 10, offset 4 gives 6, which equals 10 - 4.
				if (offsets[0] == position - lastBoundary)
					offsets[0] = int.MaxValue;
			}
			else
			{
				// A last chunk flushed at the current end of the source is marked int.MaxValue:
				// with position 10 and source length 25, offset 25 gives 15, which equals 25 - 10.
				if (offsets[offsets.Length - 1] == sourceText.Length - position)
					offsets[offsets.Length - 1] = int.MaxValue;
			}

			chunkGroups.Add(chunks);
			indexGroups.Add(offsets);
			pendingChunks.Clear();
			pendingOffsets.Clear();
		}
		else
		{
			// Null slots keep every list aligned, with one entry per closed group.
			chunkGroups.Add(null);
			indexGroups.Add(null);
		}

		if (boundaries.Count > 0)
		{
			int[] resolved = new int[boundaries.Count];
			for (int i = 0; i < resolved.Length; i++)
			{
				int value = (int)boundaries[i];
				if (value >= 0)
				{
					if (reversed)
						value = position - value - 1;
					else
						value = value - position;
				}
				else
				{
					// End marks are stored as -length - 1, so an end at length 0 stays distinct
					// from a start at 0. They are decoded, shifted like starts, and then
					// re-encoded: an end at 7 is stored as -8, decoded to 7, becomes 4 at forward
					// position 3, and is stored as -5.
					value = -value - 1;
					if (reversed)
						value = position - value - 1;
					else
						value = value - position;
					value = -value - 1;
				}
				resolved[i] = value;
			}
			boundaries.Clear();
			nestedGroupIndexes.Add(resolved);
		}
		else
		{
			nestedGroupIndexes.Add(null);
		}

		// This becomes the reference for the next group's reversed first-offset test.
		lastBoundary = sourceText.Length;
	}

	internal void MarkBoundary(bool isStart)
	{ if(isStart)
			boundaries.Add(sourceText.Length);
		else
			boundaries.Add((-sourceText.Length)-1); }

	internal System.Text.StringBuilder CurrentText
	{
		get { return currentText; }
	}

	internal System.Text.StringBuilder SourceText
	{
		get { return sourceText; }
	}

	internal int TotalLength
	{
		get { return totalLength; }
	}

	internal CellFormatWriter[][] ChunkGroups
	{
		get
		{
			CellFormatWriter[][] result;
			int i;


			if(chunkGroups.Count>0)
			 {
				result=new CellFormatWriter[chunkGroups.Count][];
				for(i=0;i<result.Length;i++)
				 { if(chunkGroups[i]!= null)
						result[i]=(CellFormatWriter[])chunkGroups[i]; }
			}
			else
			 { return null; }


	      return result;
		}
	}

	internal int[][] IndexGroups
	{
		get
		{ int[][] result;
		 int i;


			// Tests chunkGroups, whose count always matches indexGroups because ResolveRecords
			// adds to both.
			if(chunkGroups.Count>0)
			 {
				result=new int[indexGroups.Count][];
				for(i=0;i<result.Length;i++)
				 { if(indexGroups[i]!= null)
						result[i]=(int[])indexGroups[i]; }
			}
			else
			 { return null; }


	      return result;
		}
	}

	internal int[] ChunkLengths
	{
		get
		{
			int[] result;
		 int i;


			if(chunkGroups.Count>0)
			 {
				result=new int[chunkLengths.Count];
				for(i=0;i<result.Length;i++)
					result[i]=(int)chunkLengths[i];
			}
			else
			 { return null; }


	      return result;
		}
	}

	internal bool[] ChunkFlags
	{
		get
		{
			bool[] result;
			int i;


			if(chunkGroups.Count>0)
			 {
				result=new bool[chunkFlags.Count];
				for(i=0;i<result.Length;i++)
					result[i]=(bool)chunkFlags[i];
			}
			else
			 { return null; }


	      return result;
		}
	}

	internal int[] EntryValues
	{
		get
		{
			int[] result;
		 int i;


			if(entryValues.Count>0)
			 {
				result=new int[entryValues.Count];
				for(i=0;i<result.Length;i++)
					result[i]=(int)entryValues[i];
			}
			else
			 { return null; }


	      return result;
		}
	}

	internal int[] GroupCounts
	{
		get
		{
			int[] result;
			int i;


			// Returns null when no entries exist, even if groups were closed.
			if(entryValues.Count>0)
			 {
				result=new int[groupCounts.Count];
				for(i=0;i<result.Length;i++)
					result[i]=(int)groupCounts[i];
			}
			else
			 { return null; }


	      return result;
		}
	}

	internal int[][] NestedGroupIndexes
	{
		get
		{
			int[][] result;
			int i;


			if(nestedGroupIndexes.Count>0)
			 {
				result=new int[nestedGroupIndexes.Count][];
				for(i=0;i<result.Length;i++)
				 { if(nestedGroupIndexes[i]!= null)
						result[i]=(int[])nestedGroupIndexes[i]; }
			}
			else
			 { return null; }


	      return result;
		}
	}
}
