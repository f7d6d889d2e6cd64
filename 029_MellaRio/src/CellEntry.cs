/*
 * Holds one entry of an owning RecordList5: its index, a value that is null, plain text or a
 * compiled formula byte array, three optional formulas, and helper objects created on first use.
 * Formatting members go through EnsureFormat, which builds a local ViewState2 seeded from the
 * details of currentRecord, a ChartOptions kept in the host's GroupItems; many read paths prefer
 * that local copy and fall back to the record's details. Most other properties forward straight to
 * currentRecord. AssignValue and SyncMerge move the entry to another record by reusing, retyping
 * or creating one. The Peek methods return the lazily built objects without creating them.
 */
using System;
using System.Drawing;

internal class CellEntry
{
	private int rowIndex = 0;
	private ItemList4 textRun = null;
	private ViewState2 formatInfo = null;
	internal TextHolder2 textHolder = null;
	private RecordList5 owner;
	/// <summary>
	/// -1 means no separate index has been set, and ResolvedIndex then reports RowIndex.
	/// </summary>
	private int resolvedIndex = -1;
	/// <summary>
	/// Holds null, a string, or the byte array data of a formula built by WriterFactory;
	/// CellTextValue turns the byte form back into text.
	/// </summary>
	private object cellValue = null;
	private string cellName = "";
	internal string cellText = null;
	private FormulaBase cellFormula = null;
	private FormulaBase lowerBoundFormula = null;
	private FormulaBase upperBoundFormula = null;
	private CellEntryList styleList = null;
	internal int indexHint = 0;
	private CellFormat3 mergeRegion = null;
	/// <summary>
	/// Not assigned by the constructor, so SetCurrentRecord or CopyFrom must run before any member
	/// that reads it, including EnsureFormat.
	/// </summary>
	private ChartOptions currentRecord;

	private bool isDirty = false;
	private bool retainFlag = true;

	private CellFormulaSettings primaryFormulaSettings = null;
	private CellFormulaSettings secondaryFormulaSettings = null;

	internal int linkIndex = -1;
	private bool isFrozen = false;

	private bool isOverflowing = false;
	private bool isCollapsed = false;

	private CellRange6 eventBinding;
	private ElementRecord parentNote;

	private ChartItem changeHandler;
	private ChartItem dependencyHandler;

	public int RowIndex
	{
		get
		{
			return rowIndex;
		}
		set
		{
			rowIndex = value;
		}
	}

	internal int ResolvedIndex
	{
		get
		{
			if(resolvedIndex == -1)
				return RowIndex;

			return resolvedIndex;
		}
		set
		{
			resolvedIndex = value;
		}
	}

	/// <summary>
	/// Both branches clamp the target to the owner's bounds. Example: with 5 entries and this one
	/// at position 2, count 1 gives end 4 and calls ReorderRecord(2, 4); count 3 gives 6, clamped
	/// to 4. Count -5 gives end -3, clamped to 0, and calls MoveRecord(2, 0).
	/// </summary>
	public void ClearRange(int count)
	{
		if(count >= 0)
		{
			int start = IndexOfSelf, end = start + count + 1;
			if(end >= owner.Count)
				end = owner.Count - 1;
			owner.ReorderRecord(start, end);
		}
		else
		{
			int start = IndexOfSelf, end = IndexOfSelf + count;

			if(end < 0)
				end = 0;
			owner.MoveRecord(start, end);
		}
	}

	/// <summary>
	/// Created on first call; ResetTextRun drops it so that the next call builds a fresh one.
	/// </summary>
	public ItemList4 TextRun()
	{
			if(textRun == null)
				textRun = new ItemList4(this);
			return textRun;
	}
	internal ItemList4 PeekTextRun()
	{
		return textRun;
	}
	internal void ResetTextRun(){
		textRun = null;
	}

	/// <summary>
	/// Creates the local ViewState2 if it does not exist yet; PeekFormatData never does.
	/// </summary>
	public ShapeColorFormat FormatData()
	{
			return EnsureFormat.GetCanvas();
	}
	internal ShapeColorFormat PeekFormatData()
	{
		if(formatInfo == null)
			return null;
		return formatInfo.GetCanvasDirect();
	}

	/// <summary>
	/// MinBound and MaxBound both return the presenter of the local ViewState2 and create that
	/// ViewState2 when it is missing.
	/// </summary>
	public ElementRecord MinBound
	{
		get
		{
			return EnsureFormat.GetPresenter();
		}
	}

	public ElementRecord MaxBound
	{
		get
		{
			return EnsureFormat.GetPresenter();
		}
	}
	internal ElementRecord PeekRange()
	{
		if(formatInfo == null)
			return null;
		return formatInfo.GetPresenterDirect();
	}

