/*
 * Holds the fill, line and shadow formatting of an owner object, plus a kind preset and a font
 * size. The sub-objects are created lazily from the view state's host on first access. Most
 * setters change a sub-object, then call Reset and UpdateAutoKind, which swaps an Automatic kind
 * for a preset picked from the owner's index. AssignKind and the Apply methods change state
 * without calling Reset, and GetFill/GetLine return the fields without creating them, so they may
 * return null.
 */
using System;
using GdipColor = System.Drawing.Color;

internal class ShapeStyle7
{
	private ElementRecord fill;

	private ShapeColorFormat line;

	private FontWeight kind = FontWeight.Automatic;

	private object owner;

	private ViewState2 viewState;

	private ChartItem shadow;

	private int fontSize = 5;

	internal bool isValid = true;

	internal void Reset()
	{
		viewState.Disable(null);
	}

	public ElementRecord Fill
	{
		get
		{
			if (fill == null)
			{
				fill = new ElementRecord(viewState.GetHost(), this);
			}
			return fill;
		}
	}

	public ShapeColorFormat Line
	{
		get
		{
			if (line == null)
			{
				line = new ShapeColorFormat(viewState.GetHost(), this);
			}
			return line;
		}
	}

	/// <summary>
	/// Only Automatic and Preset5 also rewrite the fill and line; any other value is just stored
	/// after Reset, and reading Fill and Line here creates them if needed.
	/// </summary>
	public FontWeight Kind
	{
		get
		{
			return kind;
		}
		set
		{
			kind = value;
			Reset();
			switch (value)
			{
			case FontWeight.Automatic:
				Fill.aoko(FillPatternMode.Automatic);
				Line.ColorType(ColorKind.Automatic);
				break;
			case FontWeight.Preset5:
				Fill.aoko(FillPatternMode.None);
				Line.ColorType(ColorKind.None);
				break;
			}
		}
	}

	internal void AssignKind(FontWeight A_0)
	{
		kind = A_0;
	}

	public int FontSize
	{
		get
		{
			return fontSize;
		}
		set
		{
			// The accepted range is inclusive, so both 2 and 72 are allowed.
			if (value < 2 || value > 72)
			{
				throw new ArgumentException("The font height must be >= 2 or <= 72.");
			}
			fontSize = value;
			Reset();
			UpdateAutoKind();
			isValid = false;
		}
	}

	internal ShapeColorFormat GetLine()
	{
		return line;
	}

	internal ElementRecord GetFill()
	{
		return fill;
	}

	/// <summary>
	/// The starting font size is 7 when the host workbook reports IsPending and 5 otherwise,
	/// including when there is no host.
	/// </summary>
	internal ShapeStyle7(object A_0, ViewState2 A_1)
	{
		owner = A_0;
		viewState = A_1;
		SheetContext sheetContext = A_1.GetHost();
		if (sheetContext != null && sheetContext.Workbook.rgl().IsPending)
		{
			fontSize = 7;
		}
		else
		{
			fontSize = 5;
		}
	}

	internal void ApplyShapeType(FunctionId A_0)
	{
		switch (A_0)
		{
		case FunctionId.Function37:
		case FunctionId.Function38:
		case FunctionId.Function39:
		case FunctionId.Function57:
		case FunctionId.Function62:
		case FunctionId.Function64:
			Kind = FontWeight.Preset5;
			Reset();
			break;
		}
	}

	/// <summary>
	/// Kind is copied directly, but FontSize goes through its setter, so it is range-checked, calls
	/// Reset, may replace a copied Automatic kind with a preset, and clears isValid. A sub-object
	/// is replaced only when the source has one; otherwise this instance keeps its own.
	/// </summary>
	internal void CopyFrom(ShapeStyle7 A_0)
	{
		kind = A_0.kind;
		FontSize = A_0.FontSize;
		if (A_0.fill != null)
		{
			fill = new ElementRecord(viewState.GetHost(), this);
			fill.aoko(A_0.fill);
		}
		if (A_0.line != null)
		{
			line = new ShapeColorFormat(viewState.GetHost(), this);
			line.CopyFrom(A_0.line);
		}
		if (A_0.shadow != null)
		{
			shadow = new ChartItem(viewState.GetHost(), this, ChartElementType.Shadow);
			shadow.CopyFrom(A_0.shadow);
		}
	}

