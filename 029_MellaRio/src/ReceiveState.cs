/*
 * Mutable state with no behaviour; the four index fields start at -1, Completed starts empty and
 * Pending starts null.
 */
using System.Collections;

internal class ReceiveState
{
	internal CellRecord4 Request;

	internal int Position;

	internal ArrayList Pending;

	internal ArrayList Completed = new ArrayList();

	internal int LastIndex = -1;

	internal int StartIndex = -1;

	internal int ErrorIndex = -1;

	internal int TokenIndex = -1;
}
