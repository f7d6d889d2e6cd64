using System;
using System.Linq;
using System.Text;

internal abstract class Node : ScopedNodeBase
{
    private IRangeFormatter leftChild;

    private IRangeFormatter rightChild;

    public abstract int Precedence();

    public abstract void AppendOperator(StringBuilder builder,
        FormulaEvaluationCell cell);

    public virtual bool IsUnary()
    {
        return false;
    }

    public IRangeFormatter LeftChild()
    {
        return leftChild;
    }

    /// <summary>
    /// Passing attach as false stores the node without linking its parent. A null node is stored
    /// but never attached.
    /// </summary>
    public void SetLeftChild(IRangeFormatter node, bool attach)
    {
        leftChild = node;

        if (attach && node != null)
        {
            node.AttachParent(this);
        }
    }

    public IRangeFormatter RightChild()
    {
        return rightChild;
    }

    public void SetRightChild(IRangeFormatter node, bool attach)
    {
        rightChild = node;

        if (attach && node != null)
        {
            node.AttachParent(this);
        }
    }

    /// <summary>
    /// For a unary operator, this is true when exactly one child is set, whichever side it is on. A
    /// binary operator needs both children.
    /// </summary>
    public bool HasRightChild()
    {
        if (IsUnary())
        {
            if (leftChild != null)
            {
                return rightChild == null;
            }

            return rightChild != null;
        }

        if (leftChild != null)
        {
            return rightChild != null;
        }

        return false;
    }

    /// <summary>
    /// The result is an array when either child classifies as one, and a value otherwise, so an
    /// operator with no children counts as a value.
    /// </summary>
    public override OperandKind GetMode(FormulaEvaluationCell cell)
    {
        if (LeftChild() != null)
        {
            if (LeftChild().Classify(cell) == OperandKind.Array)
            {
                return OperandKind.Array;
            }
        }

        if (RightChild() != null)
        {
            if (RightChild().Classify(cell) == OperandKind.Array)
            {
                return OperandKind.Array;
            }
        }

        return OperandKind.Value;
    }

    /// <summary>
    /// Writes the children in order with the operator between them, so prefix and postfix forms
    /// come from whichever child is null.
    /// </summary>
    public override void AppendTo(StringBuilder builder, FormulaEvaluationCell cell)
    {
        if (leftChild != null)
        {
            leftChild.AppendTo(builder, cell);
        }

        AppendOperator(builder, cell);

        if (rightChild == null)
        {
            return;
        }

        rightChild.AppendTo(builder, cell);
    }

    public override SlotKind DataType()
    {
        return SlotKind.Operator;
    }

    public override object Value()
    {
        return null;
    }

    /// <summary>
    /// Keeps the operator node as a formula when the cell has items, in array mode, or when an
    /// operand classifies as an array. Otherwise the node binds to a single result and compiles
    /// that. When binding yields null, the result is an empty cursor over null.
    /// </summary>
    public override IRowCollection Compile(FormulaEvaluationCell cell,
        OperandKind mode)
    {
        if (cell.HasItems)
        {
            return new BinaryFormula(this, cell, mode);
        }

        if (mode == OperandKind.Array)
        {
            return new BinaryFormula(this, cell, mode);
        }

        IRangeFormatter operand = LeftChild();
        // Left operand is an array. If the right one is missing or is also an array, the node is
        // kept whole. Otherwise only the right operand is resolved, and the array side stays as it
        // is.
        if (operand != null && operand.Classify(cell) == OperandKind.Array)
        {
            operand = RightChild();
            if (operand == null || operand.Classify(cell) == OperandKind.Array)
            {
                return new BinaryFormula(this, cell, mode);
            }

            return new BinaryFormula(TokenCode(), LeftChild(),
                operand.ResolveOperand(cell), cell, mode);
        }

        operand = RightChild();
        // Only the right operand is an array here, so a present left operand is resolved while the
        // right is passed unchanged.
        if (operand != null && operand.Classify(cell) == OperandKind.Array)
        {
            byte code = TokenCode();
            IRangeFormatter resolvedLeft = null;
            if (LeftChild() != null)
            {
                resolvedLeft = LeftChild().ResolveOperand(cell);
            }

            return new BinaryFormula(code, resolvedLeft, operand, cell, mode);
        }

        IRangeFormatter bound = Bind(cell);
        if (bound == null)
        {
            return new EmptyCursor((IRangeFormatter)null);
        }

        return bound.Compile(cell, mode);
    }