	/// <summary>
	/// Built on first access and seeded with a copy of the shared record's details when it has any,
	/// so later local changes do not reach the shared record.
	/// </summary>
	internal ViewState2 EnsureFormat
	{
		get
		{
			if(formatInfo == null)
			{
				formatInfo = new ViewState2(this);
				if(currentRecord.Details() != null)
					formatInfo.CopyFrom(currentRecord.Details());
			}
			return formatInfo;
		}
	}
	/// <summary>
	/// Replaces the local format directly, without the seeding done by EnsureFormat.
	/// </summary>
	internal ViewState2 FormatInfo
	{
		set
		{
			formatInfo = value;
		}
	}
	internal ViewState2 PeekFormatInfo()
	{
		return formatInfo;
	}

	/// <summary>
	/// The entry starts at position xlsIndex in its owner with an empty TextHolder2.
	/// </summary>
	internal CellEntry(WorkbookContext workbook, RecordList5 columnsOrRows, int xlsIndex)
	{
		rowIndex = xlsIndex;
		owner = columnsOrRows;
		textHolder = new TextHolder2();
	}

	internal RecordList5 SheetRows()
	{
			return owner;
	}

	internal WorkbookContext OwnerWorkbook
	{
		get
		{
			return owner.Factory;
		}
	}

	internal Worksheet2 OwnerContext
	{
		get
		{
			return owner.Context;
		}
	}

	/// <summary>
	/// A byte array value is rendered back to formula text through the workbook's encoder, a string
	/// is returned as is, and null or any other type gives String.Empty.
	/// </summary>
	public string CellTextValue
	{
		get
		{
			if(cellValue is byte[])
			{
				byte[] formula = (byte[])cellValue;
				
				return OwnerWorkbook.rfp().EncodeSegment(-1, -1, formula, 0, 0, false);
			}
			else if(cellValue is string)
				return (string)cellValue;
			return String.Empty;
		}
	}

	/// <summary>
	/// Input is trimmed first, so "  abc " is stored as "abc". Whitespace-only input stores empty
	/// strings in both cellValue and cellText. Input starting with '=' loses that one character and
	/// is compiled, e.g. "=SUM(A1)" compiles "SUM(A1)"; if compiling yields no data the value
	/// becomes null.
	/// </summary>
	public void ParseCellInput(string value)
	{
		cellText = null;
		if(value == null)
			cellValue = null;
		else
		{
			string v = value.Trim();
			if(v == "")
			{
				cellValue = "";
				cellText = "";
			}
			else if(v[0] != '=')
				cellValue = v;
			else
			{
				v = v.Substring(1);
				FormulaBase ptgs = WriterFactory.Create(OwnerWorkbook, OwnerContext, v);
				object formula = ptgs.Data;
				if(formula != null)
					cellValue = formula;
				else
					cellValue = null;
			}
		}
	}
	internal void CellValue(object value)
	{
		this.cellValue = value;
	}
	internal object CellValue()
	{
		return cellValue;
	}

	public string CellName
	{
		get
		{
			return cellName;
		}
		internal set
		{
			cellName = value;
		}
	}

	/// <summary>
	/// Gives 0 when there is no formula, otherwise the formula's Column value.
	/// </summary>
	public int FormulaLength
	{
		get
		{
			if(cellFormula == null)
				return 0;
			return cellFormula.Column;
		}
	}
	/// <summary>
	/// Requires cellFormula to be set, since it is read without a null check; true when FirstRow
	/// differs from FirstColumn.
	/// </summary>
	public bool IsFormulaChanged
	{
		get
		{
			return !(cellFormula.FirstRow == cellFormula.FirstColumn);
		}
	}
	public string FormulaText
	{
		get
		{
			if(cellFormula == null)
				return null;
			return cellFormula.Text;
		}
		// Null, blank or a lone "=" clears the formula and returns at once, leaving isDirty and
		// the text run as they were. Any other text is compiled, marks the entry dirty and
		// truncates an existing text run.
		set
		{
			string formula = StripFormulaPrefix(value);
			if(formula == null)
			{
				cellFormula = null;
				return;
			}
			else if(formula == "")
			{
				cellFormula = null;
				return;
			}
			else
				cellFormula = WriterFactory.Create(OwnerWorkbook, OwnerContext, formula);

			isDirty = true;
			if(textRun != null)
				textRun.Truncate();
		}
	}
	/// <summary>
	/// Trims the input and removes one leading '='. Examples: "  =A1+B1 " gives "A1+B1", "==A1"
	/// gives "=A1", while "=" or "   " give null.
	/// </summary>
	private string StripFormulaPrefix(string value){
		if(value == null)
			return null;
		value = value.Trim();
		if(value == "")
			return null;
		if(value[0] == '=')
			value = value.Substring(1);
		if(value == "")
			return null;
		return value;
	}

	internal FormulaBase Formula()
	{
			return cellFormula;
	}
	internal void SetFormula(FormulaBase value)
	{
			cellFormula = value;
	}

	public string LowerBoundText
	{
		get
		{
			if(lowerBoundFormula == null)
				return null;
			return lowerBoundFormula.Text;
		}
		// Uses the same prefix handling as FormulaText, but neither this setter nor UpperBoundText
		// marks the entry dirty or touches the text run.
		set
		{
			string formula = StripFormulaPrefix(value);
			if(formula == null)
				lowerBoundFormula = null;
			else if(formula == "")
			{
				lowerBoundFormula = null;
			}
			else
				lowerBoundFormula = WriterFactory.Create(OwnerWorkbook, OwnerContext, formula);
		}
	}

