/*
 * Represents a reference inside a parsed formula, either to a defined name record or, when built
 * from a cell formula record, to an entry in the workbook's reference table. Simplify decodes the
 * target's token bytes through DecodeSimple and caches the result per record in the ParseContext.
 * It uses GetArrayDepth to decide whether to cache the reduced value, cache the unreduced one, or
 * mark the record volatile. Results then go either to an attached Cell3 through WriteRecord or
 * through a named-binding child context. The optional OwnershipLink memoizes Calculate for each
 * context.
 */
using System;
using System.Runtime.CompilerServices;

internal partial class IndexedReference : ExprNode
{
	/// <summary>
	/// Name references store a negative index, so position 0 becomes -1, and a negative position
	/// leaves index at 0; either way IsBound is false and GetFormulaBytes reads the NameRecord.
	/// </summary>
	public IndexedReference(NameRecord name, int position)
	{
		this.record = name;
		if (position > -1)
		{
			this.index = -position - 1;
		}
	}

	/// <summary>
	/// Position 0 gives index 1, so IsBound holds for any position of 0 or more, and DecodeSimple
	/// later reads References()[index - 1], which is the original position.
	/// </summary>
	public IndexedReference(CellRecord4 formulaRecord, int position)
	{
		this.index = position + 1;
		this.record = formulaRecord;
	}

	[SpecialName]
	public bool IsBound()
	{
		return this.index > 0;
	}

	[SpecialName]
	public override SlotKind KindCore()
	{
		return SlotKind.Name;
	}

	[SpecialName]
	public override object GetRecord()
	{
		return this.record;
	}

	/// <summary>
	/// Bound references always report Value; unbound names take the value kind of their cached or
	/// freshly parsed definition.
	/// </summary>
	public override ValueKind Evaluate3(ParseContext context)
	{
		if (this.IsBound())
		{
			return ValueKind.Value;
		}
		Expression definition = this.ParseDefinition(context);
		if (definition == null)
		{
			return ValueKind.Value;
		}
		return definition.GetValueKind(context);
	}

	[SpecialName]
	public override byte Operand()
	{
		// Any nonzero index, whether from a cell position or a name position, selects the first
		// code; only a name built with a negative position gets the second.
		if (this.index != 0)
		{
			return 57;
		}
		return 35;
	}

	[SpecialName]
	public override OwnershipLink Provider()
	{
		return this.link;
	}

	[SpecialName]
	public override void SetProvider(OwnershipLink value)
	{
		this.link = value;
	}

	[SpecialName]
	public override Cell3 Lookup()
	{
		return this.cell;
	}

	public override bool AttachCell(Cell3 value)
	{
		this.cell = value;
		return true;
	}

	public virtual Expression Calculate(ParseContext context)
	{
		// A link already attached to this context returns its stored result, so repeated calls in
		// one context skip re-evaluation.
		if (this.link != null && this.link.IsAttachedTo(context))
		{
			return this.link.Owner();
		}
		Expression result;
		if (this.cell != null)
		{
			if (this.cell.IsSaveValid(context))
			{
				// The cell field is cleared before the argument expressions run, so Simplify and
				// Reduce take their no-cell paths and the value is written only here; the field is
				// restored afterwards.
				Cell3 saved = this.cell;
				this.cell = null;
				saved.WriteRecord(this.Reduce(this.Simplify(context), context), context, true);
				this.cell = saved;
			}
			result = this.cell.CreateEmptyValue(context);
		}
		else
		{
			result = this.Reduce(this.Simplify(context), context);
			// Calculate is not called again on this same node when reduction returns it unchanged.
			if (result != null && result != this)
			{
				result = result.Calculate(context);
			}
		}
		if (this.link != null)
		{
			this.link.Attach(context, result);
		}
		return result;
	}