    /// <summary>
    /// Two nodes match when their token codes are equal and their children match side by side. A
    /// child present on only one side makes them differ. The cast is sound only because every node
    /// reporting Operator derives from Node.
    /// </summary>
    public override bool IsSameAs(IRangeFormatter other)
    {
        if (other.DataType() != SlotKind.Operator)
        {
            return false;
        }

        Node node = (Node)other;
        if (node.TokenCode() != TokenCode())
        {
            return false;
        }

        if (leftChild != null)
        {
            if (node.leftChild == null)
            {
                return false;
            }

            if (!node.leftChild.Intersect(leftChild))
            {
                return false;
            }
        }
        else if (node.leftChild != null)
        {
            return false;
        }

        if (rightChild != null)
        {
            if (node.rightChild == null)
            {
                return false;
            }

            return node.rightChild.Intersect(rightChild);
        }

        return node.rightChild == null;
    }

    /// <summary>
    /// Returns this node when it matches the target. Otherwise it returns the first match found
    /// under the left child, then under the right child, or null.
    /// </summary>
    public override IRangeFormatter Simplify(IRangeFormatter target)
    {
        if (IsSameAs(target))
        {
            return this;
        }

        if (leftChild != null)
        {
            IRangeFormatter found = leftChild.Parent(target);
            if (found != null)
            {
                return found;
            }
        }

        if (rightChild == null)
        {
            return null;
        }

        IRangeFormatter match = rightChild.Parent(target);
        if (match == null)
        {
            return null;
        }

        return match;
    }

    /// <summary>
    /// These are the same characters that FromSymbol maps, so for any character this returns true,
    /// FromSymbol returns a node.
    /// </summary>
    public static bool IsSymbolChar(char symbol)
    {
        switch (symbol)
        {
            case ' ':
            case '%':
            case '&':
            case '(':
            case ')':
            case '*':
            case '+':
            case ',':
            case '-':
            case '/':
            case ':':
            case '<':
            case '=':
            case '>':
            case '^':
                {
                    return true;
                }

            default:
                return false;
        }
    }
#if MELLARIO_EXPRNODE_TREE // FromCode, FromSymbol: named by nothing built; their operator/parenthesis tokens are bound to the ExprNode tree

    /// <summary>
    /// Unknown codes return null, so callers must check the result.
    /// </summary>
    public static Node FromCode(byte code)
    {
        switch (code)
        {
            case 3:
                {
                    return new AddToken();
                }

            case 4:
                {
                    return new SubtractToken();
                }

            case 5:
                {
                    return new MultiplyToken();
                }

            case 6:
                {
                    return new DivideToken();
                }

            case 7:
                {
                    return new PowerToken();
                }

            case 8:
                {
                    return new ConcatOperatorToken();
                }

            case 9:
                {
                    return new LessThanToken();
                }

            case 10:
                {
                    return new LessOrEqualToken();
                }

            case 11:
                {
                    return new EqualToken();
                }

            case 12:
                {
                    return new GreaterOrEqualToken();
                }

            case 13:
                {
                    return new GreaterThanToken();
                }

            case 14:
                {
                    return new NotEqualToken();
                }

            case 15:
                {
                    return new IntersectionOperator();
                }

            case 16:
                {
                    return new ReferenceToken();
                }

            case 17:
                {
                    return new UnionOperator();
                }

            case 18:
                {
                    return new UnaryPlusToken();
                }

            case 19:
                {
                    return new UnaryMinusToken();
                }

            case 20:
                {
                    return new PercentToken();
                }

            case 21:
                {
                    return new ParenthesisToken();
                }

            default:
                return null;
        }
    }

    /// <summary>
    /// One character can stand for more than one operator. '+' and '-' always give the binary
    /// forms, and '(' and ')' give the same node. Codes 10, 12, 14, 18, 19 have no single-character
    /// form.
    /// </summary>
    public static Node FromSymbol(char symbol)
    {
        switch (symbol)
        {
            case ' ':
                {
                    return new IntersectionOperator();
                }

            case '%':
                {
                    return new PercentToken();
                }

            case '&':
                {
                    return new ConcatOperatorToken();
                }

            case '(':
            case ')':
                {
                    return new ParenthesisToken();
                }

            case '*':
                {
                    return new MultiplyToken();
                }

            case '+':
                {
                    return new AddToken();
                }

            case ',':
                {
                    return new ReferenceToken();
                }

            case '-':
                {
                    return new SubtractToken();
                }

            case '/':
                {
                    return new DivideToken();
                }

            case ':':
                {
                    return new UnionOperator();
                }

            case '<':
                {
                    return new LessThanToken();
                }

            case '=':
                {
                    return new EqualToken();
                }

            case '>':
                {
                    return new GreaterThanToken();
                }

            case '^':
                {
                    return new PowerToken();
                }

            default:
                return null;
        }
    }
#endif

