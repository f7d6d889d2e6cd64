internal partial class BinaryExpression : NodeWalkerBase
{
	public BinaryExpression(OperatorNode A_0, ParseContext A_1, ValueKind A_2)
		: base(A_1, ResolveOperands(A_0.LeftChild(), A_0.RightChild(), A_1, A_2))
	{
		context = A_2;
		operatorKind = A_0.Priority;
	}

	public BinaryExpression(byte A_0, Expression A_1, Expression A_2, ParseContext A_3, ValueKind A_4)
		: base(A_3, ResolveOperands(A_1, A_2, A_3, A_4))
	{
		context = A_4;
		operatorKind = A_0;
	}

	private BinaryExpression(byte A_0, ParseContext A_1, ArrayRange A_2, ArrayRange A_3, ValueKind A_4)
		: base(A_1, new ArrayRange[2] { A_2, A_3 })
	{
		context = A_4;
		operatorKind = A_0;
	}

	/// <summary>
	/// Either operand may be null, leaving its slot null; later rewrites keep that null rather than
	/// failing.
	/// </summary>
	private static ArrayRange[] ResolveOperands(Expression A_0, Expression A_1, ParseContext A_2, ValueKind A_3)
	{
		ArrayRange[] array = new ArrayRange[2];
		if (A_0 != null)
		{
			array[0] = A_0.ToRange(A_2, A_3);
		}
		if (A_1 != null)
		{
			array[1] = A_1.ToRange(A_2, A_3);
		}
		return array;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override SlotKind Kind
	{
		get { return SlotKind.Area; }
	}

	public override ArrayRange GetRow(int A_0)
	{
		// A single-row node is already its own row; otherwise a new node is built from that row of
		// both operands.
		int num = RowCount;
		if (num == 1)
		{
			return this;
		}
		return new BinaryExpression(operatorKind, Source, (Children[0] != null) ? Children[0].GetRow(A_0) : null, (Children[1] != null) ? Children[1].GetRow(A_0) : null, context);
	}

	public override ArrayRange GetColumn(int A_0)
	{
		// A single-column node is already its own column; otherwise a new node is built from that
		// column of both operands.
		if (ColumnCount == 1)
		{
			return this;
		}
		return new BinaryExpression(operatorKind, Source, (Children[0] != null) ? Children[0].GetColumn(A_0) : null, (Children[1] != null) ? Children[1].GetColumn(A_0) : null, context);
	}
}
