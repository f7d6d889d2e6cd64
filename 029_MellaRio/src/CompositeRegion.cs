/*
 * Joins the ranges found under a reference token into one flat sequence of cells, so callers can
 * index or walk them as a single region. The constructor flattens the token tree through Collect.
 * Offsets keeps running totals of each child's Rank, which Locate, MoveTo and Start use to turn a
 * flat index into a child and a position inside it. Reset, MoveNext and Current form a cursor held
 * in current.
 */
using System.Collections;


internal class CompositeRegion : IRowCollection
{
	private readonly IRowCollection[] regions;

	/// <summary>
	/// Running totals of child Rank values: ranks 3 and 4 give [3, 7], so offsets[i] is one past
	/// the last flat index of child i.
	/// </summary>
	private readonly int[] offsets;

	/// <summary>
	/// Index of the child being walked; -1 before Reset and after MoveNext runs past the last
	/// child.
	/// </summary>
	private int current;

	public CompositeRegion(ReferenceToken token, FormulaEvaluationCell cell, OperandKind kind)
	{
		current = -1;
		ArrayList arrayList = new ArrayList();
		Collect(token.LeftChild(), cell, kind, arrayList);
		Collect(token.RightChild(), cell, kind, arrayList);
		// With no child of positive Rank, both arrays stay null; Count then reports 0, Locate
		// returns null and MoveTo returns false.
		if (arrayList.Count > 0)
		{
			int num = 0;
			regions = new IRowCollection[arrayList.Count];
			offsets = new int[regions.Length];
			for (int i = 0; i < regions.Length; i++)
			{
				regions[i] = (IRowCollection)arrayList[i];
				num += regions[i].Rank();
				offsets[i] = num;
			}
		}
		else
		{
			regions = null;
			offsets = null;
		}
	}

	public int Count
	{
		get
		{
			if (offsets != null)
			{
				return offsets[offsets.Length - 1];
			}
			return 0;
		}
	}

	public int Rank3
	{
		get
		{
			return 1;
		}
	}

	public int Rank
	{
		get
		{
			return Count;
		}
	}

	public bool IsComplete
	{
		get
		{
			return Rank < 2;
		}
	}

	public IRangeFormatter Locate(int row, int column)
	{
		if (offsets != null)
		{
			// A single child with exactly one cell answers every row with that cell.
			if (offsets.Length == 1 && offsets[0] == 1)
			{
				return regions[0].Locate(0, 0);
			}
			if (row >= offsets[offsets.Length - 1])
			{
				return null;
			}
			int i;
			// Finds the first child whose running total exceeds row; the bound check above keeps
			// this loop inside the array.
			for (i = 0; row >= offsets[i]; i++)
			{
			}
			int num = ((i <= 0) ? row : (row - offsets[i - 1]));
			// The remainder is split by the child's Rank3: with offsets [3, 7], row 5 picks child
			// 1 with remainder 2, and a Rank3 of 2 turns that into Locate(1, 0).
			return regions[i].Locate(num / regions[i].Rank3, num % regions[i].Rank3);
		}
		return null;
	}

	public SlotKind Kind
	{
		get
		{
			return SlotKind.Composite;
		}
	}

	/// <summary>
	/// Reset does not advance; the next MoveNext moves the first child onto its first cell.
	/// </summary>
	public void Reset()
	{
		if (regions != null)
		{
			current = 0;
			regions[0].Reset();
		}
	}

	public bool MoveTo(int row, int column)
	{
		// A positive column moves the flat index one past row.
		if (column > 0)
		{
			row++;
		}
		int num;
		// Like Locate, an empty union has no position to move to.
		if (offsets == null)
		{
			return false;
		}
		for (num = 0; num < offsets.Length && row >= offsets[num]; num++)
		{
		}
		// A row at or past Count leaves the cursor unchanged and reports no match.
		if (num >= offsets.Length)
		{
			return false;
		}
		int num2 = ((num <= 0) ? row : (row - offsets[num - 1]));
		current = num;
		regions[num].Reset();
		return regions[num].MoveTo(num2 / regions[num].Rank3, num2 % regions[num].Rank3);
	}

	public bool MoveNext()
	{
		if (current < 0)
		{
			return false;
		}
		if (regions[current].MoveNext())
		{
			return true;
		}
		// When a child runs out, the next one is reset and advanced, and true is returned without
		// checking that advance.
		current++;
		if (current >= regions.Length)
		{
			current = -1;
			return false;
		}
		regions[current].Reset();
		regions[current].MoveNext();
		return true;
	}

	public IRangeFormatter Current
	{
		get
		{
			if (current < 0)
			{
				return null;
			}
			return regions[current].Current();
		}
	}

	public int Start
	{
		get
		{
			if (current < 0)
			{
				return -1;
			}
			// Rebuilds the flat index from the child's own position, Start times Rank3 plus End,
			// then adds the totals of the children before it.
			int num = regions[current].Start * regions[current].Rank3 + regions[current].End;
			if (current > 0)
			{
				return offsets[current - 1] + num;
			}
			return num;
		}
	}

	public int End
	{
		get
		{
			return 0;
		}
	}

	public IRowCollection Slice(int row)
	{
		return new EmptyCursor(Locate(row, 0));
	}

	public IRowCollection Trim(int column)
	{
		return this;
	}

	public int FirstIndex
	{
		get
		{
			if (regions != null)
			{
				// Scans children from last to first and returns the first positive value of the
				// formula below, shifted by the totals of earlier children; -1 if none.
				for (int num = regions.Length - 1; num > -1; num--)
				{
					int i = regions[num].FirstIndex();
					if (i > -1)
					{
						i = (i + 1) * (regions[num].ColumnOffset + 1) - 1;
						if (i > 0)
						{
							if (num > 0)
							{
								return offsets[num - 1] + i;
							}
							return i;
						}
					}
				}
			}
			return -1;
		}
	}

	public int PreviousIndex
	{
		get
		{
			if (regions != null)
			{
				// Same search as FirstIndex but from the first child forward, built from the
				// child's PreviousIndex and NextIndex.
				for (int num = 0; num < regions.Length; num++)
				{
					int i = regions[num].FirstIndex();
					if (i > -1)
					{
						i = (regions[num].PreviousIndex() + 1) * (regions[num].NextIndex() + 1) - 1;
						if (i > 0)
						{
							if (num > 0)
							{
								return offsets[num - 1] + i;
							}
							return i;
						}
					}
				}
			}
			return -1;
		}
	}

	public int ColumnOffset
	{
		get
		{
			return 0;
		}
	}

	public int NextIndex
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	/// Walks the token tree depth first, left before right, so children keep reference order;
	/// TokenCode 16 nodes are split as ReferenceToken, others add their rows only when Rank is
	/// positive.
	/// </summary>
	private void Collect(IRangeFormatter token, FormulaEvaluationCell cell, OperandKind kind, ArrayList list)
	{
		if (token != null)
		{
			ReferenceToken reference = ((token.TokenCode != 16) ? null : ((ReferenceToken)token));
			if (reference != null)
			{
				Collect(reference.LeftChild(), cell, kind, list);
				Collect(reference.RightChild(), cell, kind, list);
				return;
			}
			IRowCollection rows = token.GetRows(cell, kind);
			if (rows.Rank() > 0)
			{
				list.Add(rows);
			}
		}
	}
}
