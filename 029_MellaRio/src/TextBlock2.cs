/*
 * Holds a chart text element's state: literal text, or a formula payload that replaces that text
 * whenever it is read. It also holds a rotation limited to -90..90 or 255, leading and trailing
 * styles limited to fixed value sets, per-cell run references, and flags for auto sizing, locking,
 * visibility and modification. SetText, AssignText and SetFormulaText each change the text, lock
 * and payload in different ways. CopyFrom duplicates another block and rewrites its payload
 * against this block's sheet.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class TextBlock2 : ViewNode
{
	internal ChartElementFormat format;

	private int rotation;

	private ArrayList characterRuns;

	internal string Text;

	private bool autoSized;

	private bool textLocked;

	private LockMode appearance;

	internal byte[] Payload;

	private bool modified;

	internal bool modifiedAssigned;

	private ItemKind leadingStyle = (ItemKind)1;

	private ItemKind trailingStyle = (ItemKind)1;

	private bool visible = true;

	internal TextBlock2(SheetContext context)
		: base(context)
	{
		SetStyleSheet((ErrorCode3)3);
	}

	/// <summary>
	/// The workbook comes from the format, so a null format throws before the body runs.
	/// </summary>
	internal TextBlock2(ChartElementFormat format)
		: base(format.Workbook())
	{
		this.format = format;
		SetStyleSheet((ErrorCode3)4);
	}

	public ItemKind GetLeadingStyle()
	{
		return leadingStyle;
	}

	/// <summary>
	/// Values outside 1, 3, 6, 7 and 8 are ignored without error, and the previous style is kept.
	/// </summary>
	public void SetLeadingStyle(ItemKind value)
	{
		switch (value)
		{
		case (ItemKind)1:
		case (ItemKind)3:
		case (ItemKind)6:
		case (ItemKind)7:
		case (ItemKind)8:
			leadingStyle = value;
			break;
		}
	}

	public ItemKind GetTrailingStyle()
	{
		return trailingStyle;
	}

	/// <summary>
	/// Allows 0 and 9, which the leading style rejects, but not 7 or 8; other values are ignored.
	/// </summary>
	public void SetTrailingStyle(ItemKind value)
	{
		switch (value)
		{
		case 0:
		case (ItemKind)1:
		case (ItemKind)3:
		case (ItemKind)6:
		case (ItemKind)9:
			trailingStyle = value;
			break;
		}
	}

	public int GetRotation()
	{
		return rotation;
	}

	public void SetRotation(int value)
	{
		// Both ends are inclusive: -90 and 90 pass, 91 throws, and 255 passes as the only value
		// outside the range.
		if ((value < -90 || value > 90) && value != 255)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 19));
		}
		rotation = value;
	}

	public int GetRotationValue()
	{
		return rotation;
	}

	public void ApplyRotation(int value)
	{
		SetRotation(value);
	}

	internal ArrayList GetCharacterRuns()
	{
		return characterRuns;
	}

	internal void SetCharacterRuns(ArrayList value)
	{
		characterRuns = value;
	}

	public void ClearCharacterRuns()
	{
		characterRuns = null;
	}

	/// <summary>
	/// Searches the runs in order by row and column and returns an existing match. A run is added
	/// only when none matches, so this method never adds a second run for the same cell. The list
	/// is created on first use.
	/// </summary>
	public CellReference FindOrAddRun(int row, int column)
	{
		if (characterRuns == null)
		{
			characterRuns = new ArrayList();
		}
		for (int i = 0; i < characterRuns.Count; i++)
		{
			CellReference run = (CellReference)characterRuns[i];
			if (run.Column() == column && run.Row() == row)
			{
				return run;
			}
		}
		CellReference added = new CellReference(row, column, GetEnvironment().Workbook, true);
		characterRuns.Add(added);
		return added;
	}

	public string GetText()
	{
		// While a payload exists, each call reloads it and overwrites Text, so a value set by
		// AssignText is replaced.
		if (Payload != null)
		{
			SheetContext context = GetEnvironment();
			FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj());
			formula.Load(Payload);
			Text = formula.ToDisplayString();
		}
		return Text;
	}

	public void SetText(string value)
	{
		// Null is allowed; 255 characters pass and 256 throw.
		if (value != null && value.Length > 255)
		{
			throw new CriteriaException((StatusCode)10, RecordTableEnumerator.b("", 0));
		}
		Text = value;
		autoSized = false;
		// A null value locks the text. Clearing the runs and payload makes GetText return this
		// literal value instead of rebuilding it.
		textLocked = value == null;
		characterRuns = null;
		Payload = null;
	}

	/// <summary>
	/// Unlike SetText, this has no length limit and keeps the payload and runs. It can set the lock
	/// but never clears it.
	/// </summary>
	internal void AssignText(string value)
	{
		Text = value;
		autoSized = false;
		if (value == null)
		{
			textLocked = true;
		}
	}

	public bool HasText()
	{
		// The lock overrides any text. Otherwise null and empty text both count as no text.
		if (textLocked)
		{
			return false;
		}
		string text = GetText();
		return !string.IsNullOrEmpty(text);
	}

	public void SetTextDefault(bool value)
	{
		// False clears and locks through SetText. True unlocks and marks auto sizing only when the
		// current text is empty.
		if (!value)
		{
			SetText(null);
			return;
		}
		textLocked = false;
		string text = GetText();
		if (string.IsNullOrEmpty(text))
		{
			autoSized = true;
		}
	}

	/// <summary>
	/// Both branches copy the default display font and make it bold unless flag 17 is reported.
	/// Non-title text takes the default size when flag 12 is reported. A title then gets 1.2 times
	/// the default size (10 becomes 12) with no color change. Otherwise it gets 18. Styles 41..48
	/// set white text.
	/// </summary>
	internal static void ApplyTextStyle(SheetContext context, FontInfo2 font, bool isTitle)
	{
		FontInfo2 defaultFont = context.pum().BuildDisplay();
		font.CopyFrom(defaultFont);
		font.ResetExtraFlags();
		if (!isTitle)
		{
			if (!defaultFont.ShouldNotify((RecordKind4)17))
			{
				font.ApplyBold(true);
			}
			if (defaultFont.ShouldNotify((RecordKind4)12))
			{
				font.SetSize(defaultFont.Size());
			}
			int style = context.ptc();
			if (style >= 41 && style <= 48)
			{
				font.formatData.SetColor((FormulaErrorKind)2, Color.White.ToArgb());
			}
			return;
		}
		if (!defaultFont.ShouldNotify((RecordKind4)17))
		{
			font.ApplyBold(true);
		}
		if (defaultFont.ShouldNotify((RecordKind4)12))
		{
			font.SetSize(defaultFont.Size() * 1.2);
			return;
		}
		int chartStyle = context.ptc();
		font.SetSize(18.0);
		if (chartStyle == -1 || chartStyle == 2)
		{
			return;
		}
		if (chartStyle >= 41 && chartStyle <= 48)
		{
			font.formatData.SetColor((FormulaErrorKind)2, Color.White.ToArgb());
		}
	}

	internal bool GetAutoSized()
	{
		return autoSized;
	}

	internal void SetAutoSized(bool value)
	{
		autoSized = value;
	}

	internal bool GetTextLocked()
	{
		return textLocked;
	}

	internal void SetTextLocked(bool value)
	{
		textLocked = value;
	}

	public override int GetLeft()
	{
		return GetLeftRaw();
	}

	/// <summary>
	/// An explicit position switches off automatic horizontal placement; SetTop does the same for
	/// vertical placement.
	/// </summary>
	public override void SetLeft(int value)
	{
		SetLeftRaw(value);
		SetIsExpandedCore(true);
		SetNeedsRefresh(false);
		SetIsHorizontalAuto(false);
	}

	public override int GetTop()
	{
		return GetTopRaw();
	}

	public override void SetTop(int value)
	{
		SetTopRaw(value);
		SetIsPinnedCore(true);
		SetNeedsRefresh(false);
		SetIsVerticalAuto(false);
	}

	/// <summary>
	/// Without a format the result is {2000, 80}. Kind 0 gives {2000, 3500} and kind 1 gives {100,
	/// 1400}. Other kinds leave {0, 0}.
	/// </summary>
	private int[] GetDefaultExtent()
	{
		int[] extent = new int[2];
		if (format == null)
		{
			extent[0] = 2000;
			extent[1] = 80;
			return extent;
		}
		switch (format.Kind())
		{
		case 0:
			extent[0] = 2000;
			extent[1] = 3500;
			break;
		case (RowHeightMode)1:
			extent[0] = 100;
			extent[1] = 1400;
			break;
		}
		return extent;
	}

	public LockMode GetAppearance()
	{
		return appearance;
	}

	public void SetAppearance(LockMode value)
	{
		appearance = value;
	}

	internal void CopyFrom(TextBlock2 source, PropertyBag properties)
	{
		CopyFrom(source);
		SetTextLocked(source.GetTextLocked());
		rotation = source.rotation;
		leadingStyle = source.leadingStyle;
		trailingStyle = source.trailingStyle;
		appearance = source.appearance;
		Text = source.Text;
		source.ExportText();
		if (source.GetCharacterRuns() != null && source.GetCharacterRuns().Count > 0)
		{
			characterRuns = new ArrayList();
			for (int i = 0; i < source.characterRuns.Count; i++)
			{
				CellReference run = (CellReference)source.characterRuns[i];
				// Each run is rebuilt against this block's workbook, and its target is copied so
				// the two blocks do not share run objects.
				CellReference copy = new CellReference(run.Row(), run.Column(), GetEnvironment().Workbook, true);
				copy.Target().CopyFrom(run.Target());
				characterRuns.Add(copy);
			}
		}
		if (source.Payload != null)
		{
			// The source payload is read against its own sheet, then written through a writer for
			// this block's sheet. That writer also gets the source sheet's count and the
			// properties.
			Worksheet2 sourceSheet = source.GetEnvironment().ptj();
			Worksheet2 targetSheet = GetEnvironment().ptj();
			FormulaBase reader = WriterFactory.Create(sourceSheet.Records(), sourceSheet);
			reader.Load(source.Payload);
			FormulaBase writer = WriterFactory.Create(targetSheet.Records(), targetSheet);
			writer.Load(reader, sourceSheet.Count(), properties);
			Payload = writer.Data;
		}
		autoSized = source.autoSized;
		visible = source.visible;
	}

	internal bool CanEdit()
	{
		// Editing is refused only when the surface is hidden and the layer has no color.
		if (!GetSurface().IsVisible() && GetLayer().ColorType() == ColorKind.None)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns null without a payload. Otherwise it loads the payload in mode 2 and returns the
	/// formula's text, not its display string.
	/// </summary>
	public string ExportText()
	{
		if (Payload == null)
		{
			return null;
		}
		SheetContext context = GetEnvironment();
		FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj());
		formula.Load(Payload);
		formula.Load((ValueKind4)2);
		return formula.Text;
	}

	public void SetFormulaText(string value)
	{
		SheetContext context = GetEnvironment();
		FormulaBase formula = WriterFactory.Create(context.Workbook, context.ptj(), value);
		Payload = formula.Data;
		// When parsing yields no data, the payload becomes null and the raw value is kept as
		// literal text.
		if (formula.Data != null)
		{
			Text = formula.ToDisplayString();
			return;
		}
		Text = value;
	}

	internal bool GetModified()
	{
		return modified;
	}

	internal void SetModified(bool value)
	{
		// The companion flag records that a value was assigned, which tells an explicit false
		// apart from the default.
		modified = value;
		modifiedAssigned = true;
	}

	internal bool GetVisible()
	{
		return visible;
	}

	internal void SetVisible(bool value)
	{
		visible = value;
	}
}
