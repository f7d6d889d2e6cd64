/*
 * Turns the most recently recorded operand positions into a comma-separated list in aybr, sized by
 * the byte at offset, then drops those positions.
 */
using System.Collections;

internal partial class FormulaDecoder2
{
	private void AppendReferenceList(byte[] data, int offset, ArrayList positions)
	{
		int count = data[offset] - 1;
		// Commas go in from the last position backwards so earlier positions stay valid; a byte of
		// 4 gives three items and two commas.
		for (int i = 1; i < count; i++)
		{
			int separatorPosition = (int)positions[positions.Count - i];
			aybr.Insert(separatorPosition, ',');
		}
		int startIndex = positions.Count - count;
		int insertPosition;
		// With no items, the current end of aybr is recorded instead.
		if (startIndex >= positions.Count)
		{
			insertPosition = aybr.Length;
			positions.Add(insertPosition);
		}
		else
		{
			insertPosition = (int)positions[startIndex];
		}
		aybr.Insert(insertPosition, "");
		if (count > 0)
		{
			positions.RemoveRange(positions.Count - data[offset] + 1, count);
		}
		aybr.Append("");
	}
}
