/// <summary>
/// Tree node that passes its constructor arguments to the base, reports no multi-select, and
/// declares two child specs.
/// </summary>
internal class GroupRowNode : TreeNodeBase
{
    public GroupRowNode(TreeModel A_0, int A_1) : base(A_0, A_1)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsMultiSelect()
    {
        return false;
    }

    protected override ChildSpec[] CreateChildSpecs()
    {
        // The column spec is placed before the row spec.
        return new ChildSpec[]
        {
			new ColumnChildSpec(3, 10, srw, srv),
			new RowChildSpec(3, 1, srw, srv)
		};
    }
}
