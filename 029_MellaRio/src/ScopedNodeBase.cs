/// <summary>
/// Node base that holds a handler binding and a Cell link. Bind returns the binding's handler when
/// it is enabled for the cell; otherwise the result comes from Compute, or from the link's empty
/// value when a link is set, with the link detached during a committed write. The result is then
/// reported to the binding. ElementAt reads one position from the node's rows as a reference.
/// </summary>
internal abstract class ScopedNodeBase : NodeBase
{
    private HandlerBinding binding;
    private Cell link;

    protected abstract IRangeFormatter Compute(FormulaEvaluationCell cell);

    public override HandlerBinding Items()
    {
        return binding;
    }

    public override void SetItems(HandlerBinding value)
    {
        binding = value;
    }

    public override Cell CreateLink()
    {
        return link;
    }

    public override bool SetLink(Cell value)
    {
        link = value;
        return true;
    }

    public override IRangeFormatter ElementAt(int row, int column, FormulaEvaluationCell cell)
    {
        return FormulaHelpers.ReadSlice(GetRows(cell, OperandKind.Reference), cell, OperandKind.Reference, row, column);
    }

    public override IRangeFormatter Bind(FormulaEvaluationCell cell)
    {
        if (binding != null && binding.IsEnabledFor(cell))
        {
            return binding.Handler();
        }

        IRangeFormatter result;
        if (link == null)
        {
            result = Compute(cell);
        }
        else
        {
            if (link.Commit(cell))
            {
                Cell saved = link;
                link = null;
                saved.WriteValue(this, cell, true);
                link = saved;
            }

            result = link.CreateEmptyValue(cell);
        }

        if (binding != null)
        {
            binding.Bind(cell, result);
        }

        return result;
    }

    protected ScopedNodeBase()
    {

    }
}
