/*
 * Holds the settings of a data-bar conditional format: the fill and border colors, the axis
 * position, the fill type and direction, the minimum and maximum bar lengths, whether the value is
 * shown, and the rules for the low and high ends. The constructor builds the shared ColorBinding
 * and ColorScheme objects and assigns defaults. Create calls the constructor, then adds automatic
 * minimum and maximum rules and a fill color. CopyFrom copies another instance and rebuilds its
 * rules against this instance's workbook and formula cell. The public color getters resolve stored
 * color values through the owning workbook.
 */
using System.Drawing;
using MellaRio.Core.Spreadsheet.ConditionalFormatting;
using MellaRio.Core.Spreadsheet.Collections;

internal class DataBarFormat
{
	/// <summary>
	/// Returns the stored color object itself, so changes made through it alter this format's
	/// border color.
	/// </summary>
	internal ColorValue2 BorderColorObject()
	{
		return this.borderColor;
	}

	internal void BorderColorObject(ColorValue2 A_0)
	{
		this.borderColor = A_0;
	}

	/// <summary>
	/// Resolution takes the owning workbook, so OwnerSheet must be set before this is called.
	/// </summary>
	public Color BorderColor()
	{
		return this.borderColor.ResolveColor(this.OwnerSheet);
	}

	/// <summary>
	/// The ARGB integer is stored as an Rgb-kind color, replacing the kind and value the border
	/// color held before.
	/// </summary>
	public void BorderColor(Color A_0)
	{
		this.borderColor.SetColor(FormulaErrorKind.Rgb, A_0.ToArgb());
	}

	public DataBarAxisPosition AxisPosition()
	{
		return this.axisPosition;
	}

	public void AxisPosition(DataBarAxisPosition A_0)
	{
		this.axisPosition = A_0;
	}

	public LinkMode FillType()
	{
		return this.fillType;
	}

	public void FillType(LinkMode A_0)
	{
		this.fillType = A_0;
	}

	public LockMode Direction()
	{
		return this.direction;
	}

	public void Direction(LockMode A_0)
	{
		this.direction = A_0;
	}

	public ColorBinding Conditions()
	{
		return this.conditions;
	}

	public ColorScheme Ranges()
	{
		return this.ranges;
	}

	/// <summary>
	/// The two rule values are left null here, so MinimumRule and MaximumRule fall back to Lowest
	/// and Highest unless Create or a setter assigns them. conditions and ranges must be built
	/// before Conditions() and Ranges() are used, because those getters return the fields without
	/// creating them.
	/// </summary>
	internal DataBarFormat(Workbook2 A_0, FormulaCell3 A_1)
	{
		this.formulaCell = A_1;
		this.OwnerSheet = A_0;
		this.fillColor = new ColorValue2(false);
		this.borderColor = new ColorValue2(false);
		this.conditions = new ColorBinding(this);
		this.ranges = new ColorScheme(this);
		ColorValue2 colorValue = new ColorValue2(false);
		this.Conditions().Settings = colorValue;
		this.Conditions().Palette = PageOrder.Default;
		ColorValue2 colorValue2 = new ColorValue2(false);
		colorValue2.SetColor(FormulaErrorKind.Rgb, 0);
		this.BorderColorObject(colorValue2);
		this.AxisPosition(DataBarAxisPosition.DataBarAxisAutomatic);
		ColorValue2 colorValue3 = new ColorValue2(false);
		colorValue3.SetColor(FormulaErrorKind.Rgb, 0);
		this.Ranges().SetPrimaryPaint(colorValue3);
		this.Ranges().SetPrimaryEffect(CfvoKind.Number);
		ColorValue2 colorValue4 = new ColorValue2(false);
		colorValue4.SetColor(FormulaErrorKind.Rgb, 16711680);
		this.Ranges().SetSecondaryPaint(colorValue4);
		this.Ranges().SetSecondaryEffect(CfvoKind.None);
		this.FillType(LinkMode.None);
		this.Direction(LockMode.None);
	}

	/// <summary>
	/// The two ints and the bag are only passed on to Rebuild. If a source rule, binding or scheme
	/// is null, this instance keeps its own value instead of clearing it.
	/// </summary>
	internal void CopyFrom(DataBarFormat A_0, PropertyBag A_1, int A_2, int A_3)
	{
		this.minimumLength = A_0.minimumLength;
		this.showValue = A_0.showValue;
		this.maximumLength = A_0.maximumLength;
		if (A_0.MaximumRuleValue != null)
		{
			this.MaximumRuleValue = new CellValue3(this.formulaCell);
			// Rebuild receives the source workbook's sheets and this workbook's sheets, so a rule
			// can be copied between workbooks.
			this.MaximumRuleValue.Rebuild(A_0.MaximumRuleValue, A_0.OwnerSheet.Sheets(), this.OwnerSheet.Sheets(), A_1, A_2, A_3);
		}
		if (A_0.MinimumRuleValue != null)
		{
			this.MinimumRuleValue = new CellValue3(this.formulaCell);
			this.MinimumRuleValue.Rebuild(A_0.MinimumRuleValue, A_0.OwnerSheet.Sheets(), this.OwnerSheet.Sheets(), A_1, A_2, A_3);
		}
		// Copies into the existing color objects, which the constructor guarantees are non-null.
		this.fillColor.CopyFrom(A_0.fillColor);
		this.borderColor.CopyFrom(A_0.borderColor);
		this.axisPosition = A_0.axisPosition;
		this.fillType = A_0.fillType;
		this.direction = A_0.direction;
		if (A_0.conditions != null)
		{
			// A new binding owned by this instance is created instead of sharing the source's
			// binding.
			this.conditions = new ColorBinding(this);
			this.conditions.CopyFrom(A_0.conditions);
		}
		if (A_0.ranges != null)
		{
			this.ranges = new ColorScheme(this);
			this.ranges.CopyFrom(A_0.ranges);
		}
	}

