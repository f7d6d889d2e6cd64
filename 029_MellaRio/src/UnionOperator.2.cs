/*
 * Implements the union operator, with token code 17. OnIntersectionWith returns an area token
 * covering the bounding box of both rectangles on the other operand's area, or #N/A when either
 * range is invalid. For example, columns 0–1 and 3–4 combine into 0–4, with rows combined the same
 * way.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal class UnionOperator : BinaryOperatorPtg
{
	public override byte GetTokenCode()
	{
		return 17;
	}

	public override void ToString(StringBuilder sb, ParseContext format)
	{
		const int textKey = 5;
		sb.Append(RecordTableEnumerator.b("", textKey));
	}

	public override int GetSize
	{
		get
		{
			return 1;
		}
	}

	protected override Expression OnIntersectionWith(AreaRange this_rect, AreaRange other_rect, Triplet other_area, ParseContext format)
	{
		if (this_rect.IsValidRange && other_rect.IsValidRange)
			return new AreaPtg2(new AreaRange(other_area, Math.Min(this_rect.IndexColumn, other_rect.IndexColumn), Math.Min(this_rect.FirstRow, other_rect.FirstRow), Math.Max(this_rect.LastColumn, other_rect.LastColumn), Math.Max(this_rect.LastRow, other_rect.LastRow)));
		return ErrorPtg.NotAvailableError;
	}
}
