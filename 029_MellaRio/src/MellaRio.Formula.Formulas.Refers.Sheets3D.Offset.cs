internal partial class ArrayFormula : NodeWalkerBase
{
  /// <summary>
  /// Initializes a new instance of the <see cref="ArrayFormula" /> class.
  /// </summary>
  /// <param name="function">The function call.</param>
  /// <param name="context">The parse context.</param>
  /// <param name="kind">The requested value kind.</param>
  public ArrayFormula(ArrayConstant function, ParseContext context, ValueKind kind): base(context, ArrayFormula.BuildOperands(function, context, kind))
  {
    // Any value kind that IsEmptyOrError accepts forces every operand to be sliced as a plain
    // value in CreateSubFormula.
    this.definition = function.Context3();
    this.expression = this.definition.GetExpression();
    this.forceValueKind = ArrayConstant.IsEmptyOrError(context, kind);
    bool inRow = true;
    this.paramInRow = inRow;
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="ArrayFormula" /> class.
  /// </summary>
  /// <param name="definition">The function definition.</param>
  /// <param name="context">The parse context.</param>
  /// <param name="operands">The operands.</param>
  /// <param name="paramInRow">if set to <c>true</c> [b parameter in row].</param>
  private ArrayFormula(FunctionDefinition definition, ParseContext context, ArrayRange[] operands, bool paramInRow): base(context, operands)
  {
    this.definition = definition;
    this.expression = definition.GetExpression();
    this.paramInRow = paramInRow;
  }

  private ArrayFormula(FunctionDefinition definition, ParseContext context, ArrayRange[] operands, bool paramInRow, bool forceValueKind): this(definition, context, operands, paramInRow)
  {
    this.forceValueKind = forceValueKind;
  }

  /// <summary>
  /// Fixes the range of the operands.
  /// </summary>
  /// <param name="function">The function call.</param>
  /// <param name="context">The parse context.</param>
  /// <param name="kind">The requested value kind.</param>
  /// <returns></returns>
  private static ArrayRange[] BuildOperands(ArrayConstant function, ParseContext context, ValueKind kind)
  {
    FunctionDefinition definition = function.Context3();
    Expression[] elements = function.Elements();
    ArrayRange[] operands = new ArrayRange[elements.Length];
    FunctionId functionId = definition.GetFunctionId();
    switch (functionId)
    {
      case FunctionId.Row:
        // ROW keeps only the first column of its reference, so an A1:C3 operand becomes A1:A3 and
        // the result runs down rows.
        operands[0] = TransformReferenceOperand(elements[0], context, true);
        break;
      case FunctionId.Column:
        // COLUMN keeps only the first row of its reference, so A1:C3 becomes A1:C1.
        operands[0] = TransformReferenceOperand(elements[0], context, false);
        break;
      case FunctionId.HLookup:
        // For lookups only the third argument, the row or column index, is transformed up front;
        // the loop below fills the other operands.
        operands[2] = TransformLookupOperand(elements[2], context, true);
        break;
      case FunctionId.VLookup:
        operands[2] = TransformLookupOperand(elements[2], context, false);
        break;
    }
    FunctionExpression functionExpression = definition.GetExpression();
    bool forceValue = ArrayConstant.IsEmptyOrError(context, kind);
    for (int i = 0; i < elements.Length; i++)
    {
      // Slots filled by the switch are kept, and absent arguments stay null, which Resolve and
      // ResolveShallow skip.
      if (operands[i] != null || elements[i] == null)
      {
        continue;
      }
      ValueKind parameterKind = functionExpression.GetParameterKind(i);
      // A value parameter is wrapped as a constant unless it is an OFFSET or INDIRECT call, whose
      // result is a reference and must still be expanded.
      if (parameterKind == ValueKind.Value && !IsReferenceFunction(elements[i]))
      {
        operands[i] = new ConstantExpression(elements[i]);
      }
      else
      {
        // forceValue is recomputed here because the constructor's field is not yet set while the
        // base constructor arguments are built.
        operands[i] = elements[i].ToRange(context, forceValue ? ValueKind.Value : parameterKind);
      }
    }
    return operands;
  }

  /// <summary>
  /// Gets the kind of the node.
  /// </summary>
  public override SlotKind Kind
  {
    get
    {
      return SlotKind.Function;
    }
  }

  /// <summary>
  /// Copies the operands.
  /// </summary>
  /// <param name="row">The row.</param>
  /// <param name="col">The col.</param>
  /// <param name="owner">The owner link.</param>
  /// <returns></returns>
  protected override Expression CreateValue(int row, int col, OwnershipLink owner)
  {
    Expression[] values = new Expression[this.Children.Length];
    for (int i = 0; i < values.Length; i++)
    {
      // Each operand is cut down to the single cell at row and col, using the same value kind rule
      // as BuildOperands.
      values[i] = FormulaEvaluator5.SliceValue(this.Children[i], this.Source, this.forceValueKind ? ValueKind.Value : this.expression.GetParameterKind(i), row, col);
    }
    ArrayConstant result = new ArrayConstant(this.definition);
    result.SetElements(values);
    result.SetOwner(owner);
    return result;
  }

  /// <summary>
  /// Copies the operands.
  /// </summary>
  /// <param name="operands">The new operands.</param>
  /// <param name="owner">The owner link.</param>
  /// <returns>
  /// Copies the specified object
  /// </returns>
  protected override Expression Combine(Expression[] operands, OwnershipLink owner)
  {
    ArrayConstant result = new ArrayConstant(this.definition);
    if (operands == null)
    {
      // The empty operand array is created once and reused by every later call with null operands.
      if (this.defaultOperands == null)
      {
        this.defaultOperands = new Expression[this.Children.Length];
      }
      operands = this.defaultOperands;
    }
    result.SetElements(operands);
    result.SetOwner(owner);
    return result;
  }

  /// <summary>
  /// Gets the row at the specified index.
  /// </summary>
  /// <param name="index">The row index.</param>
  /// <returns></returns>
  public override ArrayRange GetRow(int index)
  {
    // A single-row formula is already its own row, so no new instance is built.
    if (this.RowCount == 1)
    {
      return this;
    }
    ArrayRange[] ranges = new ArrayRange[this.Children.Length];
    for (int i = 0; i < ranges.Length; i++)
    {
      if (this.Children[i] != null)
      {
        ranges[i] = this.Children[i].GetRow(index);
      }
    }
    // The sliced copy keeps the same definition, paramInRow and forceValueKind; only the operands change.
    return new ArrayFormula(this.definition, this.Source, ranges, this.paramInRow, this.forceValueKind);
  }

  /// <summary>
  /// Gets the column at the specified index.
  /// </summary>
  /// <param name="index">The column index.</param>
  /// <returns></returns>
  public override ArrayRange GetColumn(int index)
  {
    // A single-column formula is already its own column, so no new instance is built.
    if (this.ColumnCount == 1)
    {
      return this;
    }
    ArrayRange[] ranges = new ArrayRange[this.Children.Length];
    for (int i = 0; i < ranges.Length; i++)
    {
      if (this.Children[i] != null)
      {
        ranges[i] = this.Children[i].GetColumn(index);
      }
    }
    return new ArrayFormula(this.definition, this.Source, ranges, this.paramInRow, this.forceValueKind);
  }

  /// <summary>
  /// Determines whether the specified token is a call of a function that returns a reference.
  /// </summary>
  /// <param name="token">The token.</param>
  /// <returns>
  /// <c>true</c> if it is such a call; otherwise, <c>false</c>.
  /// </returns>
  private static bool IsReferenceFunction(Expression token)
  {
    if (token.GetValueKind() != SlotKind.Function)
    {
      return false;
    }
    // The cast holds because only ArrayConstant nodes report the Function kind in this walker.
    FunctionId functionId = ((ArrayConstant)token).Context3().GetFunctionId();
    return functionId == FunctionId.Offset || functionId == FunctionId.Indirect;
  }

  /// <summary>
  /// Transforms the specified operand.
  /// </summary>
  /// <param name="operand">The operand.</param>
  /// <param name="context">The parse context.</param>
  /// <param name="isHorizontal">if set to <c>true</c> the lookup is horizontal.</param>
  /// <returns>
  /// Returns the transform result.
  /// </returns>
  private static ArrayRange TransformLookupOperand(Expression operand, ParseContext context, bool isHorizontal)
  {
    if (operand == null)
    {
      // A missing lookup index gives a value error, while a missing ROW or COLUMN argument gives a
      // reference error.
      return new ConstantExpression(ErrorPtg.ValueError);
    }
    // References pass through unchanged; only inline arrays are reshaped below.
    ArrayRange range = operand.ToRange(context, ValueKind.One);
    if (range.IsReference())
    {
      return range;
    }
    if (range.ColumnCount <= 1)
    {
      // A single-column array is kept for HLOOKUP, or when it is one cell; for VLOOKUP with
      // several rows only the first element is used.
      if (isHorizontal || range.RowCount <= 1)
      {
        return range;
      }
      return new ConstantExpression(range.Resolve(0, 0));
    }
    // A single-row array is kept for VLOOKUP; for HLOOKUP only its first element is used.
    if (range.RowCount <= 1)
    {
      if (!isHorizontal)
      {
        return range;
      }
      return new ConstantExpression(range.Resolve(0, 0));
    }
    // An array with more than one row and more than one column cannot act as an index list.
    return new ConstantExpression(ErrorPtg.RefError);
  }

  /// <summary>
  /// Transforms the specified operand.
  /// </summary>
  /// <param name="operand">The operand.</param>
  /// <param name="context">The parse context.</param>
  /// <param name="isRowFunction">if set to <c>true</c> the first column is taken, otherwise the first row.</param>
  /// <returns>
  /// Returns the transform result.
  /// </returns>
  private static ArrayRange TransformReferenceOperand(Expression operand, ParseContext context, bool isRowFunction)
  {
    if (operand == null)
    {
      return new ConstantExpression(ErrorPtg.RefError);
    }
    if (isRowFunction)
    {
      return operand.ToRange(context, ValueKind.Zero).GetColumn(0);
    }
    return operand.ToRange(context, ValueKind.Zero).GetRow(0);
  }
}
