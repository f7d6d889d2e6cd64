/*
 * Represents a defined name inside a parsed formula tree and resolves it into the operand it
 * stands for. The sign of index selects the backing: a positive value means a FormulaRecord whose
 * extern-sheet entry is index-1, and zero or a negative value means a CellFormulaSource. Evaluate
 * and Simplify parse the name's tokens once per context, cache the outcome keyed by source, and
 * then use ClassifyOperand to decide whether to evaluate now, cache the parsed tree, or mark the
 * source as evaluating. The optional stack is always cleared around calls to its Store and then
 * restored.
 */
using System;
using System.Text;
using MellaRio.Core.Converter.Spreadsheet;
using ExcelStyle = MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class Reference3D : ArrayBase {
	/// <summary>
	/// Encodes the sheet as a negative index, so sheet 0 gives -1 and sheet 2 gives -3; any
	/// sheetIndex below zero leaves index at 0, which is how AppendTo tells an unbound name apart.
	/// </summary>
	public Reference3D(CellFormulaSource formulaSource, int sheetIndex) {
		source = formulaSource;
		if (sheetIndex > -1) {
			index = -sheetIndex - 1;
		}
	}

	/// <summary>
	/// Shifts by one so that nameIndex 0 still gives a positive index; callers subtract 1 again
	/// when they look up ExternSheets.
	/// </summary>
	public Reference3D(FormulaRecord record, int nameIndex) {
		index = nameIndex + 1;
		source = record;
	}

	public bool IsIndexed() {
		return index > 0;
	}

	public override NodeKind5 GetNodeKind() {
		return NodeKind5.Name;
	}

	public override object GetValue() {
		return source;
	}

	/// <summary>
	/// Record-backed names always report Value; otherwise the kind comes from the cached or freshly
	/// parsed operand.
	/// </summary>
	public override ValueKind2 GetValueKind(ParseContext context) {
		if (IsIndexed()) {
			return ValueKind2.Value;
		}
		Operand operand = GetCachedOrParse(context);
		if (operand == null) {
			return ValueKind2.Value;
		}
		return operand.GetValueKind(context);
	}

	/// <summary>
	/// One code is returned for any sheet- or record-bound instance, and the other only when index
	/// is zero.
	/// </summary>
	public override byte GetTokenCode() {
		if (index != 0) {
			return 57;
		}
		return 35;
	}

	public override ParseOptions Parent() {
		return parent;
	}

	public override void SetParent(ParseOptions value) {
		parent = value;
	}

	public override EvaluationContext2 GetStack() {
		return stack;
	}

	public override bool SetStack(EvaluationContext2 value) {
		stack = value;
		return true;
	}

	/// <summary>
	/// A value already held by the parent is returned before any work is done. With a stack, the
	/// name is computed only when the stack asks for it. Without one, the simplified result is
	/// evaluated again unless it is this node, which avoids calling itself.
	/// </summary>
	public override Operand Evaluate(ParseContext context) {
		if (parent != null && parent.HasValue(context)) {
			return parent.GetValue();
		}
		Operand result;
		if (stack != null) {
			if (stack.NeedsValue(context)) {
				EvaluationContext2 saved = stack;
				// Clearing stack while Store runs makes any re-entrant call on this node take the
				// stackless path.
				stack = null;
				saved.Store(EvaluateOperand(Simplify(context), context), context, true);
				stack = saved;
			}
			result = stack.GetResult(context);
		}
		else {
			result = EvaluateOperand(Simplify(context), context);
			if (result != null && (object)result != (object)this) {
				result = result.Evaluate(context);
			}
		}
		if (parent != null) {
			parent.SetValue(context, result);
		}
		return result;
	}

	public override Operand Simplify(ParseContext context) {
		if (stack != null && !stack.IsPending(context)) {
			return stack.GetResult(context);
		}
		// The cache is shared by every node with the same source in this context, so the tokens
		// are parsed at most once per context.
		Operand result = context.GetCachedValue(source);
		if (result == null) {
			result = ParseTokens(context, true);
			if (result == null) {
				result = ErrorValue.Missing;
				context.SetCachedValue(source, result);
			}
			else if (!context.IsEvaluating(source)) {
				result = ExpandExternalReference(result, context);
				// The result is 0 when evaluating now is enough and the value is cached, 1 when
				// only the parsed tree is cached, and 2 when the tree holds an incomplete
				// reference; case 2 marks the source as evaluating and caches nothing.
				switch (ClassifyOperand(context, result, ValueKind2.Value)) {
				case 0:
					result = ExpandExternalReference(EvaluateOperand(result, context), context);
					if (result != null) {
						context.SetCachedValue(source, result);
					}
					else {
						// A null evaluation is cached as the Unresolved sentinel so it is not
						// parsed again; later calls turn it back into null.
						context.SetCachedValue(source, (Operand)ErrorValue.Unresolved);
					}
					break;
				case 1:
					context.SetCachedValue(source, result);
					break;
				case 2:
					context.MarkEvaluating(source);
					break;
				}
			}
		}
		else if ((object)result == (object)ErrorValue.Unresolved) {
			result = null;
		}
		// When the stack is still pending, the result is evaluated and offered to the stack, and
		// it is stored directly only if it is null or refuses the stack.
		if (stack != null && stack.IsPending(context)) {
			if (result != null) {
				result = EvaluateOperand(result, context);
			}
			if (result == null || !result.SetStack(stack)) {
				EvaluationContext2 saved = stack;
				stack = null;
				saved.Store(result, context, true);
				stack = saved;
			}
		}
		return result;
	}

	/// <summary>
	/// With a stack, the operand is stored with the flag false under a derived context and read
	/// back. Otherwise only binary and function nodes get a derived context before they are
	/// simplified.
	/// </summary>
	private Operand EvaluateOperand(Operand operand, ParseContext context) {
		if (stack != null) {
			context = CreateContext(context);
			EvaluationContext2 saved = stack;
			stack = null;
			saved.Store(operand, context, false);
			stack = saved;
			return saved.GetResult(context);
		}
		NodeKind5 kind = operand.GetNodeKind();
		if (kind == NodeKind5.Binary || kind == NodeKind5.Function) {
			context = CreateContext(context);
		}
		operand = operand.Simplify(context);
		return ExpandExternalReference(operand, context);
	}

	private Operand ExpandExternalReference(Operand operand, ParseContext context) {
		// Applies only to sheet-scoped names from a CellFormulaSource whose operand is a plain
		// reference.
		if (operand == null || operand.GetNodeKind() != NodeKind5.Reference || IsIndexed() || ((CellFormulaSource)source).SheetCount() <= 0) {
			return operand;
		}
		CellReference reference = ((ReferenceFormula)(object)operand).Context();
		CellAddress range = reference.GetSheetRange();
		// Rebinding happens only when both row and sheet fields equal 65534 and the external book
		// at ColumnIndex is internal.
		if (range == null || range.RowIndex != 65534 || range.SheetIndex != 65534
			|| context.Workbook().ExternalBooks().Get((int)range.ColumnIndex).GetKind() != RecordKind.Internal) {
			return operand;
		}
		reference = new CellReference(reference);
		// Targets sheet SheetCount()-1 of the current book; for example, SheetCount 3 gives sheet
		// 2 as both ends of the range.
		int sheet = ((CellFormulaSource)source).SheetCount() - 1;
		reference.SetSheets(context.CreateSheetRange(context.CurrentBook(), sheet, sheet));
		return new ReferenceFormula(reference);
	}

	/// <summary>
	/// Derives a context tied to this source with absolute references, and the stack prepares it
	/// before the overrides are set.
	/// </summary>
	private ParseContext CreateContext(ParseContext context) {
		ParseContext result = new ParseContext(context);
		if (stack != null) {
			stack.Prepare(result);
		}
		result.RowMode = 2;
		result.ColumnMode = 2;
		result.Source = source;
		result.RefStyle = RefStyle.Absolute;
		return result;
	}

	/// <summary>
	/// Unlike ParseTokens, this parses with the caller's context and leaves the result uncached.
	/// </summary>
	private Operand GetCachedOrParse(ParseContext context) {
		Operand operand = context.GetCachedValue(source);
		if (operand != null) {
			return operand;
		}
		return new Evaluator(context).Parse(GetTokenBytes(), 0, -1, false);
	}

	public override AreaTag ToArea(ParseContext context, ValueKind2 kind) {
		context = CreateContext(context);
		Operand operand = ExpandExternalReference(Simplify(context), context);
		if (operand == null) {
			return new EmptyResult((Operand)null);
		}
		return operand.ToArea(context, kind);
	}

	public override Operand GetElement(int rows, int columns, ParseContext context) {
		Operand operand = Simplify(context);
		if (operand == null) {
			return null;
		}
		return operand.GetElement(rows, columns, context);
	}

	/// <summary>
	/// Sheet-scoped names are parsed in full. Record-backed names decode a single token after a 2-
	/// or 4-byte header, depending on HasShortHeader.
	/// </summary>
	private Operand ParseTokens(ParseContext context, bool topLevel) {
		byte[] tokens = GetTokenBytes();
		if (tokens == null) {
			return ErrorValue.Missing;
		}
		if (!IsIndexed()) {
			return new Evaluator(CreateContext(context)).Parse(GetTokenBytes(), 0, -1, topLevel);
		}
		int offset = context.HasShortHeader() ? 2 : 4;
		byte code = tokens[offset];
		switch (code) {
		case 28:
			return CellValueEvaluator.FromErrorCode((int)tokens[offset + 1]);
		case 58:
		case 90:
		case 122: {
			CellReference cell = new CellReference();
			// The extern-sheet entry supplies the book, and two UInt16 values at offset+1 and
			// offset+3 give the first and last sheet.
			cell.SetSheets(context.CreateSheetRange((int)context.Workbook().ExternSheets().Get(index - 1).ColumnIndex, (int)BitConverter.ToUInt16(tokens, offset + 1), (int)BitConverter.ToUInt16(tokens, offset + 3)));
			cell.SetRow((int)BitConverter.ToUInt16(tokens, offset + 5));
			cell.SetColumn(BitConverter.ToUInt16(tokens, offset + 7) & 0x3FFF);
			// The byte at offset+8 is also the second byte of the column word read at offset+7, so
			// its top two bits, masked out of the column by 0x3FFF, serve here as flags; a clear
			// bit means relative.
			byte flags = tokens[offset + 8];
			cell.SetRowRelative((flags & 0x80) == 0);
			cell.SetColumnRelative((flags & 0x40) == 0);
			cell.SetSingleCell();
			return new ReferenceFormula(cell);
		}
		case 59:
		case 91:
		case 123: {
			CellReference area = new CellReference();
			area.SetSheets(context.CreateSheetRange((int)context.Workbook().ExternSheets().Get(index - 1).ColumnIndex, (int)BitConverter.ToUInt16(tokens, offset + 1), (int)BitConverter.ToUInt16(tokens, offset + 3)));
			area.SetRow((int)BitConverter.ToUInt16(tokens, offset + 5));
			area.SetLastRow((int)BitConverter.ToUInt16(tokens, offset + 7));
			// Areas hold rows at offset+5 and offset+7 and columns at offset+9 and offset+11, and
			// their flags are read from offset+10 and offset+12.
			area.SetColumn(BitConverter.ToUInt16(tokens, offset + 9) & 0x3FFF);
			area.SetLastColumn(BitConverter.ToUInt16(tokens, offset + 11) & 0x3FFF);
			byte flags = tokens[offset + 10];
			area.SetRowRelative((flags & 0x80) == 0);
			area.SetColumnRelative((flags & 0x40) == 0);
			flags = tokens[offset + 12];
			area.SetLastRowRelative((flags & 0x80) == 0);
			area.SetLastColumnRelative((flags & 0x40) == 0);
			return new ReferenceFormula(area);
		}
		case 60:
		case 61:
		case 92:
		case 93:
		case 124:
		case 125:
			// Yields a Ref error that carries the extern-sheet entry named by the UInt16 at
			// offset+1.
			return new ErrorValue(ErrorValue3.Ref, context.Workbook().ExternSheets().Get((int)BitConverter.ToUInt16(tokens, offset + 1)));
		default:
			return ErrorValue.Missing;
		}
	}

	private byte[] GetTokenBytes() {
		if (index > 0) {
			return ((FormulaRecord)source).Tokens();
		}
		return ((CellFormulaSource)source).GetTokens();
	}

	/// <summary>
	/// Classifies without first checking the cache's evaluating mark; a null operand counts as 0.
	/// </summary>
	private int GetShapeKind(ParseContext context, ValueKind2 kind) {
		Operand operand = GetCachedOrParse(context);
		if (operand == null) {
			return 0;
		}
		return ClassifyOperand(context, operand, kind);
	}

	/// <summary>
	/// Returns the highest code found in the subtree and stops early at 2. When kind is Array,
	/// arrays and complete references count as 0. Otherwise a constant or reference spanning more
	/// than one cell counts as 1. Trend, Growth, Rand and RandBetween count as 1 whatever their
	/// arguments.
	/// </summary>
	private int ClassifyOperand(ParseContext context, Operand operand, ValueKind2 kind) {
		switch (operand.GetNodeKind()) {
		case NodeKind5.Binary: {
			ExpressionBase expression = (ExpressionBase)(object)operand;
			int result = 0;
			Operand left = expression.GetLeft();
			if (left != null) {
				result = Math.Max(ClassifyOperand(context, left, kind), result);
				if (result == 2) {
					return result;
				}
			}
			Operand right = expression.GetRight();
			if (right != null) {
				result = Math.Max(ClassifyOperand(context, right, kind), result);
			}
			return result;
		}
		case NodeKind5.Array: {
			if (kind == ValueKind2.Array) {
				return 0;
			}
			Operand[][] cells = ((ArrayConstant)(object)operand).Cells();
			if (cells.Length > 1 || cells[0].Length > 1) {
				return 1;
			}
			return 0;
		}
		case NodeKind5.Function: {
			int result = 0;
			ItemListExpression function = (ItemListExpression)(object)operand;
			Opcode opcode = function.GetContext().GetOpcode();
			if (opcode == Opcode.Trend || opcode == Opcode.Growth || opcode == Opcode.Rand || opcode == Opcode.RandBetween) {
				result = 1;
			}
			ArgumentList arguments = function.GetContext().GetArguments();
			Operand[] items = function.GetItems();
			if (items == null) {
				return result;
			}
			for (int i = 0; i < items.Length; i++) {
				if (items[i] == null) {
					continue;
				}
				// Each argument is classified by its declared argument kind unless the whole
				// expression is already in Array context.
				ValueKind2 itemKind = (kind == ValueKind2.Array) ? kind : arguments.GetArgumentKind(i);
				result = Math.Max(ClassifyOperand(context, items[i], itemKind), result);
				if (result == 2) {
					return result;
				}
			}
			return result;
		}
		case NodeKind5.Name:
			return ((Reference3D)(object)operand).GetShapeKind(context, kind);
		case NodeKind5.Reference: {
			CellReference reference = ((ReferenceFormula)(object)operand).Context();
			if (!reference.HasSheets() || !reference.HasRows() || !reference.HasColumns() || !reference.IsComplete()) {
				return 2;
			}
			if (kind == ValueKind2.Array) {
				return 0;
			}
			if (reference.RowCount() > 1) {
				return 1;
			}
			if (reference.ColumnCount() <= 1) {
				return 0;
			}
			return 1;
		}
		default:
			return 0;
		}
	}

	/// <summary>
	/// Record-backed names get a sheet-range prefix when their owner is local and a book prefix
	/// when it is external, and are quoted when NameUtil requires it.
	/// </summary>
	public override void AppendTo(StringBuilder builder, ParseContext context) {
		if (index > 0) {
			FormulaRecord record = (FormulaRecord)source;
			RecordKind kind = record.Owner().GetKind();
			if (kind == RecordKind.Local) {
				if (context != null) {
					CellAddress range = context.Workbook().ExternSheets().Get(index - 1);
					NameUtil.AppendSheetRange(context, (int)range.ColumnIndex, (int)range.RowIndex, (int)range.SheetIndex, builder);
				}
				builder.Append('!');
			}
			else if (kind == RecordKind.External) {
				if (context != null && context.UseBookNames()) {
					builder.Append('[');
					builder.Append(context.QuoteName(context.Workbook().ExternSheets().GetBookName(index - 1)));
					builder.Append(']');
				}
				else {
					record.Owner().GetNameParts(out string first, out string second);
					builder.Append(first);
					builder.Append(ExcelStyle.CellsColor.b("", 17));
					builder.Append(second);
				}
				builder.Append('!');
			}
			if (context != null && NameUtil.NeedsQuoting(record.SourceText(), context)) {
				builder.Append('\'').Append(record.SourceText()).Append('\'');
				return;
			}
			builder.Append(record.SourceText());
		}
		else {
			CellFormulaSource formulaSource = (CellFormulaSource)source;
			if (formulaSource.SheetCount() > 0) {
				int sheet = formulaSource.SheetCount() - 1;
				if (context == null) {
					builder.Append(formulaSource.Workbook().GetSheet(sheet).Name());
					builder.Append('!');
				}
				else if (index < 0 || context.SheetIndex != sheet) {
					builder.Append(context.QuoteName(context.Workbook().GetSheet(sheet).Name()));
					builder.Append('!');
				}
			}
			builder.Append(formulaSource.Name());
		}
	}

	/// <summary>
	/// Two names match only when they share the same source object.
	/// </summary>
	public override bool IsSameAs(Operand other) {
		if (other.GetNodeKind() != NodeKind5.Name) {
			return false;
		}
		Reference3D reference = (Reference3D)(object)other;
		return source == reference.source;
	}
}
