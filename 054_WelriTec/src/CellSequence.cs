/*
 * Extends RowBase with entries pairing a position with a CellData object, which can be counted
 * against ranges from two other sequences, merged in at an offset, or printed.
 */
using System;
using System.Text;

internal class CellSequence : RowBase
{
	internal CellSequence(int capacity) : base(capacity)
	{
	}

	/// <summary>
	/// Resets each cell's ᜀ, then counts pairs j whose range from first to second covers its
	/// position; the break assumes starts ascend with j.
	/// </summary>
	protected void CompareRows(CellSequence first, CellSequence second)
	{
		int count = ᜆ();
		for (int i = 0; i < count; i++)
		{
			int position = ᜇ(i);
			CellData cell = (CellData)ᜊ(i);
			cell.ᜀ = 0;
			for (int j = 0; j < count; j++)
			{
				IntRange range = new IntRange(first.ᜇ(j), second.ᜇ(j));
				if (!range.IsEmpty && range.Contains(position))
				{
					cell.ᜀ++;
				}
				if (range.Start > position)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Each copied cell's ᜁ grows by this sequence's size as it stood before the loop began.
	/// </summary>
	internal void CopyCells(CellSequence source, int offset)
	{
		int count = ᜆ();
		for (int i = 0; i < source.ᜆ(); i++)
		{
			CellData cell = (CellData)source.ᜊ(i);
			cell.ᜁ += count;
			int position = source.ᜇ(i);
			ᜀ(offset + position, cell);
		}
	}

	internal string ToText()
	{
		StringBuilder stringBuilder = new StringBuilder();
		int i = ᜆ();
		for (int j = 0; j < i; j++)
		{
			CellData cell = (CellData)ᜊ(j);
			stringBuilder.AppendFormat("{0} ({1}, {2}); ", ᜇ(j), cell.ᜁ, cell.ᜀ);
		}
		return stringBuilder.ToString();
	}
}