	internal FormulaBase LowerBoundFormula()
	{
			return lowerBoundFormula;
	}
	internal void SetLowerBoundFormula(FormulaBase value)
	{
			lowerBoundFormula = value;
	}

	public string UpperBoundText
	{
		get
		{
			if(upperBoundFormula == null)
				return null;
			return upperBoundFormula.Text;
		}
		set
		{
			string formula = StripFormulaPrefix(value);
			if(formula == null)
				upperBoundFormula = null;
			else if(formula == "")
			{
				upperBoundFormula = null;
			}
			else
				upperBoundFormula = WriterFactory.Create(OwnerWorkbook, OwnerContext, formula);
		}
	}

	internal FormulaBase UpperBoundFormula()
	{
			return upperBoundFormula;
	}
	internal void SetUpperBoundFormula(FormulaBase value)
	{
			upperBoundFormula = value;
	}

	public CellEntryList StyleList()
	{
			if(styleList == null)
			{
				styleList = new CellEntryList(this);
			}
			return styleList;
	}
	internal CellEntryList PeekStyleList(){
		return styleList;
	}

	/// <summary>
	/// The local value is used only when the local format is pinned; otherwise the shared record's
	/// details decide, and false is returned when there are none. The setter always writes into the
	/// local format and creates it if needed.
	/// </summary>
	public bool IsFilled
	{
		get
		{
			if(formatInfo != null)
			{
				if(formatInfo.GetPinned())
				{
					return EnsureFormat.GetLocked();
				}
			}
			if(currentRecord.GetDetails() != null)
			{
				return currentRecord.Details().GetLocked();
			}
			return false;
		}
		set
		{
			EnsureFormat.SetLocked(value);
		}
	}

	/// <summary>
	/// Reads only the local format, with no fallback to the shared record, so it stays false until
	/// a local ViewState2 exists.
	/// </summary>
	public bool IsLocked
	{
		get
		{
			if(formatInfo != null)
			{
				return EnsureFormat.GetSuspended();
			}
			return false;
		}
		set
		{
			EnsureFormat.SetSuspended(value);
		}
	}

	/// <summary>
	/// False for any kind that is not an auto shape type. For those kinds the local visibility
	/// counts only when the local format is active; otherwise the shared details decide.
	/// </summary>
	public bool IsMergeTarget
	{
		get
		{
			if(!ShapeCollection2.IsAutoShapeType(ValueKind()))
				return false;

			if(formatInfo != null)
			{
				if(formatInfo.GetActive())
				{
					return EnsureFormat.GetVisible();
				}
			}
			if(currentRecord.Details() != null)
			{
				return this.currentRecord.Details().GetVisible();
			}
			return false;
		}
	}

	/// <summary>
	/// Ignored for kinds that are not auto shape types.
	/// </summary>
	public void SetMergeTarget(bool value)
	{
		if(!ShapeCollection2.IsAutoShapeType(ValueKind()))
			return;

		EnsureFormat.SetVisible(value);
	}

	/// <summary>
	/// Only form types report a value. A local format, when present, wins without any further
	/// check. The internal setter skips the kind check and uses AssignTarget, whereas Alignment2
	/// checks the kind and calls SetTarget.
	/// </summary>
	public TypeKind Alignment
	{
		get
		{
			if(!ShapeCollection2.IsFormType(ValueKind()))
				return default(TypeKind);

			if(formatInfo != null)
			{
				return EnsureFormat.GetTarget();
			}

			if(currentRecord.Details() != null)
			{
				return this.currentRecord.Details().GetTarget();
			}

			return default(TypeKind);
		}
		internal set
		{
			EnsureFormat.AssignTarget(value);
		}
	}

	public TypeKind Alignment2
	{
		get
		{
			return Alignment;
		}
		set
		{
			if(!ShapeCollection2.IsFormType(ValueKind()))
				return;

			EnsureFormat.SetTarget(value);
		}
	}

	public TypeKind Alignment3
	{
		set
		{
			Alignment2 = value;
		}
	}

