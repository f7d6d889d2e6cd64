/*
 * Manages a list of 1024-unit blocks, each a GridPosition whose Row is an owner id and whose
 * Column is its fill count, alongside a SheetRange whose SheetIndex marks the next free offset.
 * AllocateCursor starts a new id with one block and gives a ChartWriter the offset just before
 * SheetIndex. ResizeBlock, ShrinkBlock and ExtendBlock then adjust that id's newest block,
 * appending another block when it fills.
 */
using System;
using System.Collections;

internal class BlockTable
{
	internal BlockTable(ChunkSet chunkSet)
	{
		state = new SheetRange();
		chunks = chunkSet;
		blocks = new ArrayList();
	}

	/// <summary>
	/// Each block entry is cloned, so later fill changes on either table stay apart.
	/// </summary>
	internal void CopyFrom(BlockTable other)
	{
		state.CopyFrom(other.state);
		lastId = other.lastId;
		blocks.Clear();

		for (int i = 0; i < other.blocks.Count; i++)
		{
			GridPosition source = (GridPosition)other.blocks[i];
			GridPosition copy = new GridPosition();
			copy.CopyFrom(source);
			blocks.Add(copy);
		}
	}


	internal int Size
	{
		get
		{
			return 16 + (blocks.Count * 8);
		}
	}


	internal SheetRange State2
	{
		get
		{
			return this.state;
		}
		
		set
		{
			this.state = value;
		}
	}


	internal ArrayList Blocks2
	{
		get
		{
			return this.blocks;
		}
	}


	internal ushort LastId2
	{
		get
		{
			return lastId;
		}
		set
		{
			lastId = value;
		}
	}


	/// <summary>
	/// The end offset follows list position, not id: a match at index 2 gives 3072.
	/// </summary>
	internal int FindBlockEnd(int id)
	{
		for (int i = 0; i < blocks.Count; i++)
		{
			GridPosition position = (GridPosition)blocks[i];
			if (id == position.Row)
			{
				return i * 1024 + 1024;
			}
		}
		return -1;
	}


	internal ChartWriter AllocateCursor(ShapeCollection shapes, ChunkSet chunkSet)
	{
		lastId++;
		GridPosition position = new GridPosition();
		position.Row = lastId;
		position.Column = 1;
		Blocks2.Add(position);
		// With 3 entries this is 3073; if SheetIndex already lies beyond, say 5000, it rounds up
		// to (4+1)*1024+1 = 5121 so the offset does not move back.
		int end = (blocks.Count * 1024) + 1;

		if (end < State2.SheetIndex)
		{
			int usedBlocks = (int)Math.Ceiling((State2.SheetIndex - 1) / 1024d);
			if (usedBlocks > blocks.Count)
			{
				end = ((State2.SheetIndex / 1024) + 1) * 1024 + 1;
			}
		}

		State2.SheetIndex = end;
		State2.LastRow = 1;
		State2.FirstRow = 1;
		return new ChartWriter(shapes, chunkSet, lastId, State2.SheetIndex - 1);
	}


	internal void ShrinkBlock(int id, int count)
	{
		State2.FirstRow -= count;

		for (int i = blocks.Count - 1; i >= 0; i--)
		{
			GridPosition position = (GridPosition)blocks[i];
			if (position.Row != id)
			{
				continue;
			}

			// SheetIndex moves back only when the id's block is the last in the list.
			if (i == blocks.Count - 1)
			{
				State2.SheetIndex -= count;
			}

			position.Column -= count;
			return;
		}
	}


	internal int ExtendBlock(int id, int count)
	{
		for (int i = blocks.Count - 1; i >= 0; i--)
		{
			GridPosition position = (GridPosition)blocks[i];
			if (position.Row != id)
			{
				continue;
			}

			// Continues only when Column + count lands in 1024..2047; the found block keeps its
			// Column.
			if (((position.Column + count) / 1024) != 1)
			{
				return -1;
			}

			GridPosition added = new GridPosition();
			added.Row = id;
			added.Column = 1;
			blocks.Add(added);
			int end = (blocks.Count * 1024) + 1;

			if (end < State2.SheetIndex)
			{
				int usedBlocks = (int)Math.Ceiling((State2.SheetIndex - 1) / 1024d);
				if (usedBlocks > blocks.Count)
				{
					end = ((State2.SheetIndex / 1024) + 1) * 1024 + 1;
				}
			}

			end--;
			State2.SheetIndex = end;
			return State2.SheetIndex;
		}
		return -1;
	}


	internal int ResizeBlock(int id, int count)
	{
		State2.FirstRow += count;

		for (int i = blocks.Count - 1; i >= 0; i--)
		{
			GridPosition position = (GridPosition)blocks[i];
			if (position.Row != id)
			{
				continue;
			}

			// If SheetIndex still lies within the listed blocks, it is pushed one block past them.
			if (i == blocks.Count - 1 && (State2.SheetIndex / 1024) <= blocks.Count)
			{
				State2.SheetIndex = (blocks.Count + 1) * 1024 + 1;
			}

			position.Column += count;

			// Only a single step that crosses a boundary adds a block: Column 1024 plus 1 is 1025,
			// which is trimmed back to 1024 before the new entry is added.
			if (count != 1 || position.Column == 1 || position.Column % 1024 != 1)
			{
				return -1;
			}

			position.Column--;
			GridPosition added = new GridPosition();
			added.Row = id;
			added.Column = 1;
			blocks.Add(added);
			int end = (blocks.Count * 1024) + 1;

			if (end < State2.SheetIndex)
			{
				int usedBlocks = (int)Math.Ceiling((State2.SheetIndex - 1) / 1024d);
				if (usedBlocks > blocks.Count)
				{
					end = ((State2.SheetIndex / 1024) + 1) * 1024 + 1;
				}
			}

			State2.SheetIndex = end;
			return State2.SheetIndex;
		}
		return -1;
	}


	private SheetRange state;

	private ChunkSet chunks;

	private ArrayList blocks;

	private ushort lastId;

}
