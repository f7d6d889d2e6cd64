/*
 * Wraps one target object with a kind tag and holds the optional format parts attached to it:
 * shadow, border, fill, text and frame. Each part is created on first use with this item as owner,
 * while the matching Get method returns the field as is, so callers can test for a part without
 * creating it. The kind tag decides which cast and accessor the resolver switches use to reach the
 * target's colour format and element record. Each resolver comes in two forms: a read-only form,
 * and a form that CopyFrom writes into. ApplyTo and Refresh keep a boolean on view, cell and tab
 * targets in step with whether the fill holds a protection part.
 */
using System.Drawing;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class ChartItem
{
	/// <summary>
	/// Comes from the constructor argument or from the sheet, and is passed to the colour built in
	/// ApplyDefaultFill.
	/// </summary>
	private Workbook2 workbook;
	/// <summary>
	/// The kind must match the runtime type of target, because every switch below casts by kind and
	/// a mismatched pair throws on the cast.
	/// </summary>
	internal object target;
	internal ChartElementType targetKind;
	/// <summary>
	/// Null until Shadow, SetShadow or a copy sets it; ClearShadow and ClearFormats reset it to
	/// null.
	/// </summary>
	private StyleContext shadow;
	private BorderFormat3 border;
	private ChartFillFormat fillFormat;
	private SheetPropertiesAdapter textFormat;
	private FrameFormat2 frameFormat;

	internal ChartItem(Workbook2 workbook,object target,ChartElementType targetKind)
	{
		this.workbook=workbook;
		this.target=target;
		this.targetKind=targetKind;
	}
	/// <summary>
	/// Same as the first constructor, but takes the workbook from the sheet.
	/// </summary>
	internal ChartItem(SheetContext sheet,object target,ChartElementType targetKind)
	{
		this.workbook=sheet.GetWorkbook();
		this.target=target;
		this.targetKind=targetKind;
	}

	internal Workbook2 ParentSheet()
	{
			return this.workbook;
		}

	/// <summary>
	/// Returns the field without creating it, so null means no shadow has been set; Shadow is the
	/// form that creates one.
	/// </summary>
	internal StyleContext GetShadowFormat()
	{
		return this.shadow;
	}

	internal StyleContext Shadow()
	{
			if(this.shadow==null)
			{
				this.shadow=new StyleContext(this);
			}
			return this.shadow;
		}

	internal void SetShadow(StyleContext value)
	{
		this.shadow=value;
	}

	internal void ClearShadow()
	{
		this.shadow=null;
	}

	internal BorderFormat3 GetBorderFormat()
	{
		return this.border;
	}

	internal BorderFormat3 BorderFormat()
	{
			if(this.border==null)
			{
				this.border=new BorderFormat3(this);
			}
			return this.border;
		}

	internal void SetBorderFormat(BorderFormat3 value)
	{
		this.border=value;
	}

	internal ChartFillFormat GetFillFormat()
	{
		return this.fillFormat;
	}

	internal ChartFillFormat FillFormat()
	{
			if(this.fillFormat==null)
			{
				this.fillFormat=new ChartFillFormat(this);
			}
			return this.fillFormat;
		}

	/// <summary>
	/// Copies fill, shadow and border. Each part present on the source is rebuilt with this item as
	/// owner and then filled through CopyFrom. A part missing on the source leaves this item's
	/// existing part untouched.
	/// </summary>
	internal void CopyFillFrom(ChartItem source)
	{
		if(source.fillFormat!=null)
		{
			this.fillFormat=new ChartFillFormat(this);
			this.fillFormat.CopyFrom(source.fillFormat);
		}
		if(source.shadow!=null)
		{
			this.shadow=new StyleContext(this);
			this.shadow.CopyFrom(source.shadow);
		}
		if(source.border!=null)
		{
			this.border=new BorderFormat3(this);
			this.border.CopyFrom(source.border);
		}
	}

	/// <summary>
	/// Does the same three part copies, then copies data held on the target itself. The source is
	/// read through ResolveValue and GetFormatValue, and the destination comes from ResolveSource
	/// and FormatValue. A null on either side skips that step, so a cell holding a drawing copies
	/// no colour format.
	/// </summary>
	internal void CopyFrom(ChartItem source)
	{
		if(source.fillFormat!=null)
		{
			this.fillFormat=new ChartFillFormat(this);
			this.fillFormat.CopyFrom(source.fillFormat);
		}
		if(source.shadow!=null)
		{
			this.shadow=new StyleContext(this);
			this.shadow.CopyFrom(source.shadow);
		}
		if(source.border!=null)
		{
			this.border=new BorderFormat3(this);
			this.border.CopyFrom(source.border);
		}
		if(source.ResolveValue()!=null)
		{
			ShapeColorFormat color=this.ResolveSource();
			if(color!=null)
			{
				color.CopyFrom(source.ResolveValue());
			}
		}
		if(source.GetFormatValue()!=null)
		{
			ElementRecord record=this.FormatValue();
			if(record!=null)
			{
				record.CopyFrom(source.GetFormatValue());
			}
		}
	}

	/// <summary>
	/// Pushes HasFill onto the target as the view's hidden flag, the cell's lock or the tab's
	/// enabled state; other kinds are left unchanged.
	/// </summary>
	internal void ApplyTo()
	{
		if(this.targetKind==ChartElementType.View)
		{
			((ViewNode)this.target).SetIsHidden(this.HasFill);
			return;
		}
		if(this.targetKind==ChartElementType.Cell)
		{
			((CellEntry)this.target).IsLocked=this.HasFill;
			return;
		}
		if(this.targetKind==ChartElementType.Tab)
		{
			((TabState)this.target).SetEnabled(this.HasFill);
		}
	}

	/// <summary>
	/// Reverse of ApplyTo: reads the flag from a view, cell or tab target and calls
	/// ApplyDefaultFill only when the flag differs from HasFill. For example, a locked cell whose
	/// item has no fill calls ApplyDefaultFill(true).
	/// </summary>
	internal void Refresh()
	{
		bool found=false;
		bool value=false;
		if(this.targetKind==ChartElementType.View)
		{
			found=true;
			value=((ViewNode)this.target).GetIsHidden();
		}
		else if(this.targetKind==ChartElementType.Cell)
		{
			found=true;
			value=((CellEntry)this.target).IsLocked;
		}
		else if(this.targetKind==ChartElementType.Tab)
		{
			found=true;
			value=((TabState)this.target).IsEnabled();
		}
		// found stays false for other kinds, so they never touch the fill.
		if(found&&this.HasFill!=value)
		{
			this.ApplyDefaultFill(value);
		}
	}

	/// <summary>
	/// True only when a fill part exists and its protection part is set; reading it never creates
	/// the fill.
	/// </summary>
	internal bool HasFill
	{
		get
		{
			if(this.fillFormat==null)
			{
				return false;
			}
			return this.fillFormat.GetProtection()!=null;
		}
	}

	/// <summary>
	/// Always creates the fill if needed and clears its defaults, so false leaves it cleared. True
	/// then sets a black RGB colour and fixed width, offset and outer border on the fill's
	/// protection part.
	/// </summary>
	internal void ApplyDefaultFill(bool value)
	{
		this.FillFormat().ClearDefaults();
		if(!value)
		{
			return;
		}
		CellFormat10 protection=this.FillFormat().Protection;
		CellsColor color=new CellsColor(this.workbook);
		color.bagm.SetColor(FormulaErrorKind.Rgb,Color.Black.ToArgb());
		protection.SetFillColor(color);
		protection.width=2700000;
		protection.offset=35921;
		protection.border=RangeFlags.Outer;
	}

	internal void ResetShadow()
	{
		this.Shadow().Alignment=FormulaToken4.Default;
	}

	/// <summary>
	/// Read-only lookup of the target's colour format by kind. A Control target is itself the
	/// format, and kinds not listed return null.
	/// </summary>
	internal ShapeColorFormat ResolveValue()
	{
		switch(this.targetKind)
		{
			case ChartElementType.Format:
				return ((ChartElementFormat)this.target).FillOrNull();
			case ChartElementType.Shape:
				return ((ShapeStyle7)this.target).GetLine();
			case ChartElementType.Tab:
				return ((TabState)this.target).ResolveAnchor();
			case ChartElementType.Cell:
				// A cell holding a drawing yields no colour format.
				if(this.IsDrawingCell((CellEntry)this.target))
				{
					return null;
				}
				return ((CellEntry)this.target).PeekFormatData();
			case ChartElementType.WorkbookPart:
				return ((WorkbookPartHost)this.target).ExistingFontPart();
			case ChartElementType.Control:
				return (ShapeColorFormat)this.target;
			case ChartElementType.View:
				return ((ViewNode)this.target).GetLayerCached();
			default:
				return null;
		}
	}

	/// <summary>
	/// Tests the kind of the cell's current record. Legacy drawings and text boxes count unless the
	/// kind is Note, and form controls, charts and pictures count in all cases, so a Note kind can
	/// pass only through the second test.
	/// </summary>
	private bool IsDrawingCell(CellEntry cell)
	{
		FunctionId kind=cell.CurrentRecord().Kind();
		bool isText=ShapeCollection2.IsLegacyDrawing(kind)||ShapeCollection2.IsTextBox(kind);
		bool isControl=ShapeCollection2.IsFormControl(kind);
		if(isText&&kind!=FunctionId.Note)
		{
			return true;
		}
		return isControl||kind==FunctionId.Chart||kind==FunctionId.Picture;
	}

	/// <summary>
	/// Same mapping as ResolveValue, but through the accessors that CopyFrom writes into.
	/// </summary>
	internal ShapeColorFormat ResolveSource()
	{
			switch(this.targetKind)
			{
				case ChartElementType.Format:
					return ((ChartElementFormat)this.target).Fill();
				case ChartElementType.Shape:
					return ((ShapeStyle7)this.target).Line;
				case ChartElementType.Tab:
					return ((TabState)this.target).Anchor();
				case ChartElementType.Cell:
					if(this.IsDrawingCell((CellEntry)this.target))
					{
						return null;
					}
					return ((CellEntry)this.target).FormatData();
				case ChartElementType.WorkbookPart:
					return ((WorkbookPartHost)this.target).FontPart;
				case ChartElementType.Control:
					return (ShapeColorFormat)this.target;
				case ChartElementType.View:
					return ((ViewNode)this.target).GetLayer();
				default:
					return null;
			}
		}

	/// <summary>
	/// Read-only lookup of the target's element record by kind. ElementRecord and NestedRecord
	/// targets are returned as the record, and the Line, SecondLine and label kinds read different
	/// records from the same target type.
	/// </summary>
	internal ElementRecord GetFormatValue()
	{
		switch(this.targetKind)
		{
			case ChartElementType.Format:
				return ((ChartElementFormat)this.target).BorderOrNull();
			case ChartElementType.Line:
				return ((ChartElementFormat)this.target).LineOrNull();
			case ChartElementType.SecondLine:
				return ((ChartElementFormat)this.target).SecondLineOrNull();
			case ChartElementType.Node:
				return ((NodeState)this.target).PeekSorter();
			case ChartElementType.Shape:
				return ((ShapeStyle7)this.target).GetFill();
			case ChartElementType.Tab:
				return ((TabState)this.target).ResolveBounds();
			case ChartElementType.ElementRecord:
				return (ElementRecord)this.target;
			case ChartElementType.NestedRecord:
				return (ElementRecord)this.target;
			case ChartElementType.Cell:
				return ((CellEntry)this.target).PeekRange();
			case ChartElementType.WorkbookPart:
				return ((WorkbookPartHost)this.target).ExistingFillPart();
			case ChartElementType.Control:
				return ((ControlHost)this.target).GetSurface();
			case ChartElementType.View:
				return ((ViewNode)this.target).GetSurfaceCached();
			case ChartElementType.SecondaryLabel:
				return ((ChartOptions)this.target).GetSecondaryLabel();
			case ChartElementType.TertiaryLabel:
				return ((ChartOptions)this.target).GetTertiaryLabel();
			case ChartElementType.PrimaryLabel:
				return ((ChartOptions)this.target).GetPrimaryLabel();
			case ChartElementType.TitleLabel:
				return ((ChartOptions)this.target).GetTitleLabel();
			case ChartElementType.CellNote:
				return ((CellEntry)this.target).ParentNoteValue();
			default:
				return null;
		}
	}

	/// <summary>
	/// Counterpart of GetFormatValue that CopyFrom writes into; for Control targets both forms call
	/// GetSurface.
	/// </summary>
	internal ElementRecord FormatValue()
	{
			switch(this.targetKind)
			{
				case ChartElementType.Format:
					return ((ChartElementFormat)this.target).Border();
				case ChartElementType.Line:
					return ((ChartElementFormat)this.target).LineOrCreate();
				case ChartElementType.SecondLine:
					return ((ChartElementFormat)this.target).SecondLine();
				case ChartElementType.Node:
					return ((NodeState)this.target).GetSorter();
				case ChartElementType.Shape:
					return ((ShapeStyle7)this.target).Fill;
				case ChartElementType.Tab:
					return ((TabState)this.target).Bounds();
				case ChartElementType.ElementRecord:
					return (ElementRecord)this.target;
				case ChartElementType.NestedRecord:
					return (ElementRecord)this.target;
				case ChartElementType.Cell:
					return ((CellEntry)this.target).MaxBound;
				case ChartElementType.WorkbookPart:
					return ((WorkbookPartHost)this.target).FillPart;
				case ChartElementType.Control:
					return ((ControlHost)this.target).GetSurface();
				case ChartElementType.View:
					return ((ViewNode)this.target).GetSurface();
				case ChartElementType.SecondaryLabel:
					return ((ChartOptions)this.target).SecondaryLabel();
				case ChartElementType.TertiaryLabel:
					return ((ChartOptions)this.target).TertiaryLabel();
				case ChartElementType.PrimaryLabel:
					return ((ChartOptions)this.target).PrimaryLabel();
				case ChartElementType.TitleLabel:
					return ((ChartOptions)this.target).TitleLabel();
				case ChartElementType.CellNote:
					return ((CellEntry)this.target).SourceValue;
				default:
					return null;
			}
		}

	/// <summary>
	/// Reading this creates the fill if needed, then returns its Fonts.
	/// </summary>
	public GlowFormat FillColor
	{
		get
		{
			return this.FillFormat().Fonts;
		}
	}

	/// <summary>
	/// Clears Fonts only when a fill exists, and never creates one.
	/// </summary>
	public void ResetColor()
	{
		if(this.fillFormat!=null)
		{
			this.fillFormat.Fonts=null;
		}
	}

	/// <summary>
	/// False when the fill or its Fonts is missing; otherwise the result of HasTint on the Fonts.
	/// </summary>
	public bool HasColor()
	{
		if(this.fillFormat==null)
		{
			return false;
		}
		if(this.fillFormat.GetFonts()==null)
		{
			return false;
		}
		return this.fillFormat.GetFonts().HasTint();
	}

	/// <summary>
	/// Created on first read with this item as owner, as is FrameFormat below.
	/// </summary>
	public SheetPropertiesAdapter TextFormat
	{
		get
		{
			if(this.textFormat==null)
			{
				this.textFormat=new SheetPropertiesAdapter(this);
			}
			return this.textFormat;
		}
	}

	/// <summary>
	/// True only when both border and shadow are set.
	/// </summary>
	public bool HasAnyFormat()
	{
		return this.border!=null&&this.shadow!=null;
	}

	/// <summary>
	/// Drops border and shadow; the fill, text and frame parts stay.
	/// </summary>
	public void ClearFormats()
	{
		this.border=null;
		this.shadow=null;
	}

	/// <summary>
	/// Returns 0 when no fill exists, so reading never creates one; SetTransparency does create it.
	/// </summary>
	public double Transparency
	{
		get
		{
			if(this.fillFormat==null)
			{
				return 0d;
			}
			return this.FillFormat().SizeInches;
		}
	}

	public void SetTransparency(double value)
	{
		this.FillFormat().SizeInches=value;
	}

	public FrameFormat2 FrameFormat
	{
		get
		{
			if(this.frameFormat==null)
			{
				this.frameFormat=new FrameFormat2(this);
			}
			return this.frameFormat;
		}
	}

	/// <summary>
	/// Clears the fill's defaults only when a fill exists, and keeps the fill object.
	/// </summary>
	public void ClearFill()
	{
		if(this.fillFormat!=null)
		{
			this.fillFormat.ClearDefaults();
		}
	}

	/// <summary>
	/// True when a fill exists and holds a protection part or a patterns part.
	/// </summary>
	public bool HasFillOrColor()
	{
		if(this.fillFormat==null)
		{
			return false;
		}
		CellFormat10 protection=this.fillFormat.GetProtection();
		CellStyle5 patterns=this.fillFormat.GetPatterns();
		return protection!=null||patterns!=null;
	}
}
