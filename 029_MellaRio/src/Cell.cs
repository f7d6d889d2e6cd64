using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using System;
using System.Collections;
using System.Text;

internal partial class Cell
{
	private int rowIndex;

	private short columnIndex;

	private Allocator context;

	internal object Value;

	internal ArrayList children;

	public IEnumerator EnumerateChildren()
	{
		return children?.GetEnumerator();
	}

	internal void AttachChild(Cell child)
	{
		if (child == null)
		{
			return;
		}
		if (!context.Context().rgl().adat().AutoRecalc())
		{
			return;
		}
		if (child == this)
		{
			return;
		}
		if (children == null)
		{
			children = new ArrayList();
		}
		if (!children.Contains(child))
		{
			children.Add(child);
		}
	}

	internal void DetachChild(Cell child)
	{
		if (children != null)
		{
			children.Remove(child);
		}
	}

	internal void ClearChildren()
	{
		if (children != null)
		{
			children.Clear();
		}
	}

	internal ArrayList Cells
	{
		get
		{
			return context.Context().rgl().adac.vgp(context.Document(), rowIndex, columnIndex);
		}
	}

#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
	internal void SaveAndRender(bool isDirty, FormatOptions options, bool isEnabled)
	{
		FormulaEvaluationCell formula = new FormulaEvaluationCell(context.Document());
		formula.IsEnabled = isEnabled;
		formula.Options = options;
		formula.IsDirty = isDirty;
		SetMode(0);
		WriteRecord(formula);
	}

	internal void WriteRecord(FormulaEvaluationCell formula)
	{
		int num = 16;
		if (IsArray())
		{
			ReadRecord(formula, true);
			return;
		}
		Attach(formula);
		FormulaParser6 parser = new FormulaParser6(formula);
		byte[] data = ((Entry2)Value).Content;
		IRangeFormatter value = parser.ParseToken(data, 0, -1, true);
		if (value != null)
		{
			WriteValue(value, formula, false);
			return;
		}
		FormulaParserBase cursor = parser.Cursor;
		cursor.__n5feceb66ffc86f38d952786c(data, 0, -1);
		if (!cursor.HasMoreData())
		{
			SetMode(2);
			return;
		}
		byte token = data[cursor.GetPosition()];
		if (token != 1)
		{
			if (ErrorLog.IsLoggingEnabled())
			{
				ErrorLog.LogMessage(AppendPath(null, this).Append(RecordTableEnumerator.b("", num)).Append(token)
					.Append(']')
					.ToString());
			}
			SetMode(2);
			return;
		}
		CellRange3 range = cursor.__n5feceb66ffc86f38d952786c(formula);
		if (cursor.HasMoreData())
		{
			if (ErrorLog.IsLoggingEnabled())
			{
				ErrorLog.LogMessage(AppendPath(null, this).Append(RecordTableEnumerator.b("", num)).ToString());
			}
			SetMode(2);
			return;
		}
		object key = formula.PackKey(formula.Index, range.FirstRow(), range.FirstColumn());
		NodeBinding binding = (NodeBinding)formula.FindEntry(key);
		if (binding != null)
		{
			value = binding.target;
			value.__n5feceb66ffc86f38d952786c(rowIndex - binding.startOffset, columnIndex - binding.endOffset);
			binding.startOffset = rowIndex;
			binding.endOffset = columnIndex;
			WriteValue(value, formula, false);
			return;
		}
		Cell source = context.GetCellOrCreate(range.FirstRow(), range.FirstColumn());
		if (source == null || (source != this && !source.IsRecord()))
		{
			if (ErrorLog.IsLoggingEnabled())
			{
				ErrorLog.LogMessage(AppendPath(null, this).Append(RecordTableEnumerator.b("", num)).ToString());
			}
			SetMode(2);
			return;
		}
		ShapeRecord handle = source.Handle();
		if (handle == null)
		{
			if (ErrorLog.IsLoggingEnabled())
			{
				ErrorLog.LogMessage(AppendPath(null, this).Append(RecordTableEnumerator.b("", num)).ToString());
			}
			SetMode(2);
			return;
		}
		value = parser.ParseToken(handle.Data, 0, -1, true);
		if (handle.Range.LastX > handle.Range.FirstX || handle.Range.LastY > handle.Range.FirstY)
		{
			binding = new NodeBinding(handle.Range, value);
			formula.AddEntry(key, binding);
		}
		WriteValue(value, formula, false);
	}