	public override Expression Simplify(ParseContext context)
	{
		// A cell that cannot save short-circuits to its empty value, with no cache lookup or
		// caching.
		if (this.cell != null && !this.cell.CanSave(context))
		{
			return this.cell.CreateEmptyValue(context);
		}
		Expression result = context.GetCachedValue(this.record);
		if (result != null)
		{
			// ErrorPtg.Empty is the cache marker for a definition that reduced to null, which
			// keeps it apart from an uncached record, reported as null.
			if (result == ErrorPtg.Empty)
			{
				result = null;
			}
		}
		else
		{
			result = this.DecodeSimple(context, true);
			if (result == null)
			{
				// Caching Invalid means a failed decode is not retried for this record in this
				// context.
				result = ErrorPtg.Invalid;
				context.SetCachedValue(this.record, result);
			}
			else if (!context.IsVolatile(this.record))
			{
				result = this.ApplyLocalSheet(result, context);
				// Depth 0 caches the reduced, sheet-adjusted value, or the Empty marker when that
				// is null; depth 1 caches the unreduced value; depth 2 marks the record volatile,
				// so later calls skip this block and decode again each time.
				switch (this.GetArrayDepth(context, result, ValueKind.Value))
				{
				case 0:
					result = this.ApplyLocalSheet(this.Reduce(result, context), context);
					if (result != null)
					{
						context.SetCachedValue(this.record, result);
					}
					else
					{
						context.SetCachedValue(this.record, ErrorPtg.Empty);
					}
					break;
				case 1:
					context.SetCachedValue(this.record, result);
					break;
				case 2:
					context.MarkVolatile(this.record);
					break;
				}
			}
		}
		// With a savable cell, the value is attached directly when the expression accepts the
		// cell; otherwise it is written through WriteRecord with the field cleared meanwhile.
		if (this.cell != null && this.cell.CanSave(context))
		{
			if (result != null)
			{
				result = this.Reduce(result, context);
			}
			if (result == null || !result.AttachCell(this.cell))
			{
				Cell3 saved = this.cell;
				this.cell = null;
				saved.WriteRecord(result, context, true);
				this.cell = saved;
			}
		}
		return result;
	}

	private Expression Reduce(Expression expression, ParseContext context)
	{
		// With a cell, the expression is written with the flag false into a named child context
		// that has the cell attached, and only the cell's empty value is returned.
		if (this.cell != null)
		{
			context = this.CreateContext(context);
			Cell3 saved = this.cell;
			this.cell = null;
			saved.WriteRecord(expression, context, false);
			this.cell = saved;
			return saved.CreateEmptyValue(context);
		}
		SlotKind kind = expression.Kind();
		// Binary and function nodes simplify in a named child context; other kinds use the
		// caller's context.
		if (kind == SlotKind.Binary || kind == SlotKind.Function)
		{
			context = this.CreateContext(context);
		}
		expression = expression.Simplify(context);
		return this.ApplyLocalSheet(expression, context);
	}

	private Expression ApplyLocalSheet(Expression expression, ParseContext context)
	{
		// Only area results of unbound names whose LocalSheet is positive are candidates for
		// rewriting.
		if (expression == null || expression.Kind() != SlotKind.Area || this.IsBound() || ((NameRecord)this.record).LocalSheet() <= 0)
		{
			return expression;
		}
		AreaRange area = ((AreaPtg2)expression).GetWorksheet();
		Triplet triplet = area.abdb();
		// Only triplets whose Minor and Build both equal 65534 and whose book is internal are
		// rewritten.
		if (triplet == null || triplet.Minor != 65534 || triplet.Build != 65534)
		{
			return expression;
		}
		if (context.Workbook().ExternalBooks()[triplet.Major].BookKind() != CellValueKind3.Internal)
		{
			return expression;
		}
		// A new AreaRange built from the original is changed, and a new AreaPtg2 wraps it.
		area = new AreaRange(area);
		// LocalSheet is one-based here: a value of 3 gives sheet 2, passed as both ends of the
		// sheet span in the current book.
		int sheet = ((NameRecord)this.record).LocalSheet() - 1;
		area.abda(context.GetSheetReference(context.CurrentBookIndex(), sheet, sheet));
		return new AreaPtg2(area);
	}