	/// <summary>
	/// Takes the record found at the same index in this host's GroupItems as the source's record,
	/// so both hosts' lists must line up. That assignment comes first because creating the change
	/// handler later reads currentRecord. A byte array value is loaded in the source's context and
	/// rebuilt in this one. When the source has no value, formats or formulas, the matching parts
	/// here are left unchanged, while mergeRegion is cleared. cellName, resolvedIndex, the overflow
	/// and collapse flags, eventBinding and dependencyHandler are not copied.
	/// </summary>
	internal void CopyFrom(CellEntry source, PropertyBag properties)
	{
		SetCurrentRecord(owner.Host.GroupItems.GetAt(source.CurrentRecord().IndexInOwner()));

		if(source.cellValue != null)
		{
			cellText = source.cellText;
			if(source.cellValue is string)
			{
				cellValue = source.cellValue;
			}
			else if(source.cellValue is byte[])
			{
				FormulaBase sourceFormula = WriterFactory.Create(source.OwnerWorkbook, source.OwnerContext);
				sourceFormula.Load((byte[])source.cellValue);

				FormulaBase ptgs = WriterFactory.Create(OwnerWorkbook, OwnerContext);
				ptgs.Load(sourceFormula, source.OwnerContext.Count(), properties);
				cellValue = ptgs.Data;
			}
		}
		
		if(source.formatInfo != null)
		{
			formatInfo = new ViewState2(this);
			formatInfo.CopyFrom(source.formatInfo);
		}
		if(source.cellFormula != null)
		{
			cellFormula = WriterFactory.Create(OwnerWorkbook, OwnerContext);
			cellFormula.Load(source.cellFormula, OwnerContext.Count(), properties);
		}
		if(source.lowerBoundFormula != null)
		{
			lowerBoundFormula = WriterFactory.Create(OwnerWorkbook, OwnerContext);
			lowerBoundFormula.Load(source.lowerBoundFormula, OwnerContext.Count(), properties);
		}
		if(source.upperBoundFormula != null)
		{
			upperBoundFormula = WriterFactory.Create(OwnerWorkbook, OwnerContext);
			upperBoundFormula.Load(source.upperBoundFormula, OwnerContext.Count(), properties);
		}
		
		rowIndex = source.rowIndex;
		isDirty = source.isDirty;

		if(source.styleList != null && source.styleList.Count != 0)
			StyleList().CopyFrom(source.StyleList());

		retainFlag = source.retainFlag;
		if(source.mergeRegion != null)
		{
			if(mergeRegion == null)
				mergeRegion = new CellFormat3(this, SheetRows().Host);
			mergeRegion.CopyFrom(source.mergeRegion);
		}
		else
			mergeRegion = null;
		// Copied by reference, so both entries point at the same note object.
		parentNote = source.parentNote;

		// Text runs and style lists are copied only when they hold items, and they are created
		// here on demand.
		if(source.textRun != null && source.textRun.Count != 0)
			TextRun().CopyItemsFrom(source.textRun);

		if(source.primaryFormulaSettings != null)
			PrimaryFormulaSettings.CopyFrom(source.PrimaryFormulaSettings);
		if(source.secondaryFormulaSettings != null)
			SecondaryFormulaSettings.CopyFrom(source.SecondaryFormulaSettings);

		// The copy gets a new handler of type CellChangeCopy, not the CellChange type used by the
		// ChangeHandler getter.
		if(source.changeHandler != null)
		{
			changeHandler = new ChartItem(currentRecord.Owner().GetContext(), this, ChartElementType.CellChangeCopy);
			changeHandler.CopyFrom(source.changeHandler);
		}

		isFrozen = source.isFrozen;
		linkIndex = source.linkIndex;
	}

	public CellFormat3 MergeRegion()
	{
			if(mergeRegion == null)
				mergeRegion = new CellFormat3(this, SheetRows().Host);
			return mergeRegion;
	}
	internal CellFormat3 PeekMergeRegion(){
		return mergeRegion;
	}

	/// <summary>
	/// Position of the shared record inside its owner; CopyFrom relies on it to find the matching
	/// record.
	/// </summary>
	internal int RecordIndex
	{
		get
		{
			return currentRecord.IndexInOwner();
		}
	}

	public FunctionId ValueKind()
	{
			return currentRecord.Kind();
	}