    protected Node()
    {
    }
}

internal abstract class ReducibleNode : Node
{
    protected abstract IRangeFormatter Combine(CellRange3 first,
        CellRange3 second, CellAddress address, FormulaEvaluationCell cell);

    /// <summary>
    /// Reduces both operands to references before combining them. An operand that binds to an error
    /// is returned at once, left first, so its error wins over any later check. A single present
    /// operand must be an area, or the result is a value error; when both are missing, null is
    /// returned.
    /// </summary>
    protected override IRangeFormatter Compute(FormulaEvaluationCell cell)
    {
        IRangeFormatter left = LeftChild();
        IRangeFormatter right = RightChild();

        if (left != null)
        {
            left = left.Bind(cell);
            if (left != null && left.DataType() == SlotKind.Error)
            {
                return left;
            }
        }

        if (right != null)
        {
            right = right.Bind(cell);
            if (right != null && right.DataType() == SlotKind.Error)
            {
                return right;
            }
        }

        if (left == null)
        {
            if (right == null)
            {
                return null;
            }

            if (right.DataType() != SlotKind.Area)
            {
                return ErrorToken.ValueError;
            }

            return right;
        }

        if (right == null)
        {
            if (left.DataType() != SlotKind.Area)
            {
                return ErrorToken.ValueError;
            }

            return left;
        }

        if (left.DataType() != SlotKind.Area)
        {
            return ErrorToken.ValueError;
        }

        if (right.DataType() != SlotKind.Area)
        {
            return ErrorToken.ValueError;
        }

        CellRange3 first = ((AreaReferenceToken)left).Area();
        CellRange3 second = ((AreaReferenceToken)right).Area();
        // The two areas may carry a key address. When only one carries it, that address must match
        // this cell's FormatVersion() column and Index row, or the result is a reference error.
        // When both carry one, the two must be equal.
        CellAddress address = first.Key();
        if (address == null)
        {
            address = second.Key();
            if (address != null)
            {
                if (address.ColumnIndex != cell.FormatVersion)
                {
                    return ErrorToken.RefError;
                }

                if (address.RowIndex != cell.Index)
                {
                    return ErrorToken.RefError;
                }

                // The key on the second area only served the check above. Combine is passed a null
                // address unless the first area carries one.
                address = null;
            }
        }
        else if (second.Key() == null)
        {
            if (address.ColumnIndex != cell.FormatVersion)
            {
                return ErrorToken.RefError;
            }

            if (address.RowIndex != cell.Index)
            {
                return ErrorToken.RefError;
            }
        }
        else
        {
            // Both areas carry a key, so column and row must agree exactly. For example, keys
            // (2,5) and (2,6) give a reference error.
            if (address.ColumnIndex != second.Key().ColumnIndex)
            {
                return ErrorToken.RefError;
            }

            if (address.RowIndex != second.Key().RowIndex)
            {
                return ErrorToken.RefError;
            }
        }

        return Combine(first, second, address, cell);
    }

    /// <summary>
    /// Unlike the base Compile, a null binding returns null here rather than an empty cursor.
    /// </summary>
    public override IRowCollection Compile(FormulaEvaluationCell cell, OperandKind mode)
    {
        IRangeFormatter bound = Bind(cell);
        if (bound == null)
        {
            return null;
        }

        return bound.Compile(cell, mode);
    }

    /// <summary>
    /// Area operators always yield a reference, whatever their operands are.
    /// </summary>
    public override OperandKind GetMode(FormulaEvaluationCell cell)
    {
        return OperandKind.Reference;
    }

    protected ReducibleNode()
    {
    }
}

/// <summary>
/// Links a bound node to the range it covers. The start and end offsets are left for callers to
/// set.
/// </summary>
internal class NodeBinding : CellRegion
{
    internal IRangeFormatter target;

    internal int startOffset;

    internal int endOffset;

    internal NodeBinding(RangeBounds bounds, IRangeFormatter node)
        : base(bounds)
    {
        target = node;
    }
}
