using System;
using System.Runtime.CompilerServices;
using System.Text;

internal class MetafileCodec
{
	internal static byte[] Compress(byte[] data)
	{
		System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		// The final true leaves memoryStream open after the compression stream closes, so ToArray
		// still works.
		ZlibDataStream compressionStream = new ZlibDataStream(memoryStream, System.IO.Compression.CompressionMode.Compress, true);
		compressionStream.Write(data, 0, data.Length);
		// Closing flushes the last compressed block; reading the memory stream before this would
		// lose data.
		compressionStream.Close();
		data = memoryStream.ToArray();
		memoryStream.Close();
		return data;
	}

	internal static byte[] Decompress(bool addPlaceableHeader, bool addPictHeader, int width, int height, int unitsPerInch, byte[] data, int length)
	{
		System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
		ZlibDataStream compressionStream = new ZlibDataStream(stream, System.IO.Compression.CompressionMode.Decompress);
		int offset = 0;
		if (addPlaceableHeader)
		{
			offset = 22;
		}
		else if (addPictHeader)
		{
			// Leaves 512 zero bytes in front of the data; no header content is written into them.
			offset = 512;
		}
		byte[] array = new byte[offset + length];
		int read = compressionStream.Read(array, offset, length);
		// Read may return fewer bytes than asked, so keep filling until the buffer is full or the
		// stream reports -1.
		while (read != -1 && offset + read < array.Length)
		{
			offset += read;
			read = compressionStream.Read(array, offset, array.Length - offset);
		}
		if (addPlaceableHeader)
		{
			// The 22-byte placeable header is built in the bytes reserved ahead of the
			// decompressed data; the handle and reserved bytes stay zero.
			Array.Copy(BitConverter.GetBytes(2596720087u), 0, array, 0, 4);
			// Seeded so that XOR-ing in width, height and units gives the header checksum without
			// re-reading the magic words.
			ushort checksum = 22289;
			offset = 10;
			// Scales a 96-per-inch size to the header's units, rounded to nearest: width 192 at
			// 1440 units gives 2880.
			ushort value = (ushort)(width * unitsPerInch / 96f + 0.5);
			Array.Copy(BitConverter.GetBytes(value), 0, array, offset, 2);
			checksum ^= value;
			value = (ushort)(height * unitsPerInch / 96f + 0.5);
			Array.Copy(BitConverter.GetBytes(value), 0, array, offset + 2, 2);
			checksum ^= value;
			// Skips over the height written at offset 12, so the units field lands at 14.
			offset += 4;
			value = (ushort)unitsPerInch;
			Array.Copy(BitConverter.GetBytes(value), 0, array, offset, 2);
			checksum ^= value;
			offset += 2;
			// Skips the four reserved bytes; the checksum goes at offset 20, the last word of the
			// header.
			offset += 4;
			Array.Copy(BitConverter.GetBytes(checksum), 0, array, offset, 2);
		}
		return array;
	}
}
#if MELLARIO_EXPRNODE_TREE // OperatorNode, ChildNode: the ExprNode calc tree over ParseContext, reached by nothing built
internal abstract class OperatorNode : PairNode
{
	private Expression leftChild;

	private Expression rightChild;

	public abstract int Precedence { get; }

	public abstract void AppendSymbol(StringBuilder builder, ParseContext context);

	[SpecialName]
	public virtual bool IsUnary()
	{
		return false;
	}

	[SpecialName]
	public Expression LeftChild()
	{
		return leftChild;
	}

	/// <summary>
	/// With setParent false the child's parent link is left untouched.
	/// </summary>
	public void SetLeftChild(Expression child, bool setParent)
	{
		leftChild = child;
		if (setParent && child != null)
		{
			((ExprNode)child).Parent = this;
		}
	}

	[SpecialName]
	public Expression RightChild()
	{
		return rightChild;
	}

	public void SetRightChild(Expression child, bool setParent)
	{
		rightChild = child;
		if (setParent && child != null)
		{
			((ExprNode)child).Parent = this;
		}
	}

	[SpecialName]
	public bool HasChildren()
	{
		if (IsUnary())
		{
			if (leftChild != null)
			{
				return rightChild == null;
			}
			return rightChild != null;
		}
		if (leftChild == null)
		{
			return false;
		}
		return rightChild != null;
	}

	public override ValueKind Evaluate(ParseContext context)
	{
		Expression left = LeftChild();
		if (left != null && left.Evaluate(context) == ValueKind.Array)
		{
			return ValueKind.Array;
		}
		Expression right = RightChild();
		if (right != null && right.Evaluate(context) == ValueKind.Array)
		{
			return ValueKind.Array;
		}
		return ValueKind.Single;
	}

	public override void AppendTo(StringBuilder builder, ParseContext context)
	{
		if (leftChild != null)
		{
			leftChild.AppendTo(builder, context);
		}
		this.AppendSymbol(builder, context);
		if (rightChild != null)
		{
			rightChild.AppendTo(builder, context);
		}
	}

	public override SlotKind Kind
	{
		get { return SlotKind.Operator; }
	}