	private ParseContext CreateContext(ParseContext context)
	{
		// The settings below go on the new context, not on the caller's.
		ParseContext result = new ParseContext(context);
		if (this.cell != null)
		{
			this.cell.AttachTo(result);
		}
		result.ResultClass = 2;
		result.ArgumentClass = 2;
		result.Owner = this.record;
		result.Binding = BindingMode.Named;
		return result;
	}

	private Expression ParseDefinition(ParseContext context)
	{
		// A cached value is returned as is, even the Empty or Invalid marker; otherwise the tokens
		// are parsed with the last argument false and the result is not cached.
		Expression expression = context.GetCachedValue(this.record);
		if (expression == null)
		{
			return new FormulaDecoder2(context).ParseTokens(this.GetFormulaBytes(), 0, -1, false);
		}
		return expression;
	}

	public override ArrayRange ToRange(ParseContext context, ValueKind kind)
	{
		context = this.CreateContext(context);
		Expression expression = this.ApplyLocalSheet(this.Simplify(context), context);
		// A null definition becomes a constant range wrapping null.
		if (expression == null)
		{
			return new ConstantExpression((Expression)null);
		}
		return expression.ToRange(context, kind);
	}

	public override Expression GetElement(int row, int column, ParseContext context)
	{
		Expression expression = this.Simplify(context);
		if (expression == null)
		{
			return null;
		}
		return expression.GetElement(row, column, context);
	}