	private SheetCellRegion ReadRecord(FormulaEvaluationCell formula, bool rebuild)
	{
		int num = 9;
		Attach(formula);
		FormulaParser6 parser = new FormulaParser6(formula);
		FormulaParserBase cursor = parser.Cursor;
		byte[] data = ((Entry2)Value).Content;
		cursor.__n5feceb66ffc86f38d952786c(data, 0, -1);
		CellRange3 range = cursor.__n5feceb66ffc86f38d952786c(formula);
		Cell source = context.GetCellOrCreate(range.FirstRow(), range.FirstColumn());
		if (source == null || !source.IsRecord())
		{
			SetMode(2);
			return null;
		}
		formula.Row = range.FirstRow();
		formula.Column = (short)range.FirstColumn;
		ShapeRecord handle = source.Handle();
		RangeBounds bounds = handle.Range;
		int firstX = bounds.FirstX;
		int firstY = bounds.FirstY;
		formula.Depth = bounds.LastX - firstX + 1;
		formula.SpanIndex = (short)(bounds.LastY - firstY + 1);
		object key = formula.PackKey(formula.Row, formula.Column, formula.Index);
		CellRegion region = formula.FindEntry(key);
		IRowCollection rows = null;
		if (region == null)
		{
			IRangeFormatter value = parser.ParseToken(handle.Data, 0, -1, true);
			int mode = source.Mode();
			switch (mode)
			{
			case 1:
				if (!formula.IsDirty)
				{
					string suffix = (source == this) ? "" : string.Concat(RecordTableEnumerator.b("", num), Address());
					throw new CriteriaException(StatusCode.FormulaError, string.Concat(BuildPath(source), suffix));
				}
				ErrorLog.LogMessage(BuildPath(source));
				mode = 2;
				break;
			case 2:
			{
				string prefix = RecordTableEnumerator.b("", num);
				string path = BuildPath(source);
				string suffix = (source == this) ? "" : string.Concat(RecordTableEnumerator.b("", num), Address());
				ErrorLog.LogMessage(string.Concat(prefix, path, suffix));
				break;
			}
			}
			if (value == null || mode == 2)
			{
				for (int row = 0; row < formula.Depth; row++)
				{
					Track track = context.Cells().tvs(firstX + row);
					for (int column = 0; column < formula.SpanIndex; column++)
					{
						track.ahnj(firstY + column).Mode = 2;
					}
				}
				return null;
			}
			formula.PushFrame(source);
			source.SetMode(1);
			rows = value.__n5feceb66ffc86f38d952786c(formula, OperandKind.Array);
			while (rows.IsComplete && value.__n5feceb66ffc86f38d952786c(formula) != OperandKind.Value)
			{
				IRangeFormatter inner = rows.Locate(0, 0);
				if (inner == null || inner == value)
				{
					break;
				}
				value = inner.Bind(formula);
				if (value == null)
				{
					rows = new EmptyCursor(null);
					break;
				}
				rows = value.__n5feceb66ffc86f38d952786c(formula, OperandKind.Value);
			}
			source.SetMode(0);
			formula.PopFrame();
			SlotKind kind = rows.Kind();
			if (kind != SlotKind.Reference && kind != SlotKind.Area && kind != SlotKind.Area3D)
			{
				rebuild = true;
			}
			else if (!rebuild || formula.Depth > 1 || formula.SpanIndex > 1)
			{
				region = new SheetCellRegion(bounds, rows);
				formula.AddEntry(key, region);
			}
		}
		if (!rebuild)
		{
			return (SheetCellRegion)region;
		}
		for (int row = 0; row < formula.Depth; row++)
		{
			Track track = context.Cells().tvs(firstX + row);
			for (int column = 0; column < formula.SpanIndex; column++)
			{
				Cell target = track.ahnj(firstY + column);
				if (target.Mode() == 0)
				{
					target.WriteValue(ResolveRef(rows, formula, row, column), formula, false);
				}
			}
		}
		if (region != null)
		{
			formula.RemoveEntry(key);
		}
		return null;
	}

	private string BuildPath(Cell cell)
	{
		int num = 2;
		return AppendPath(new StringBuilder().Append(RecordTableEnumerator.b("", num)), cell).ToString();
	}

	private StringBuilder AppendPath(StringBuilder builder, Cell cell)
	{
		int num = 5;
		if (builder == null)
		{
			builder = new StringBuilder();
		}
		builder.Append(cell.context.Document().SheetName).Append(RecordTableEnumerator.b("", num)).Append(cell.Address());
		return builder;
	}

	private IRangeFormatter ResolveRef(IRowCollection rows, FormulaEvaluationCell formula, int row, int column)
	{
		IRangeFormatter value = FormulaHelpers.ReadSlice(rows, formula, OperandKind.Value, row, column);
		while (value != null && value.__n5feceb66ffc86f38d952786c(formula) != OperandKind.Value)
		{
			value = value.Bind(formula);
			if (value == null)
			{
				return null;
			}
			rows = value.__n5feceb66ffc86f38d952786c(formula, OperandKind.Value);
			if (rows.IsComplete() && rows.Locate(0, 0) == value)
			{
				return value;
			}
			value = FormulaHelpers.ReadSlice(rows, formula, OperandKind.Value, row, column);
		}
		return value;
	}
#endif

	internal void WriteWithErrors(bool ignoreErrors, CustomFunctionHandler options)
	{
		int num = 5;
		if (!IsRecord())
		{
			return;
		}
		try
		{
			StorageProxy2 storage = new StorageProxy2(context.Context().rgl());
			storage.StoreItem(ignoreErrors, options);
			storage.Backend = PrintOrientation.Orientation1;
			object item = storage.LoadItem(this);
			ApplyValue(item, 2);
		}
		catch (Exception ex)
		{
			if (!ignoreErrors)
			{
				string[] array = new string[5];
				array[0] = ErrorLog.GetMessage(ex);
				array[1] = RecordTableEnumerator.b("", num);
				array[2] = Address();
				array[3] = RecordTableEnumerator.b("", num);
				array[4] = context.Document().SheetName();
				throw new CriteriaException(StatusCode.FormulaError, string.Concat(array));
			}
		}
	}

	internal Allocator Context()
	{
			return context;
	}

	public Worksheet2 Worksheet()
	{
			return context.Document();
	}
}