	public override object Value
	{
		get { return null; }
	}

	public override ArrayRange ToRange(ParseContext context, ValueKind kind)
	{
		// Array formulas or an array request always take the element-wise path with the node
		// unchanged.
		if (context.IsArrayFormula() || kind == ValueKind.Array)
		{
			return new BinaryExpression(this, context, kind);
		}
		Expression left = LeftChild();
		if (left != null && left.Evaluate(context) == ValueKind.Array)
		{
			Expression otherRight = RightChild();
			if (otherRight == null || otherRight.Evaluate(context) == ValueKind.Array)
			{
				return new BinaryExpression(this, context, kind);
			}
			// Only the scalar right side is normalized; the array side is kept as is for
			// element-wise evaluation.
			return new BinaryExpression(Priority, LeftChild(), otherRight.Normalize(context), context, kind);
		}
		Expression right = RightChild();
		if (right != null && right.Evaluate(context) == ValueKind.Array)
		{
			byte priority = Priority;
			Expression normalizedLeft = null;
			if (LeftChild() != null)
			{
				normalizedLeft = LeftChild().Normalize(context);
			}
			return new BinaryExpression(priority, normalizedLeft, right, context, kind);
		}
		// With no array operand the node is folded first; a null result evaluates as an empty
		// constant.
		Expression simplified = Simplify(context);
		if (simplified == null)
		{
			return new ConstantExpression((Expression)null);
		}
		return simplified.ToRange(context, kind);
	}

	/// <summary>
	/// Trees match by operator priority and recursively equal children; nulls must match on both
	/// sides.
	/// </summary>
	public override bool IsSame(Expression other)
	{
		if (other.Kind != SlotKind.Operator)
		{
			return false;
		}
		OperatorNode node = (OperatorNode)other;
		if (node.Priority != Priority)
		{
			return false;
		}
		if (leftChild != null)
		{
			if (node.leftChild == null || !node.leftChild.IsSame(leftChild))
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
			return node.rightChild != null && node.rightChild.IsSame(rightChild);
		}
		return node.rightChild == null;
	}

	/// <summary>
	/// Returns the first subtree equal to target, searching this node, then left, then right; null
	/// if none.
	/// </summary>
	public override Expression Merge(Expression target)
	{
		if (IsSame(target))
		{
			return this;
		}
		if (leftChild != null)
		{
			Expression found = leftChild.Merge(target);
			if (found != null)
			{
				return found;
			}
		}
		if (rightChild == null)
		{
			return null;
		}
		Expression foundRight = rightChild.Merge(target);
		if (foundRight != null)
		{
			return foundRight;
		}
		return null;
	}

	/// <summary>
	/// Must stay in step with Create(char): every character accepted here, except none, maps to a
	/// node there.
	/// </summary>
	public static bool IsSymbolChar(char c)
	{
		switch (c)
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
			return true;
		default:
			return false;
		}
	}

	public static OperatorNode Create(byte code)
	{
		switch (code)
		{
		case 3:
			return new AddOperator();
		case 4:
			return new SubtractOperator();
		case 5:
			return new MultiplyOperator();
		case 6:
			return new DivideOperator();
		case 7:
			return new PowerOperator();
		case 8:
			return new StringOperandToken();
		case 9:
			return new LessThanZeroToken();
		case 10:
			return new LessOrEqualZeroToken();
		case 11:
			return new EqualZeroToken();
		case 12:
			return new GreaterOrEqualZeroToken();
		case 13:
			return new GreaterThanZeroToken();
		case 14:
			return new NotEqualZeroToken();
		case 15:
			return new IntersectionOperator();
		case 16:
			return new NameToken();
		case 17:
			return new UnionOperator();
		case 18:
			return new UnaryPlusOperator();
		case 19:
			return new UnaryMinusOperator();
		case 20:
			return new PercentOperator();
		case 21:
			return new ParenthesisToken();
		default:
			return null;
		}
	}

	public static OperatorNode Create(char symbol)
	{
		switch (symbol)
		{
		case ' ':
			return new IntersectionOperator();
		case '%':
			return new PercentOperator();
		case '&':
			return new StringOperandToken();
		// Both parentheses map to the same node type.
		case '(':
		case ')':
			return new ParenthesisToken();
		case '*':
			return new MultiplyOperator();
		case '+':
			return new AddOperator();
		case ',':
			return new NameToken();
		case '-':
			return new SubtractOperator();
		case '/':
			return new DivideOperator();
		case ':':
			return new UnionOperator();
		case '<':
			return new LessThanZeroToken();
		case '=':
			return new EqualZeroToken();
		case '>':
			return new GreaterThanZeroToken();
		case '^':
			return new PowerOperator();
		default:
			return null;
		}
	}

	protected OperatorNode()
	{
	}
}
internal class ChildNode : RangeCursor
{
	internal Expression Target;

	internal int Position;

	internal int Length;

	internal ChildNode(CellRange7 range, Expression target)
		: base(range)
	{
		Target = target;
	}
}
#endif
