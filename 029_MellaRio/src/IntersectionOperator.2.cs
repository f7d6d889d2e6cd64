/*
 * Implements the space-style intersection operator, with token code 15. OnIntersectionWith returns
 * the overlap of two rectangles as a new area token on the other operand's sheet area. If that
 * area's Minor and Build differ it returns #N/A, and if the rectangles do not overlap it returns
 * the value error.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 0282
internal class IntersectionOperator : BinaryOperatorPtg
{
	public override byte GetTokenCode()
	{
		return 15;
	}

	public override void ToString(StringBuilder sb, ParseContext format)
	{
		const int textKey = 14;
		sb.Append(RecordTableEnumerator.b("", textKey));
	}

	public override int GetSize
	{
		get
		{
			return 5;
		}
	}

	protected override Expression OnIntersectionWith(AreaRange this_rect, AreaRange other_rect, Triplet other_area, ParseContext format)
	{
		if (other_area != null && other_area.Minor != other_area.Build)
			return ErrorPtg.NotAvailableError;

		// Overlap example: columns 2–5 and 4–8 give left 4 and right 5; columns 2–3 and 5–6 give
		// left 5 > right 3, so the result is the value error.
		int left = Math.Max(this_rect.IndexColumn, other_rect.IndexColumn);
		int right = Math.Min(this_rect.LastColumn, other_rect.LastColumn);
		if (left > right)
			return ErrorPtg.ValueError;

		int top = Math.Max(this_rect.FirstRow, other_rect.FirstRow);
		int bottom = Math.Min(this_rect.LastRow, other_rect.LastRow);
		if (top > bottom)
			return ErrorPtg.ValueError;

		return new AreaPtg2(new AreaRange(other_area, left, top, right, bottom));
	}
}