	/// <summary>
	/// Steps: no-op for the same kind. A single-entry owner or any form type on either side only
	/// updates the host's ChartKind. Text boxes throw. Changes between two form controls or between
	/// a drawing and its Alt partner only adjust visibility, fill and weight, keeping the record as
	/// it is. After that the entry moves to another record whose Enabled state matches, by exact
	/// kind or by MatchesKind, and a new record is created when none fits.
	/// </summary>
	public void AssignValue(FunctionId value)
	{
		if(currentRecord.Kind() == value)
			return;

		SheetContext context = owner.Host;
		if(owner.Count == 1)
		{
			context.ChartKind = value;
			return;
		}
		if(ShapeCollection2.IsFormType(value))
		{
			context.ChartKind = value;
			return;
		}
		if(ShapeCollection2.IsFormType(context.ChartKind))
		{
			context.ChartKind = value;
			return;
		}
		if(ShapeCollection2.IsTextBox(value))
			throw new CriteriaException(StatusCode.None, "The cell kind cannot be changed.");

		// Label turns the bound presenter off, while the other form controls turn it on; check and
		// option buttons also set IsFilled to true.
		if(ShapeCollection2.IsFormControl(value) && ShapeCollection2.IsFormControl(currentRecord.Kind()))
		{
			switch(value)
			{
				case FunctionId.FormLabel:
					MinBound.SetVisible(false);
					HorizontalAlign = FontWeight.Heavy;
					break;
				case FunctionId.FormCheckBox:
					MinBound.SetVisible(true);
					IsFilled = true;
					HorizontalAlign = FontWeight.Regular;
					break;
				case FunctionId.FormOptionButton:
					MinBound.SetVisible(true);
					IsFilled = true;
					HorizontalAlign = FontWeight.Heavy;
					break;
				case FunctionId.FormListBox:
				case FunctionId.FormComboBox:
					MinBound.SetVisible(true);
					IsFilled = false;
					HorizontalAlign = FontWeight.Heavy;
					break;
			}
			return;
		}

		// A move toward the base drawing kind sets weight Heavy and a move toward its Alt form
		// sets Regular; any other pairing falls through to the general path.
		if(ShapeCollection2.IsLegacyDrawing(value))
		{
			FunctionId current = currentRecord.Kind();
			switch(value)
			{
				case FunctionId.DrawingLine:
					if(current == FunctionId.DrawingLineAlt)
					{
						HorizontalAlign = FontWeight.Heavy;
						return;
					}
					break;
				case FunctionId.DrawingRectangle:
					if(current == FunctionId.DrawingRectangleAlt)
					{
						HorizontalAlign = FontWeight.Heavy;
						return;
					}
					break;
				case FunctionId.DrawingOval:
					if(current == FunctionId.DrawingOvalAlt)
					{
						HorizontalAlign = FontWeight.Heavy;
						return;
					}
					break;
				case FunctionId.DrawingLineAlt:
					if(current == FunctionId.DrawingLine)
					{
						HorizontalAlign = FontWeight.Regular;
						return;
					}
					break;
				case FunctionId.DrawingRectangleAlt:
					if(current == FunctionId.DrawingRectangle)
					{
						HorizontalAlign = FontWeight.Regular;
						return;
					}
					break;
				case FunctionId.DrawingOvalAlt:
					if(current == FunctionId.DrawingOval)
					{
						HorizontalAlign = FontWeight.Regular;
						return;
					}
					break;
			}
		}

		// OleIcon retypes the current record in place and then carries on into the general path
		// below.
		if(ShapeCollection2.IsOleObject(currentRecord.Kind()))
		{
			FunctionId current = currentRecord.Kind();
			switch(value)
			{
				case FunctionId.OleEmbedded:
					if(current == FunctionId.OleLinked)
					{
						FormatData().ColorType(ColorKind.Custom);
						HorizontalAlign = FontWeight.Heavy;
						return;
					}
					if(current == FunctionId.OleIcon)
					{
						currentRecord.Kind(value);
						return;
					}
					break;
				case FunctionId.OleLinked:
					if(current == FunctionId.OleLinked)
					{
						FormatData().ColorType(ColorKind.Custom);
						HorizontalAlign = FontWeight.Regular;
						return;
					}
					if(current == FunctionId.OleIcon)
					{
						currentRecord.Kind(value);
						return;
					}
					break;
				case FunctionId.OleIcon:
					currentRecord.Kind(value);
					break;
			}
		}

		// single means no other entry counts on the previous record, so it can be retyped in place
		// or removed from the list.
		ChartOptions previous = currentRecord;
		bool single = previous.CountInOwner == 1;
		bool enabled = previous.Enabled();
		ResetTextRun();
		// An incompatible kind can only be taken from a record that is not enabled, and the result
		// is always enabled. When no record in the group is flagged, the entry's own record is
		// retyped or a new one is added; otherwise the first enabled record must be compatible
		// with the new kind.
		if(!ShapeCollection2.IsCompatibleKind(previous.Kind(), value))
		{
			if(previous.Enabled())
				throw new CriteriaException(StatusCode.None, "The cell kind cannot be changed.");
			enabled = true;
			if(!context.GroupItems.HasAnyFlagged)
			{
				if(single)
				{
					currentRecord.Kind(value);
					CurrentRecord().Enabled(true);
				}
				else
				{
					currentRecord = new ChartOptions(context.GroupItems, value, true);
					context.GroupItems.Add(currentRecord);
				}
				return;
			}
			if(!ShapeCollection2.IsCompatibleKind(context.GroupItems.FindFirst(true).Kind(), value))
				throw new CriteriaException(StatusCode.None, "The cell kind cannot be changed.");
		}
		// The record is removed only when this entry was its sole user, before a replacement is
		// searched for.
		if(single)
			context.GroupItems.Remove(currentRecord);

		// Only records with the same Enabled state are eligible: an exact kind match is reused as
		// is, while a MatchesKind match is reused and retyped to the new kind.
		foreach(ChartOptions record in context.GroupItems)
		{
			if(record.Enabled() != enabled)
				continue;
			if(record.Kind() == value)
			{
				currentRecord = record;
				return;
			}
			if(ShapeCollection2.MatchesKind(record.Kind(), value))
			{
				currentRecord = record;
				record.Kind(value);
				return;
			}
		}

		currentRecord = new ChartOptions(context.GroupItems, value, enabled);
		context.GroupItems.Add(currentRecord);
	}

