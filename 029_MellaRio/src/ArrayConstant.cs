/*
 * Represents a function call inside a formula. It holds the called FunctionDefinition and its
 * argument nodes, and checks the argument count against the definition's token limits whenever
 * arguments are set. It can also write the call back out as text. GetMode and CreateCursor decide
 * whether the call is evaluated as an array. That happens either because the definition's default
 * mode is Array, or because an argument resolves to an array at a position the definition does not
 * declare as Array. IsSameAs and Intersect compare or search through the argument nodes.
 */
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Text;

internal class ArrayConstant : ScopedNodeBase
{
	/// <summary>
	/// The called function, set once by the constructor and returned by both Owner and Value.
	/// </summary>
	private FunctionDefinition memberFunction;

	/// <summary>
	/// Argument nodes in call order, and individual entries may be null. The field is null when
	/// there are no arguments, because SetItems turns an empty array into null.
	/// </summary>
	private IRangeFormatter[] arguments;

	public ArrayConstant(FunctionDefinition function)
	{
		memberFunction = function;
	}

	public FunctionDefinition Owner()
	{
		return memberFunction;
	}

	public override SlotKind Items()
	{
		return SlotKind.Function;
	}

	public override object Value()
	{
		return memberFunction;
	}

	/// <summary>
	/// The definition's default mode is returned unless there is at least one argument and
	/// HasArrayArgument finds one that resolves to an array; only then is the call promoted to
	/// Array.
	/// </summary>
	public override OperandKind GetMode(FormulaCell cell)
	{
		BitSource tokens = memberFunction.Tokens();
		OperandKind mode = ((IAttachmentList)tokens).DefaultMode();
		if (mode == OperandKind.Array)
		{
			return mode;
		}
		if (arguments == null || arguments.Length <= 0 || !HasArrayArgument(cell))
		{
			return mode;
		}
		return OperandKind.Array;
	}

	/// <summary>
	/// Positions declared Array already expect arrays, so they never promote the call. For example,
	/// with arguments (A, B) where position 0 is declared Array, only B is asked for its mode.
	/// </summary>
	private bool HasArrayArgument(FormulaCell cell)
	{
		BitSource tokens = memberFunction.Tokens();
		for (int i = 0; i < arguments.Length; i++)
		{
			IRangeFormatter argument = arguments[i];
			if (argument == null)
			{
				continue;
			}
			if (tokens.DetailAt(i) == OperandKind.Array)
			{
				continue;
			}
			if (argument.ResolveMode(cell) == OperandKind.Array)
			{
				return true;
			}
		}
		return false;
	}

	public override byte Root()
	{
		if (memberFunction.Tokens().IsScaled())
		{
			return 33;
		}
		return 34;
	}

	public int Count()
	{
		if (arguments != null)
		{
			return arguments.Length;
		}
		return 0;
	}

	public IRangeFormatter[] Items3()
	{
		return arguments;
	}

	/// <summary>
	/// An empty array is stored as null, so Count, GetMode and AppendTo2 treat it as no arguments.
	/// Otherwise the count must lie between Height as the minimum and Width as the maximum, or a
	/// CriteriaException with ArgumentCount is thrown. For example, with Height 1 and Width 3, two
	/// arguments pass and four throw.
	/// </summary>
	public void SetItems(IRangeFormatter[] items)
	{
		if (items != null && items.Length < 1)
		{
			items = null;
		}
		arguments = items;
		if (items == null)
		{
			return;
		}
		BitSource tokens = memberFunction.Tokens();
		if (items.Length > tokens.Width())
		{
			throw new CriteriaException(StatusCode.ArgumentCount, string.Concat(RecordTableEnumerator.b("", 0), memberFunction.Name()));
		}
		if (items.Length < tokens.Height())
		{
			throw new CriteriaException(StatusCode.ArgumentCount, string.Concat(RecordTableEnumerator.b("", 0), memberFunction.Name()));
		}
	}

	public override void AppendTo2(StringBuilder builder, FormulaCell cell)
	{
		builder.Append(memberFunction.Name());
		builder.Append('(');
		// A null argument still gets a separator, so its slot stays empty in the text. The final
		// separator is then cut by shortening the builder one character, so (A, null, B) is
		// written as Name(A,,B).
		if (arguments != null && arguments.Length > 0)
		{
			char separator;
			// The Localized format separates arguments with ';'. Any other format, and a null
			// cell, use ','.
			if (cell != null && cell.Format() == BuiltinFormat.Localized)
			{
				separator = ';';
			}
			else
			{
				separator = ',';
			}
			IRangeFormatter[] items = arguments;
			for (int i = 0; i < items.Length; i++)
			{
				IRangeFormatter argument = items[i];
				if (argument != null)
				{
					argument.AppendTo(builder, cell);
				}
				builder.Append(separator);
			}
			builder.Length = builder.Length - 1;
		}
		builder.Append(')');
	}

	protected override IRangeFormatter GetDefault(FormulaCell cell)
	{
		return null;
	}

	/// <summary>
	/// Rand always yields an empty cursor bound to this node. A call gets a ChildResolver only when
	/// the function is not Offset, the definition's default mode is not Array, it has arguments,
	/// and either IsSatisfied holds or an argument promotes to array. Otherwise the node is bound
	/// and the bound value opens the cursor; a null binding gives an empty cursor with no node.
	/// </summary>
	public override IRowCollection CreateCursor(FormulaCell cell, OperandKind kind)
	{
		ErrorCode2 id = memberFunction.Id();
		if (id == ErrorCode2.Rand)
		{
			return new EmptyCursor(this);
		}
		if (id != ErrorCode2.Offset
			&& ((IAttachmentList)memberFunction.Tokens()).DefaultMode() != OperandKind.Array
			&& arguments != null
			&& arguments.Length > 0
			&& (IsSatisfied(cell, kind) || HasArrayArgument(cell)))
		{
			return new ChildResolver(this, cell, kind);
		}
		IRangeFormatter value = Bind(cell);
		if (value == null)
		{
			return new EmptyCursor((IRangeFormatter)null);
		}
		return value.OpenCursor(cell, kind);
	}

	/// <summary>
	/// When the cell reports no items, only Array mode is accepted; otherwise any kind passes.
	/// </summary>
	internal static bool IsSatisfied(FormulaCell cell, OperandKind kind)
	{
		if (!cell.HasItems())
		{
			return kind == OperandKind.Array;
		}
		return true;
	}

	/// <summary>
	/// The cast assumes that a DataType of Function means the other node is an ArrayConstant. Two
	/// calls are then equal when the function names match and the argument sequences are equal.
	/// </summary>
	public override bool IsSameAs(IRangeFormatter other)
	{
		if (other.DataType() != SlotKind.Function)
		{
			return false;
		}
		ArrayConstant constant = (ArrayConstant)other;
		if (memberFunction.Name() != constant.memberFunction.Name())
		{
			return false;
		}
		return FormulaHelpers.SequenceEquals(arguments, constant.arguments);
	}

	/// <summary>
	/// Returns this node if it matches other. Otherwise it returns the first non-null result from
	/// asking each non-null argument in order, or null.
	/// </summary>
	public override IRangeFormatter Intersect(IRangeFormatter other)
	{
		if (((NodeBase)this).Matches(other))
		{
			return this;
		}
		if (arguments == null || arguments.Length <= 0)
		{
			return null;
		}
		for (int i = 0; i < arguments.Length; i++)
		{
			if (arguments[i] == null)
			{
				continue;
			}
			IRangeFormatter found = arguments[i].Parent(other);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}
}