	/// <summary>
	/// Unlike the bare constructor, this sets AutomaticMin and AutomaticMax rules, so the lazy
	/// getters return these and never create Lowest or Highest defaults. It then sets the fill
	/// color from a hex string.
	/// </summary>
	internal static DataBarFormat Create(Workbook2 A_0, FormulaCell3 A_1)
	{
		int key = 18;
		DataBarFormat dataBarFormat = new DataBarFormat(A_0, A_1);
		dataBarFormat.MinimumRuleValue = new CellValue3(A_1, ValueKind3.AutomaticMin, null);
		dataBarFormat.MaximumRuleValue = new CellValue3(A_1, ValueKind3.AutomaticMax, null);
		ColorValue2 colorValue = new ColorValue2(false);
		colorValue.SetColor(FormulaErrorKind.Rgb, EnumTextConverter2.ParseHexInt(RecordTableEnumerator.b("", key)));
		dataBarFormat.FillColorObject(colorValue);
		dataBarFormat.OwnerSheet = A_0;
		ColorValue2 colorValue2 = new ColorValue2(false);
		dataBarFormat.Conditions().Settings = colorValue2;
		dataBarFormat.Conditions().Palette = PageOrder.Default;
		ColorValue2 colorValue3 = new ColorValue2(false);
		colorValue3.SetColor(FormulaErrorKind.Rgb, 0);
		dataBarFormat.BorderColorObject(colorValue3);
		dataBarFormat.AxisPosition(DataBarAxisPosition.DataBarAxisAutomatic);
		ColorValue2 colorValue4 = new ColorValue2(false);
		colorValue4.SetColor(FormulaErrorKind.Rgb, 0);
		dataBarFormat.Ranges().SetPrimaryPaint(colorValue4);
		dataBarFormat.Ranges().SetPrimaryEffect(CfvoKind.Number);
		ColorValue2 colorValue5 = new ColorValue2(false);
		colorValue5.SetColor(FormulaErrorKind.Rgb, 16711680);
		dataBarFormat.Ranges().SetSecondaryPaint(colorValue5);
		dataBarFormat.Ranges().SetSecondaryEffect(CfvoKind.None);
		dataBarFormat.FillType(LinkMode.None);
		dataBarFormat.Direction(LockMode.None);
		return dataBarFormat;
	}

	/// <summary>
	/// Created on first access when unset, then cached, so later calls return the same instance.
	/// </summary>
	public CellValue3 MinimumRule()
	{
		if (this.MinimumRuleValue == null)
		{
			this.MinimumRuleValue = new CellValue3(this.formulaCell, ValueKind3.Lowest, null);
		}
		return this.MinimumRuleValue;
	}

	public CellValue3 MaximumRule()
	{
		if (this.MaximumRuleValue == null)
		{
			this.MaximumRuleValue = new CellValue3(this.formulaCell, ValueKind3.Highest, null);
		}
		return this.MaximumRuleValue;
	}

	/// <summary>
	/// Passing null makes the next MaximumRule() call create a new Highest rule.
	/// </summary>
	internal void MaximumRule(CellValue3 A_0)
	{
		this.MaximumRuleValue = A_0;
	}

	internal void MinimumRule(CellValue3 A_0)
	{
		this.MinimumRuleValue = A_0;
	}

	public Color FillColor()
	{
		return this.fillColor.ResolveColor(this.OwnerSheet);
	}

	public void FillColor(Color A_0)
	{
		this.fillColor.SetColor(FormulaErrorKind.Rgb, A_0.ToArgb());
	}

	internal ColorValue2 FillColorObject()
	{
		return this.fillColor;
	}

	internal void FillColorObject(ColorValue2 A_0)
	{
		this.fillColor = A_0;
	}

	/// <summary>
	/// No range check is made here or in MaximumLength, so the minimum can exceed the maximum. The
	/// defaults are 10 and 90.
	/// </summary>
	public int MinimumLength()
	{
		return this.minimumLength;
	}

	public void MinimumLength(int A_0)
	{
		this.minimumLength = A_0;
	}

	public int MaximumLength()
	{
		return this.maximumLength;
	}

	public void MaximumLength(int A_0)
	{
		this.maximumLength = A_0;
	}

	public bool ShowValue()
	{
		return this.showValue;
	}

	public void ShowValue(bool A_0)
	{
		this.showValue = A_0;
	}

	/// <summary>
	/// CopyFrom reads these directly, and a null value means no rule has been assigned yet.
	/// </summary>
	internal CellValue3 MinimumRuleValue;

	internal CellValue3 MaximumRuleValue;

	private ColorValue2 fillColor;

	private ColorValue2 borderColor;

	private ColorBinding conditions;

	private ColorScheme ranges;

	private int minimumLength = 10;

	private int maximumLength = 90;

	private bool showValue = true;

	/// <summary>
	/// Used to resolve colors and to provide Sheets() when rules are rebuilt in CopyFrom.
	/// </summary>
	internal Workbook2 OwnerSheet;

	private FormulaCell3 formulaCell;

	private DataBarAxisPosition axisPosition;

	private LinkMode fillType;

	private LockMode direction;
}