	/// <summary>
	/// Always points the entry at the first record of the host's GroupItems.
	/// </summary>
	internal void ResetRecord(FunctionId value)
	{
		currentRecord = owner.Host.GroupItems.GetAt(0);
	}
	internal FunctionId CurrentValue()
	{
		return currentRecord.Kind();
	}
	internal ChartOptions CurrentRecord()
	{
			return currentRecord;
	}
	internal void SetCurrentRecord(ChartOptions value)
	{
			currentRecord = value;
	}
	internal bool IsDirty
	{
		get
		{
			return isDirty;
		}
		set
		{
			isDirty = value;
		}
	}

	/// <summary>
	/// True whenever the host does not plot visible cells only; otherwise the formula's IsShared
	/// flag decides, and false is returned when there is no formula.
	/// </summary>
	internal bool HasFormulaValue
	{
		get
		{
			if(!owner.Host.PlotVisibleOnly())
				return true;

			if(cellFormula != null)
				return cellFormula.IsShared;

			return false;
		}
	}

	/// <summary>
	/// Forces a local format; ResolveFormatProperties reads the local layout and then the shared
	/// one without creating anything.
	/// </summary>
	public ShapeStyle7 FormatProperties()
	{
		return EnsureFormat.GetLayout();
	}
	internal ShapeStyle7 PeekFormatProperties()
	{
		if(formatInfo == null)
			return null;

		return formatInfo.GetLayoutDirect();
	}
	internal ShapeStyle7 ResolveFormatProperties()
	{
		if(formatInfo != null)
		{
			if(formatInfo.GetLayoutDirect() != null)
				return formatInfo.GetLayoutDirect();
		}
		if(this.currentRecord.GetDetails() != null)
			return this.currentRecord.GetDetails().GetLayoutDirect();
		return null;
	}

	/// <summary>
	/// This property and the color and line properties after it go through FormatProperties, so
	/// even a read creates the local ViewState2.
	/// </summary>
	public FontWeight HorizontalAlign
	{
		get
		{
			return FormatProperties().Kind;
		}
		set
		{
			FormatProperties().Kind = value;
		}
	}

	public int VerticalAlign
	{
		get
		{
			return FormatProperties().FontSize;
		}
		// Values outside 2 to 72 are dropped without an error, e.g. 1 or 73 leave the size
		// unchanged.
		set
		{
			if(value < 2 || value > 72)
				return;
			FormatProperties().FontSize = value;
		}
	}

	public System.Drawing.Color BackColor
	{
		get
		{
			return FormatProperties().FillColor;
		}
		set
		{
			FormatProperties().FillColor = value;
		}
	}

	public ColorKind BorderStyle
	{
		get
		{
			return FormatProperties().FillKind;
		}
		set
		{
			FormatProperties().FillKind = value;
		}
	}

	public System.Drawing.Color ForeColor
	{
		get
		{
			return FormatProperties().LineColor;
		}
		set
		{
			FormatProperties().LineColor = value;
		}
	}

	public ColorKind PatternStyle
	{
		get
		{
			return FormatProperties().LineKind;
		}
		set
		{
			FormatProperties().LineKind = value;
		}
	}

	public bool IsWrapped
	{
		get
		{
			return currentRecord.Enabled();
		}
	}
	/// <summary>
	/// Moves the entry to a record whose Enabled state equals value. Form types cannot switch, and
	/// it also throws when the current record is not enabled and owner.CountMatching(false) is at
	/// most 1. The first record already in the target state must have a compatible kind. Otherwise
	/// the search mirrors AssignValue: reuse an exact kind, retype a matching one, or clone the
	/// current record.
	/// </summary>
	public void SyncMerge(bool value)
	{
		if(currentRecord.Enabled() == value)
			return;
		if(ShapeCollection2.IsFormType(currentRecord.Kind()))
			throw new CriteriaException(StatusCode.None, "The record state cannot be changed.");
		if(!currentRecord.Enabled() && owner.CountMatching(false) <= 1)
			throw new CriteriaException(StatusCode.None, "The record state cannot be changed.");

		SheetContext context = owner.Host;
		if(currentRecord.CountInOwner == 1)
			context.GroupItems.Remove(currentRecord);

		ChartOptions detectMatch = context.GroupItems.FindFirst(value);
		if(detectMatch == null)
		{
			// No record is in the target state yet, so a clone of the current one is added. When
			// enabling while neither default format is fixed and the secondary number format mode
			// is 0, the secondary default format is switched to Manual.
			ChartOptions created = new ChartOptions(context.GroupItems);
			created.CopyFrom(currentRecord);
			created.Enabled(value);
			currentRecord = created;
			context.GroupItems.Add(created);
			if(value && !context.DefaultFormat.IsFixed() && !context.SecondaryDefaultFormat.IsFixed() && context.SecondaryNumberFormat.GetMode() == 0)
				context.SecondaryDefaultFormat.SetMode(ValueKind5.Manual);
			return;
		}
		if(!ShapeCollection2.IsCompatibleKind(detectMatch.Kind(), currentRecord.Kind()))
			throw new CriteriaException(StatusCode.None, "The record state cannot be changed.");

		foreach(ChartOptions xlsPtg in context.GroupItems)
		{
			if(xlsPtg.Enabled() != value)
				continue;
			if(xlsPtg.Kind() == currentRecord.Kind())
			{
				currentRecord = xlsPtg;
				return;
			}
			if(ShapeCollection2.MatchesKind(xlsPtg.Kind(), currentRecord.Kind()))
			{
				xlsPtg.Kind(currentRecord.Kind());
				currentRecord = xlsPtg;
				return;
			}
		}

		ChartOptions copy = new ChartOptions(context.GroupItems);
		copy.CopyFrom(currentRecord);
		copy.Enabled(value);
		currentRecord = copy;
		context.GroupItems.Add(copy);
	}
	/// <summary>
	/// Created on first access; the primary settings pass false to the constructor and the
	/// secondary ones pass true.
	/// </summary>
	public CellFormulaSettings PrimaryFormulaSettings
	{
		get
		{
			if(primaryFormulaSettings == null)
			{
				primaryFormulaSettings = new CellFormulaSettings(this, false);
			}
			return primaryFormulaSettings;
		}
	}
	internal CellFormulaSettings PeekPrimaryFormulaSettings(){
		return primaryFormulaSettings;
	}
	public CellFormulaSettings SecondaryFormulaSettings
	{
		get
		{
			if(secondaryFormulaSettings == null)
			{
				secondaryFormulaSettings = new CellFormulaSettings(this, true);
			}
			return secondaryFormulaSettings;
		}
	}
	internal CellFormulaSettings PeekSecondaryFormulaSettings(){
		return secondaryFormulaSettings;
	}

