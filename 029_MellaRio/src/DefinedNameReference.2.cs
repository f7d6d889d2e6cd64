/*
 * Represents a reference to a defined name inside a formula tree and turns it into a value, range
 * or text. Local definitions are parsed by FormulaParser6, and external ones are decoded by
 * ParseFormula. Bind caches each result per source record on the evaluation cell, choosing the
 * caching form from the rank GetOperandRank computes. Calculate, Resolve and EvaluateOffset all
 * pass through Bind. When a resolver cell is attached, values are written into it, and the
 * resolver field is cleared around each write.
 */
using System;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class DefinedNameReference : NodeBase
{
	/// <summary>
	/// A sheetIndex of 0 or more is stored as -sheetIndex - 1, keeping nameIndex negative: sheet 0
	/// becomes -1 and sheet 3 becomes -4. A negative sheetIndex leaves nameIndex unassigned here.
	/// </summary>
	public DefinedNameReference(CellRecord record, int sheetIndex)
	{
		this.source = record;
		if (sheetIndex > -1)
		{
			this.nameIndex = -sheetIndex - 1;
		}
	}

	/// <summary>
	/// Stores externalIndex + 1, so index 0 becomes 1; lookups of the external sheet subtract 1
	/// again, and IsExternal relies on the value being positive.
	/// </summary>
	public DefinedNameReference(CellRecord3 record, int externalIndex)
	{
		this.nameIndex = externalIndex + 1;
		this.source = record;
	}

	public bool IsExternal()
	{
		return this.nameIndex > 0;
	}

	public override SlotKind DataType()
	{
		return SlotKind.Name;
	}

	public override object Value()
	{
		return this.source;
	}

	/// <summary>
	/// External names always report Value; local names take the mode of their definition, cached or
	/// freshly parsed.
	/// </summary>
	public override OperandKind Evaluate(FormulaEvaluationCell cell)
	{
		if (this.IsExternal())
		{
			return OperandKind.Value;
		}
		IRangeFormatter definition = this.ParseDefinition(cell);
		if (definition == null)
		{
			return OperandKind.Value;
		}
		return definition.GetMode(cell);
	}

	/// <summary>
	/// Only a nameIndex of exactly 0 yields 35; external and sheet-scoped references both yield 57.
	/// </summary>
	public override byte TokenCode()
	{
		if (this.nameIndex == 0)
		{
			return 35;
		}
		return 57;
	}

	public override HandlerBinding Owner()
	{
		return this.owner;
	}

	public override void SetOwner(HandlerBinding value)
	{
		this.owner = value;
	}

	public override Cell Resolver()
	{
		return this.resolver;
	}

	public override bool SetParent(Cell value)
	{
		this.resolver = value;
		return true;
	}

	/// <summary>
	/// An enabled owner short-circuits evaluation with its own handler; otherwise the computed
	/// result is handed to the owner's Bind before returning.
	/// </summary>
	public virtual IRangeFormatter Calculate(FormulaEvaluationCell cell)
	{
		if (this.owner != null && this.owner.IsEnabledFor(cell))
		{
			return this.owner.Handler();
		}
		IRangeFormatter result;
		if (this.resolver == null)
		{
			result = this.ResolveOperand(this.Bind(cell), cell);
			// The result is calculated further unless resolution returned this same node, which
			// would re-enter this method on itself.
			if (result != null && !ReferenceEquals(result, this))
			{
				result = result.Calculate(cell);
			}
		}
		else
		{
			// The resolver is cleared before the argument's Bind and ResolveOperand run, so they
			// take their direct path rather than writing into the resolver again. It is restored
			// afterwards, and the caller always gets the resolver's empty value.
			if (this.resolver.Commit(cell))
			{
				Cell saved = this.resolver;
				this.resolver = null;
				saved.WriteValue(this.ResolveOperand(this.Bind(cell), cell), cell, true);
				this.resolver = saved;
			}
			result = this.resolver.CreateEmptyValue(cell);
		}
		if (this.owner != null)
		{
			this.owner.Bind(cell, result);
		}
		return result;
	}

	public override IRangeFormatter Bind(FormulaEvaluationCell cell)
	{
		if (this.resolver != null && !this.resolver.IsReadable(cell))
		{
			return this.resolver.CreateEmptyValue(cell);
		}
		IRangeFormatter result = cell.GetCachedBlock(this.source);
		if (result == null)
		{
			// A null parse is cached as RefError so later lookups stop reparsing.
			result = this.ParseFormula(cell, true);
			if (result == null)
			{
				result = ErrorToken.RefError;
				cell.SetCachedBlock(this.source, result);
			}
			else if (!cell.ContainsCacheKey(this.source))
			{
				// The rank decides the caching. Rank 0 resolves now and caches the resolved value,
				// or Pending when that gave null. Rank 1 caches the unresolved token. Rank 2 only
				// registers the key, so each later Bind reparses and skips this block.
				result = this.AdjustSheetReference(result, cell);
				switch (this.GetOperandRank(cell, result, OperandKind.Value))
				{
					case 0:
						result = this.AdjustSheetReference(this.ResolveOperand(result, cell), cell);
						if (result != null)
						{
							cell.SetCachedBlock(this.source, result);
						}
						else
						{
							cell.SetCachedBlock(this.source, ErrorToken.Pending);
						}
						break;
					case 1:
						cell.SetCachedBlock(this.source, result);
						break;
					case 2:
						cell.AddCacheKey(this.source);
						break;
				}
			}
		}
		else if (ReferenceEquals(result, ErrorToken.Pending))
		{
			// Pending marks a resolution that produced null, so callers see null again.
			result = null;
		}
		if (this.resolver == null || !this.resolver.IsReadable(cell))
		{
			return result;
		}
		if (result != null)
		{
			result = this.ResolveOperand(result, cell);
		}
		// A value that accepts the resolver as parent is returned directly; a null or refusing
		// value is written into the resolver with the field cleared, so re-entry takes the
		// no-resolver path.
		if (result != null && result.SetParent(this.resolver))
		{
			return result;
		}
		Cell saved = this.resolver;
		this.resolver = null;
		saved.WriteValue(result, cell, true);
		this.resolver = saved;
		return result;
	}

	/// <summary>
	/// Without a resolver, Binary and Function operands bind in a derived context, other operands
	/// bind in the caller's cell, and areas then pass through AdjustSheetReference.
	/// </summary>
	private IRangeFormatter ResolveOperand(IRangeFormatter operand, FormulaEvaluationCell cell)
	{
		if (this.resolver != null)
		{
			cell = this.CreateContext(cell);
			Cell saved = this.resolver;
			this.resolver = null;
			saved.WriteValue(operand, cell, false);
			this.resolver = saved;
			return saved.CreateEmptyValue(cell);
		}
		SlotKind kind = operand.DataType();
		if (kind == SlotKind.Binary || kind == SlotKind.Function)
		{
			cell = this.CreateContext(cell);
		}
		operand = operand.Bind(cell);
		return this.AdjustSheetReference(operand, cell);
	}

	/// <summary>
	/// Retargets an area from a sheet-scoped local name to the name's own sheet. This happens only
	/// for a non-external name whose record Index() is above 0, whose key has RowIndex and
	/// SheetIndex of 65534, and whose references entry is SelfReference. Any other operand is
	/// returned unchanged.
	/// </summary>
	private IRangeFormatter AdjustSheetReference(IRangeFormatter operand, FormulaEvaluationCell cell)
	{
		if (operand == null)
		{
			return operand;
		}
		if (operand.DataType() != SlotKind.Area)
		{
			return operand;
		}
		if (this.IsExternal())
		{
			return operand;
		}
		if (((CellRecord)this.source).Index() <= 0)
		{
			return operand;
		}
		CellRange3 range = ((AreaReferenceToken)operand).Area();
		CellAddress key = range.Key();
		if (key == null)
		{
			return operand;
		}
		if (key.RowIndex != 65534)
		{
			return operand;
		}
		if (key.SheetIndex != 65534)
		{
			return operand;
		}
		if (cell.Table.References().ItemAt(key.ColumnIndex).Kind() != RecordKind2.SelfReference)
		{
			return operand;
		}
		// For record Index() 3 the new key spans sheet 2 to sheet 2, set on a new range and token.
		range = new CellRange3(range);
		int sheet = ((CellRecord)this.source).Index() - 1;
		range.Key(cell.GetOrCreateAddress(cell.FormatVersion, sheet, sheet));
		operand = new AreaReferenceToken(range);
		return operand;
	}

	/// <summary>
	/// Each context copies the caller's cell, joins the resolver if one is set and is tagged with
	/// this name's source record.
	/// </summary>
	private FormulaEvaluationCell CreateContext(FormulaEvaluationCell cell)
	{
		FormulaEvaluationCell context = new FormulaEvaluationCell(cell);
		if (this.resolver != null)
		{
			this.resolver.Attach(context);
		}
		context.Depth = 2;
		context.SpanIndex = 2;
		context.Tag = this.source;
		context.Mode = ChartAxisKind.Secondary;
		return context;
	}

	/// <summary>
	/// Never writes the cache and parses with the caller's cell directly, so each miss reparses.
	/// </summary>
	private IRangeFormatter ParseDefinition(FormulaEvaluationCell cell)
	{
		IRangeFormatter cached = cell.GetCachedBlock(this.source);
		if (cached != null)
		{
			return cached;
		}
		return new FormulaParser6(cell).ParseToken(this.GetData(), 0, -1, false);
	}

	public override IRowCollection Resolve(FormulaEvaluationCell cell, OperandKind kind)
	{
		cell = this.CreateContext(cell);
		IRangeFormatter result = this.ResolveOperand(this.Bind(cell), cell);
		if (result == null)
		{
			return new EmptyCursor(result);
		}
		return result.Resolve(cell, kind);
	}

	public override IRangeFormatter EvaluateOffset(int row, int column, FormulaEvaluationCell cell)
	{
		IRangeFormatter result = this.Bind(cell);
		if (result == null)
		{
			return null;
		}
		return result.EvaluateOffset(row, column, cell);
	}

	/// <summary>
	/// External names are decoded here from the record bytes, starting at offset 2 under
	/// IsExtendedFormat and 4 otherwise.
	/// </summary>
	private IRangeFormatter ParseFormula(FormulaEvaluationCell cell, bool flag)
	{
		byte[] data = this.GetData();
		if (data == null)
		{
			return ErrorToken.RefError;
		}
		if (!this.IsExternal())
		{
			return new FormulaParser6(this.CreateContext(cell)).ParseToken(data, 0, -1, flag);
		}
		int offset = cell.IsExtendedFormat ? 2 : 4;
		byte token = data[offset];
		switch (token)
		{
			case 28:
				return FormulaHelpers.FromErrorCode(data[offset + 1]);
			case 58:
			case 90:
			case 122:
			{
				CellRange3 range = new CellRange3();
				// The key pairs the external sheet entry for nameIndex - 1 with the 16-bit values
				// at offset+1 and offset+3. The column keeps the low 14 bits of its word.
				range.Key(cell.GetOrCreateAddress(cell.Table.ExternalSheets().AddressAt(this.nameIndex - 1).ColumnIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
				range.FirstRow(BitConverter.ToUInt16(data, offset + 5));
				range.FirstColumn(BitConverter.ToUInt16(data, offset + 7) & 16383);
				// With little-endian BitConverter this byte is the column word's high byte. For
				// example, word 0xC005 gives column 5 with IsVisible and Enabled both false.
				byte flags = data[offset + 8];
				range.IsVisible((flags & 128) == 0);
				range.Enabled((flags & 64) == 0);
				range.Collapse();
				return new AreaReferenceToken(range);
			}
			case 59:
			case 91:
			case 123:
			{
				CellRange3 area = new CellRange3();
				area.Key(cell.GetOrCreateAddress(cell.Table.ExternalSheets().AddressAt(this.nameIndex - 1).ColumnIndex, BitConverter.ToUInt16(data, offset + 1), BitConverter.ToUInt16(data, offset + 3)));
				area.FirstRow(BitConverter.ToUInt16(data, offset + 5));
				area.LastRow(BitConverter.ToUInt16(data, offset + 7));
				area.FirstColumn(BitConverter.ToUInt16(data, offset + 9) & 16383);
				area.LastColumn(BitConverter.ToUInt16(data, offset + 11) & 16383);
				// Flags from the first column word set IsVisible and Enabled; flags from the last
				// set Selected and Locked, each true when its bit is clear.
				byte flags = data[offset + 10];
				area.IsVisible((flags & 128) == 0);
				area.Enabled((flags & 64) == 0);
				flags = data[offset + 12];
				area.Selected((flags & 128) == 0);
				area.Locked((flags & 64) == 0);
				return new AreaReferenceToken(area);
			}
			case 60:
			case 61:
			case 92:
			case 93:
			case 124:
			case 125:
				// The external sheet here is indexed by the 16-bit value at offset+1, not by
				// nameIndex.
				return new ErrorToken(ErrorValue2.Reference, cell.Table.ExternalSheets().AddressAt(BitConverter.ToUInt16(data, offset + 1)));
			default:
				return ErrorToken.RefError;
		}
	}

	private byte[] GetData()
	{
		if (this.nameIndex > 0)
		{
			return ((CellRecord3)this.source).Data();
		}
		return ((CellRecord)this.source).Data();
	}

	private int GetRank(FormulaEvaluationCell cell, OperandKind kind)
	{
		IRangeFormatter definition = this.ParseDefinition(cell);
		if (definition == null)
		{
			return 0;
		}
		return this.GetOperandRank(cell, definition, kind);
	}

	/// <summary>
	/// Returns the highest rank in the tree, stopping at 2. An area with any flag false ranks 2.
	/// Under Array kind, areas and array constants rank 0. Otherwise anything spanning more than
	/// one row or column ranks 1; a 3-by-1 area ranks 1 and a single cell ranks 0.
	/// </summary>
	private int GetOperandRank(FormulaEvaluationCell cell, IRangeFormatter operand, OperandKind kind)
	{
		switch (operand.DataType())
		{
			case SlotKind.Binary:
			{
				Node node = (Node)operand;
				IRangeFormatter child = node.LeftChild();
				int rank = 0;
				if (child != null)
				{
					rank = Math.Max(this.GetOperandRank(cell, child, kind), rank);
					if (rank == 2)
					{
						return rank;
					}
				}
				child = node.RightChild();
				if (child == null)
				{
					return rank;
				}
				rank = Math.Max(this.GetOperandRank(cell, child, kind), rank);
				return rank;
			}
			case SlotKind.Array:
			{
				if (kind == OperandKind.Array)
				{
					return 0;
				}
				IRangeFormatter[][] values = ((ArrayConstant2)operand).Values();
				if (values.Length > 1)
				{
					return 1;
				}
				if (values[0].Length <= 1)
				{
					return 0;
				}
				return 1;
			}
			case SlotKind.Function:
			{
				int rank = 0;
				ArrayConstant function = (ArrayConstant)operand;
				ErrorCode2 code = function.Owner().Code();
				// These four function codes rank at least 1 whatever their arguments.
				if (code == ErrorCode2.Trend || code == ErrorCode2.Growth || code == ErrorCode2.Rand || code == ErrorCode2.Extended)
				{
					rank = 1;
				}
				BitSource flags = function.Owner().Flags();
				IRangeFormatter[] arguments = function.Items3();
				if (arguments == null || arguments.Length <= 0)
				{
					return rank;
				}
				for (int index = 0; index < arguments.Length; index++)
				{
					if (arguments[index] == null)
					{
						continue;
					}
					// Arguments use the kind the flags give for their position unless the walk is
					// already under Array kind.
					OperandKind argumentKind = kind == OperandKind.Array ? kind : flags.GetKind(index);
					rank = Math.Max(this.GetOperandRank(cell, arguments[index], argumentKind), rank);
					if (rank == 2)
					{
						return rank;
					}
				}
				return rank;
			}
			case SlotKind.Name:
				return ((DefinedNameReference)operand).GetRank(cell, kind);
			case SlotKind.Area:
			{
				CellRange3 range = ((AreaReferenceToken)operand).Area();
				if (!range.IsVisible() || !range.Enabled() || !range.Selected() || !range.Locked())
				{
					return 2;
				}
				if (kind == OperandKind.Array)
				{
					return 0;
				}
				if (range.RowCount > 1)
				{
					return 1;
				}
				if (range.ColumnCount <= 1)
				{
					return 0;
				}
				return 1;
			}
			default:
				return 0;
		}
	}

	/// <summary>
	/// External names get a prefix chosen by the string table kind, then '!', then their text,
	/// quoted when IsBracketedReference holds; without a cell, the Internal prefix shrinks to a
	/// bare '!'.
	/// </summary>
	public override void AppendTo(StringBuilder builder, FormulaEvaluationCell cell)
	{
		if (this.nameIndex > 0)
		{
			CellRecord3 record = (CellRecord3)this.source;
			RecordKind2 kind = record.StringTable().Kind();
			if (kind == RecordKind2.Internal)
			{
				if (cell != null)
				{
					CellAddress address = cell.Table.ExternalSheets().AddressAt(this.nameIndex - 1);
					ReferenceFormatter.AppendExternalReference(cell, address.ColumnIndex, address.RowIndex, address.SheetIndex, builder);
				}
				builder.Append('!');
			}
			else if (kind == RecordKind2.External)
			{
				if (cell != null && cell.IsSpecialFormat)
				{
					builder.Append('[');
					builder.Append(cell.QuoteString(cell.Table.ExternalSheets().NameAt(this.nameIndex - 1)));
					builder.Append(']');
				}
				else
				{
					string bookName;
					string sheetName;
					record.StringTable().SplitName(out bookName, out sheetName);
					builder.Append(bookName);
					builder.Append(RecordTableEnumerator.GetString("", 9));
					builder.Append(sheetName);
				}
				builder.Append('!');
			}
			if (cell != null && ReferenceFormatter.IsBracketedReference(record.Text(), cell))
			{
				builder.Append('\'').Append(record.Text()).Append('\'');
				return;
			}
			builder.Append(record.Text());
			return;
		}
		// Index() above 0 means the name belongs to sheet Index() - 1. Without a cell the sheet
		// name comes unquoted from the record's book. With a cell it is quoted, and written only
		// when nameIndex is negative or the cell is on another sheet.
		CellRecord nameRecord = (CellRecord)this.source;
		if (nameRecord.Index() > 0)
		{
			int sheet = nameRecord.Index() - 1;
			if (cell == null)
			{
				builder.Append(nameRecord.Book.SheetAt(sheet).Name());
				builder.Append('!');
			}
			else if (this.nameIndex < 0 || cell.Index != sheet)
			{
				builder.Append(cell.QuoteString(cell.Table.SheetAt(sheet).Name()));
				builder.Append('!');
			}
		}
		builder.Append(nameRecord.Text());
	}

	/// <summary>
	/// Only the source fields are compared, with ==; nameIndex, owner and resolver are ignored.
	/// </summary>
	public override bool IsEquivalent(IRangeFormatter other)
	{
		if (other.DataType() != SlotKind.Name)
		{
			return false;
		}
		DefinedNameReference reference = (DefinedNameReference)other;
		return this.source == reference.source;
	}
}
