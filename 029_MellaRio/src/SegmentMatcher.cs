/// <summary>
/// Combines two reference operands with a subclass-defined operation. Both operands are simplified
/// first, and the left one's error wins over the right one's. A lone reference operand is returned
/// unchanged. Two references must share a sheet and workbook before Evaluate runs; otherwise the
/// result is a reference error. Evaluate gets the first reference's range, or null when it has
/// none.
/// </summary>
internal abstract class SegmentMatcher : ExpressionBase
{
	protected abstract Operand Evaluate(CellReference first, CellReference second, CellRange3 range, ParseContext context);
	protected override Operand Compute(ParseContext context)
	{
		Operand left = GetLeft();
		Operand right = GetRight();
		if (left != null)
		{
			left = left.Simplify(context);
			if (left != null && left.GetNodeKind() == NodeKind5.Error)
				return left;
		}
		if (right != null)
		{
			right = right.Simplify(context);
			if (right != null && right.GetNodeKind() == NodeKind5.Error)
				return right;
		}
		if (left == null)
		{
			if (right == null)
				return null;
			if (right.GetNodeKind() == NodeKind5.Reference)
				return right;
			else
				return ErrorValue.ValueError;
		}
		if (right == null)
		{
			if (left.GetNodeKind() == NodeKind5.Reference)
				return left;
			else
				return ErrorValue.ValueError;
		}
		if (left.GetNodeKind() != NodeKind5.Reference || right.GetNodeKind() != NodeKind5.Reference)
			return ErrorValue.ValueError;
		CellReference first = ((ReferenceFormula)left).Context();
		CellReference second = ((ReferenceFormula)right).Context();
		CellRange3 range = first.GetRange();
		// With no range on the first reference, only the second's range is checked against the
		// context's sheet and workbook. Evaluate still receives null.
		if (range == null)
		{
			range = second.GetRange();
			if (range != null && (range.SheetIndex != context.GetSheetIndex() || range.Workbook != context.Workbook))
				return ErrorValue.RefError;
			return Evaluate(first, second, null, context);
		}
		// The first range is checked against the second's range or, failing that, the context.
		if (second.GetRange() == null)
		{
			if (range.SheetIndex != context.GetSheetIndex() || range.Workbook != context.Workbook)
				return ErrorValue.RefError;
		}
		else
		{
			if (range.SheetIndex != second.GetRange().SheetIndex || range.Workbook != second.GetRange().Workbook)
				return ErrorValue.RefError;
		}
		return Evaluate(first, second, range, context);
	}
	public override AreaTag ToArea(ParseContext context, ValueKind2 kind)
	{
		// A null simplified result yields no area.
		Operand simplified = Simplify(context);
		if (simplified != null)
			return simplified.ToArea(context, kind);
		else
			return null;
	}
	public override ValueKind2 GetValueKind(ParseContext context)
	{
		return 0;
	}
}