	/// <summary>
	/// From here on, most properties forward directly to currentRecord, so any other entry that
	/// holds the same ChartOptions object sees the change.
	/// </summary>
	public bool IsShrinkToFit
	{
		get
		{
			return currentRecord.IsEditable();
		}
		set
		{
			currentRecord.IsEditable(value);
		}
	}

	public ElementRecord IndentValue
	{
		get
		{
			return currentRecord.PrimaryLabel();
		}
	}

	public bool IsRotated
	{
		get
		{
			return currentRecord.AutoSize();
		}
		set
		{
			currentRecord.AutoSize(value);
		}
	}

	public ElementRecord RotationValue
	{
		get
		{
			return currentRecord.SecondaryLabel();
		}
	}
	public bool IsVerticalText
	{
		get
		{
			return currentRecord.Transparent();
		}
		set
		{
			currentRecord.Transparent(value);
		}
	}

	public ElementRecord ProtectionValue
	{
		get
		{
			return currentRecord.TertiaryLabel();
		}
	}
	public bool IsProtected
	{
		get
		{
			return currentRecord.Hidden();
		}
		set
		{
			currentRecord.Hidden(value);
		}
	}

	public WorkbookPartHost Border
	{
		get
		{
			return currentRecord.LeftBorder();
		}
	}

	public WorkbookPartHost BottomBorder
	{
		get
		{
			return currentRecord.RightBorder();
		}
	}
	public bool IsHidden
	{
		get
		{
			return currentRecord.Printable();
		}
		set
		{
			currentRecord.Printable(value);
		}
	}

	/// <summary>
	/// The getter narrows the record's value to short.
	/// </summary>
	public short FontIndex
	{
		get
		{
			return (short)currentRecord.ZoomPercent();
		}
		set
		{
			currentRecord.ZoomPercent(value);
		}
	}

	public short NumberFormatIndex
	{
		get
		{
			return (short)currentRecord.Rotation();
		}
		set
		{
			currentRecord.Rotation(value);
		}
	}

	public short XfIndex
	{
		get
		{
			return (short)currentRecord.Overlap();
		}
		set
		{
			currentRecord.Overlap(value);
		}
	}

	public short PrefixIndex
	{
		get
		{
			return (short)currentRecord.HoleSizePercent();
		}
		set
		{
			currentRecord.HoleSizePercent(value);
		}
	}
	public ViewMode4 DataValue
	{
		get
		{
			return currentRecord.FillFormat();
		}
		// Setting a fill format also turns off auto scale on the record, the flag IsNumeric reads.
		set
		{
			currentRecord.FillFormat(value);
			currentRecord.UseAutoScale(false);
		}
	}
	public double NumericValue
	{
		get
		{
			return currentRecord.ScaleFactor();
		}
		set
		{
			currentRecord.ScaleFactor(value);
		}
	}

	public bool IsNumeric
	{
		get
		{
			return currentRecord.UseAutoScale();
		}
	}
	public int Precision
	{
		get
		{
			return currentRecord.ScalePercent();
		}
		set
		{
			currentRecord.ScalePercent(value);
		}
	}
	public GradientDirection RichValue
	{
		get
		{
			return currentRecord.LineFormat();
		}
		set
		{
			currentRecord.LineFormat(value);
		}
	}

