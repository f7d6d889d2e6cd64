/// <summary>
/// Keeps an ownership link and a Cell3 for a node whose value comes from Compute. Simplify returns
/// the link's owner when the link is attached to the context. Otherwise it uses Compute without a
/// cell, or, with a cell, writes a record while the field is cleared and returns the cell's empty
/// value. The result is then attached to the link. GetElement slices this node's reference range at
/// the given row and column.
/// </summary>
internal abstract class PairNode : ExprNode
{
    protected abstract Expression Compute(ParseContext context);
    private OwnershipLink link;

    public override OwnershipLink Operand
    {
        get { return link; }
        set { link = value; }
    }
    private Cell3 cell;

    public override Cell3 CreateContext
    {
        get { return cell; }
    }

    public override bool AttachCell(Cell3 value)
    {
        cell = value;
        return true;
    }

    public override Expression GetElement(int row, int column, ParseContext context)
    {
        return FormulaEvaluator5.SliceValue(ToRange(context, ValueKind.Reference), context, ValueKind.Reference, row, column);
    }

    public override Expression Simplify(ParseContext context)
    {
        if (link != null && link.IsAttachedTo(context))
        {
            return link.Owner();
        }
        Expression result;
        if (cell == null)
        {
            result = Compute(context);
        }
        else
        {
            if (cell.IsSaveValid(context))
            {
                Cell3 saved = cell;
                cell = null;
                saved.WriteRecord(this, context, true);
                cell = saved;
            }
            result = cell.CreateEmptyValue(context);
        }
        if (link != null)
        {
            link.Attach(context, result);
        }
        return result;
    }
}
