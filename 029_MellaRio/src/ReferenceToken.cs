using System.Text;

internal class ReferenceToken : Node
{
    public override byte Root()
    {
        return 16;
    }

    public override void __n5feceb66ffc86f38d952786c(StringBuilder builder, FormulaCell cell)
    {
        builder.Append(cell.ListSeparator());
    }

    public override int __n5feceb66ffc86f38d952786c()
    {
        return 6;
    }

    public override IRangeFormatter Bind(FormulaCell cell)
    {
        return this;
    }

    protected override IRangeFormatter __n5feceb66ffc86f38d952786c(FormulaCell cell)
    {
        return this;
    }

    public override IRowCollection __n5feceb66ffc86f38d952786c(FormulaCell cell, OperandKind kind)
    {
        return new CompositeRegion(this, cell, kind);
    }

    public ReferenceToken()
    {
    }
}