	public bool HasRichValue
	{
		get
		{
			return currentRecord.SizeWithWindow();
		}
	}
	/// <summary>
	/// Write-only counterpart of HasRichValue.
	/// </summary>
	public bool IsAutoSized
	{
		set
		{
			currentRecord.SizeWithWindow(value);
		}
	}
	public int AutoSizeWidth
	{
		get
		{
			return currentRecord.DepthPercent();
		}
		set
		{
			currentRecord.DepthPercent(value);
		}
	}
	/// <summary>
	/// Reads the level from the local zoom, then from the shared details' zoom, and gives 0 when
	/// neither exists. The setter works only for text-based or comment-shape kinds, silently
	/// ignores the rest, and creates the local format and zoom.
	/// </summary>
	public int IndentLevel
	{
		get
		{
			if(formatInfo != null)
			{
				if(formatInfo.GetZoomDirect() != null)
					return formatInfo.GetZoomDirect().GetLevel();
			}
			if(currentRecord.GetDetails() == null)
				return 0;
			else if(currentRecord.Details().GetZoomDirect() == null)
				return 0;
			else
				return currentRecord.Details().GetZoom().GetLevel();
		}
		set
		{
			if(ShapeCollection2.IsTextBased(currentRecord.Kind()) || ShapeCollection2.IsCommentShape(currentRecord.Kind()))
			{
				EnsureFormat.GetZoom().SetLevel(value);
			}
		}
	}
	/// <summary>
	/// True only when no zoom object exists at either level, which is the case where IndentLevel
	/// falls back to 0.
	/// </summary>
	internal bool HasMergedRange
	{
		get
		{
			if(formatInfo != null && formatInfo.GetZoomDirect() != null)
				return false;
			else if(currentRecord.GetDetails() == null)
				return true;
			else if(currentRecord.Details().GetZoomDirect() == null)
				return true;
			else
				return false;
		}
	}
	public bool IsSpilled
	{
		get
		{
			return currentRecord.Shadow();
		}
		set
		{
			currentRecord.Shadow(value);
		}
	}
	public bool HasSpill
	{
		get
		{
			return currentRecord.ShowLabels();
		}
		set
		{
			currentRecord.ShowLabels(value);
		}
	}
	/// <summary>
	/// Copied by CopyFrom, unlike IsOverflowing and IsCollapsed.
	/// </summary>
	internal bool IsFrozen
	{
		get
		{
			return isFrozen;
		}
		set
		{
			isFrozen = value;
		}
	}
	internal bool IsOverflowing
	{
		get
		{
			return isOverflowing;
		}
		set
		{
			isOverflowing = value;
		}
	}
	internal bool IsCollapsed
	{
		get
		{
			return isCollapsed;
		}
		set
		{
			isCollapsed = value;
		}
	}
	internal CellRange6 EventBinding
	{
		get
		{
			return eventBinding;
		}
		set
		{
			eventBinding = value;
		}
	}

	public ElementRecord SourceValue
	{
		get
		{
			return currentRecord.TitleLabel();
		}
	}
	internal ElementRecord ParentNoteValue(){
		return parentNote;
	}

	/// <summary>
	/// Created on first access with the context of the shared record's owner; DependencyHandler
	/// uses the owner's host.
	/// </summary>
	internal ChartItem ChangeHandler
	{
		get
		{
			if(changeHandler == null)
				changeHandler = new ChartItem(currentRecord.Owner().GetContext(), this, ChartElementType.CellChange);
			return changeHandler;
		}
	}

	/// <summary>
	/// Linear scan by reference, so its cost grows with the owner's size. It returns 0 when the
	/// entry is not found, which looks the same as the first position; ClearRange and ValueAt use
	/// this result.
	/// </summary>
	internal int IndexOfSelf
	{
		get
		{
			for(int i = 0; i < SheetRows().Count; i++)
			{
				if(owner.RecordAt(i) == this)
					return i;
			}
			return 0;
		}
	}

	/// <summary>
	/// Keyed by the entry's current position, so after reordering it looks up a different item; the
	/// lookup adds an item when none exists.
	/// </summary>
	public CellRef ValueAt
	{
		get
		{
			PageCollection pages = SheetRows().Host.BinaryPart.Items;
			return pages.GetOrAdd(IndexOfSelf);
		}
	}
	/// <summary>
	/// Gives null without creating the item collection when it has not been built.
	/// </summary>
	internal CellRef PeekValueAt()
	{
		if(SheetRows().Host.BinaryPart.PeekItems() == null)
			return null;
		return SheetRows().Host.BinaryPart.Items.Find(IndexOfSelf);
	}

	/// <summary>
	/// The local format's Dirty flag wins when a local format exists; otherwise the shared details
	/// decide, and false is returned when there are none.
	/// </summary>
	internal bool IsReadOnly
	{
		get
		{
			if(formatInfo != null)
				return formatInfo.Dirty;
			if(currentRecord.GetDetails() != null)
				return currentRecord.Details().Dirty;
			return false;
		}
	}

	public ChartItem DependencyHandler
	{
		get
		{
			if(dependencyHandler == null)
				dependencyHandler = new ChartItem(owner.Host, this, ChartElementType.CellDependency);
			return dependencyHandler;
		}
	}

	internal ChartItem PeekDependencyHandler()
	{
		return dependencyHandler;
	}
}