	private Expression DecodeSimple(ParseContext context, bool tolerant)
	{
		byte[] data = this.GetFormulaBytes();
		if (data == null)
		{
			return ErrorPtg.Invalid;
		}
		if (!this.IsBound())
		{
			return new FormulaDecoder2(this.CreateContext(context)).ParseTokens(this.GetFormulaBytes(), 0, -1, tolerant);
		}
		// For bound references, the token byte sits at offset 2 or 4, depending on UsesShortIndex.
		int offset = context.UsesShortIndex() ? 2 : 4;
		byte token = data[offset];
		switch (token)
		{
		case 28:
			return FormulaEvaluator5.FromInt(data[offset + 1]);
		case 58:
		case 90:
		case 122:
		{
			AreaRange reference = new AreaRange();
			reference.abda(context.GetSheetReference(context.Workbook().References()[this.index - 1].Major, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			reference.abdd(BitConverter.ToUInt16(data, offset + 5));
			// Only the low 14 bits (mask 16383) of the ushort at offset+7 are kept; its high byte,
			// data[offset+8], supplies two flags that are true when bit 128 or bit 64 is clear.
			reference.abdf(BitConverter.ToUInt16(data, offset + 7) & 16383);
			byte flags = data[offset + 8];
			reference.abdd((flags & 128) == 0);
			reference.abdh((flags & 64) == 0);
			reference.abdd();
			return new AreaPtg2(reference);
		}
		case 59:
		case 91:
		case 123:
		{
			AreaRange area = new AreaRange();
			area.abda(context.GetSheetReference(context.Workbook().References()[this.index - 1].Major, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
			area.abdd(BitConverter.ToUInt16(data, offset + 5));
			area.abda(BitConverter.ToUInt16(data, offset + 7));
			// The same masking applies to the ushorts at offset+9 and offset+11, whose high bytes
			// at offset+10 and offset+12 give four flags.
			area.abdf(BitConverter.ToUInt16(data, offset + 9) & 16383);
			area.abdh(BitConverter.ToUInt16(data, offset + 11) & 16383);
			byte flags = data[offset + 10];
			area.abdd((flags & 128) == 0);
			area.abdh((flags & 64) == 0);
			flags = data[offset + 12];
			area.abdf((flags & 128) == 0);
			area.abdc((flags & 64) == 0);
			return new AreaPtg2(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// Here the ushort at offset+1 indexes References() directly rather than through index
			// - 1.
			return new ErrorPtg(ErrorValue2.Ref, context.Workbook().References()[BitConverter.ToUInt16(data, offset + 1)]);
		default:
			return ErrorPtg.Invalid;
		}
	}

	[SpecialName]
	private byte[] GetFormulaBytes()
	{
		// A positive index means a cell record; zero or a negative index means a name record.
		if (this.index > 0)
		{
			return ((CellRecord4)this.record).GetFormulaData();
		}
		return ((NameRecord)this.record).GetFormulaData();
	}

	private int GetArrayDepth(ParseContext context, ValueKind kind)
	{
		Expression definition = this.ParseDefinition(context);
		if (definition == null)
		{
			return 0;
		}
		return this.GetArrayDepth(context, definition, kind);
	}

	/// <summary>
	/// Returns the largest depth among subexpressions, always 0, 1 or 2, and stops as soon as 2 is
	/// reached because no branch returns more.
	/// </summary>
	private int GetArrayDepth(ParseContext context, Expression expression, ValueKind kind)
	{
		switch (expression.Kind())
		{
		case SlotKind.Binary:
		{
			OperatorNode node = (OperatorNode)expression;
			int depth = 0;
			Expression child = node.LeftChild();
			if (child != null)
			{
				depth = Math.Max(this.GetArrayDepth(context, child, kind), depth);
				if (depth == 2)
				{
					return depth;
				}
			}
			child = node.RightChild();
			if (child != null)
			{
				depth = Math.Max(this.GetArrayDepth(context, child, kind), depth);
			}
			return depth;
		}
		case SlotKind.Array:
		{
			if (kind == ValueKind.Reference)
			{
				return 0;
			}
			Expression[][] rows = ((CellGrid)expression).Rows;
			// A 1x1 array counts as 0; two rows, or a first row with two elements, gives 1.
			if (rows.Length > 1 || rows[0].Length > 1)
			{
				return 1;
			}
			return 0;
		}
		case SlotKind.Function:
		{
			int depth = 0;
			ArrayConstant call = (ArrayConstant)expression;
			FunctionId id = call.Context3().Id();
			// These function ids start at depth 1 even when all their arguments give 0.
			if (id == FunctionId.Trend || id == FunctionId.Growth || id == FunctionId.Rand || id == FunctionId.RandBetween)
			{
				depth = 1;
			}
			FunctionExpression signature = call.Context3().Signature();
			Expression[] arguments = call.Elements();
			if (arguments == null)
			{
				return depth;
			}
			for (int i = 0; i < arguments.Length; i++)
			{
				if (arguments[i] == null)
				{
					continue;
				}
				// A Reference kind is passed down to every argument; otherwise each argument uses
				// its parameter kind from the signature.
				ValueKind argumentKind = kind == ValueKind.Reference ? kind : signature.GetParameterKind(i);
				depth = Math.Max(this.GetArrayDepth(context, arguments[i], argumentKind), depth);
				if (depth == 2)
				{
					return depth;
				}
			}
			return depth;
		}
		case SlotKind.Name:
			return ((IndexedReference)expression).GetArrayDepth(context, kind);
		case SlotKind.Area:
		{
			AreaRange area = ((AreaPtg2)expression).GetWorksheet();
			// Any of the four flags being false gives 2 whatever the kind, which makes Simplify
			// mark the name volatile.
			if (!area.abde() || !area.abdj() || !area.abdh() || !area.abdg())
			{
				return 2;
			}
			if (kind == ValueKind.Reference)
			{
				return 0;
			}
			if (area.abdm() > 1 || area.abda() > 1)
			{
				return 1;
			}
			return 0;
		}
		default:
			return 0;
		}
	}

	public override bool IsSame(Expression other)
	{
		// Two name nodes match only when they hold the same record instance.
		return other.Kind() == SlotKind.Name && this.record == ((IndexedReference)other).record;
	}
}
