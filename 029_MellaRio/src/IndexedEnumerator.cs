/*
 * Enumerates a CellRunList's blocks by index, starting before the first item; Current returns null
 * outside the valid range instead of throwing.
 */
using System;
using System.Collections;


internal class IndexedEnumerator : IEnumerator
{
	internal IndexedEnumerator(CellRunList list)
	{
		runs = list;
		position = -1;
	}

	public bool MoveNext()
	{
		position++;
		return position < runs.Count;
	}


	object IEnumerator.Current
	{
		get
		{
			if (position < 0 || position >= runs.Count)
			{
				return null;
			}

			return runs.BlockAt(position);
		}
	}    


	public void Reset()
	{
		position = -1;
	}


	private CellRunList runs;

	private int position;

}