	internal GdipColor FillColor
	{
		get
		{
			return Fill.GetColor();
		}
		set
		{
			Fill.aoko(value);
			Fill.aoko(FillPatternMode.Solid);
			Reset();
			UpdateAutoKind();
		}
	}

	internal ColorKind FillKind
	{
		get
		{
			// Reading the kind does not create the fill; with no fill it reports Automatic.
			if (fill != null)
			{
				switch (fill.aoll())
				{
				case FillPatternMode.Automatic:
					return ColorKind.Automatic;
				case FillPatternMode.Solid:
					// A solid fill still counts as Automatic when the formula's fqf check is true.
					if (fill.CellFormula.fqf())
					{
						return ColorKind.Automatic;
					}
					return ColorKind.Custom;
				case FillPatternMode.None:
					return ColorKind.None;
				}
			}
			return ColorKind.Automatic;
		}
		set
		{
			switch (value)
			{
			case ColorKind.Automatic:
				Fill.aoko(FillPatternMode.Automatic);
				Fill.CellFormula.IsSystem(true);
				break;
			case ColorKind.None:
				Fill.aoko(FillPatternMode.None);
				break;
			default:
				Fill.aoko(FillPatternMode.Solid);
				break;
			}
			Reset();
			UpdateAutoKind();
		}
	}

	internal GdipColor LineColor
	{
		get
		{
			return Line.DisplayColor();
		}
		set
		{
			Line.DisplayColor(value);
			Line.ColorType(ColorKind.Custom);
			Reset();
			UpdateAutoKind();
		}
	}

	internal ColorKind LineKind
	{
		get
		{
			return Line.ColorType();
		}
		set
		{
			Line.ColorType(value);
			Reset();
			UpdateAutoKind();
		}
	}

	/// <summary>
	/// Unlike the FillKind setter, Automatic here leaves the pattern mode unchanged, and nothing
	/// calls Reset or UpdateAutoKind.
	/// </summary>
	internal void ApplyFillKind(ColorKind A_0)
	{
		switch (A_0)
		{
		case ColorKind.Automatic:
			Fill.CellFormula.IsSystem(true);
			break;
		case ColorKind.None:
			Fill.aoko(FillPatternMode.None);
			break;
		default:
			Fill.aoko(FillPatternMode.Solid);
			break;
		}
	}

	internal void ApplyLineKind(ColorKind A_0)
	{
		Line.ColorType(A_0);
	}

	/// <summary>
	/// The host is found through the owner's concrete type; a null owner or any other type gives
	/// null.
	/// </summary>
	internal SheetContext GetShapeHost()
	{
		if (owner == null)
		{
			return null;
		}
		if (owner is TabState)
		{
			return ((TabState)owner).Context().SheetRows().Host;
		}
		if (owner is CellEntry)
		{
			return ((CellEntry)owner).SheetRows().Host;
		}
		if (owner is ChartOptions)
		{
			return ((ChartOptions)owner).Owner().krn();
		}
		return null;
	}

	private void UpdateAutoKind()
	{
		if (kind != FontWeight.Automatic)
		{
			return;
		}
		// Owners other than CellEntry use index 0, giving case 2 and Preset3. For example, index
		// 12 becomes 12 % 9 = 3, plus 2 is 5, giving Preset10. A negative index stays negative
		// under C# %, matches no case, and leaves the kind Automatic.
		int num = 0;
		if (owner is CellEntry)
		{
			num = ((CellEntry)owner).IndexOfSelf;
		}
		num %= 9;
		num += 2;
		switch (num)
		{
		case 2:
			kind = FontWeight.Preset3;
			break;
		case 3:
			kind = FontWeight.Preset7;
			break;
		case 4:
			kind = FontWeight.Preset9;
			break;
		case 5:
			kind = FontWeight.Preset10;
			break;
		case 6:
			kind = FontWeight.Preset8;
			break;
		case 7:
			kind = FontWeight.Preset1;
			break;
		case 8:
			kind = FontWeight.Preset6;
			break;
		case 9:
			kind = FontWeight.Preset4;
			break;
		case 10:
			kind = FontWeight.Preset2;
			break;
		}
	}

	internal ChartItem Shadow
	{
		get
		{
			if (shadow == null)
			{
				shadow = new ChartItem(viewState.GetHost(), this, ChartElementType.Shadow);
			}
			return shadow;
		}
	}

	internal object Owner
	{
		get
		{
			return owner;
		}
	}
}
