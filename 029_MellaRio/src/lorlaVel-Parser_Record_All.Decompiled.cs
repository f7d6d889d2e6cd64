internal class ValueHolder2
{
	private int index;

	private string label;

	private PlotLayout owner;

	public int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
		set
		{
			label = value;
		}
	}

	public PlotLayout Owner
	{
		get
		{
			return owner;
		}
		set
		{
			owner = value;
		}
	}
}
internal class RawRecord : BinaryCodec2
{
	private const int RecordSize = 6;

	private byte[] data;

	internal override int Size
	{
		get
		{
			return RecordSize;
		}
	}

	internal RawRecord(StorageStream A_0)
	{
		byte[] array = new byte[A_0.Length];
		A_0.Read(array, 0, array.Length);
		ProcessBlock(array, 0);
	}

	internal RawRecord()
	{
	}

	internal override void ProcessBlock(byte[] A_0, int A_1)
	{
		data = A_0;
	}

	internal override int Serialize(byte[] A_0, int A_1)
	{
		data = new byte[6] { 128, 0, 3, 0, 4, 0 };
		WriteBytes(A_0, ref A_1, data);
		return A_1;
	}

#if MELLARIO_NATIVE_STORAGE
	// called by nothing; writes to the native ole32 storage stream CompoundFileStream (out of the build)
	internal void Save(CompoundFileStream A_0)
	{
		data = new byte[6] { 128, 0, 3, 0, 4, 0 };
		A_0.Write(data, 0, data.Length);
	}
#endif
}
internal class ConditionalFormatApplier
{
	private FormulaValueEvaluator evaluator = new FormulaValueEvaluator();

	private MellaRio.Core.Spreadsheet.StringComparer comparer = new MellaRio.Core.Spreadsheet.StringComparer();

	public ExtendedFormat2 ApplyFormats(MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		ExtendedFormat2 result = null;
		MellaRio.Core.Spreadsheet.XlsRange xlsRange = range as MellaRio.Core.Spreadsheet.XlsRange;
		if (xlsRange.HasConditionFormats)
		{
			MellaRio.Core.IConditionalFormats conditionalFormats = xlsRange.ConditionalFormats;
			int count = conditionalFormats.Count;
			for (int i = 0; i < count && result == null; i++)
			{
				result = ApplyFormat(conditionalFormats[i], range, format);
			}
		}
		if (result != null)
		{
			return result;
		}
		return format;
	}

	private ExtendedFormat2 ApplyFormat(MellaRio.Core.IConditionalFormat conditionalFormat, MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		switch (conditionalFormat.FormatType)
		{
		case MellaRio.ConditionalFormatType.CellValue:
			return ApplyCellValueFormat(conditionalFormat, range, format);
		case MellaRio.ConditionalFormatType.Formula:
			return ApplyFormulaFormat(conditionalFormat, range, format);
		default:
			return null;
		}
	}

	private ExtendedFormat2 ApplyCellValueFormat(MellaRio.Core.IConditionalFormat conditionalFormat, MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		MellaRio.Core.Spreadsheet.ConditionalFormatRule rule = conditionalFormat as MellaRio.Core.Spreadsheet.ConditionalFormatRule;
		MellaRio.Core.IWorksheet worksheet = range.Worksheet;
		object firstValue = evaluator.EvaluateTokens(rule.GetFirstFormulaTokens(), worksheet);
		object secondValue = evaluator.EvaluateTokens(rule.GetSecondFormulaTokens(), worksheet);
		bool matches = false;
		switch (conditionalFormat.Operator)
		{
		case MellaRio.ComparisonOperatorType.Between:
			matches = IsBetween(range, firstValue, secondValue);
			break;
		case MellaRio.ComparisonOperatorType.NotBetween:
			matches = IsNotBetween(range, firstValue, secondValue);
			break;
		case MellaRio.ComparisonOperatorType.Equal:
			matches = IsEqual(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.NotEqual:
			matches = IsNotEqual(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.Greater:
			matches = IsGreater(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.Less:
			matches = IsLess(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.GreaterOrEqual:
			matches = IsGreaterOrEqual(range, firstValue);
			break;
		case MellaRio.ComparisonOperatorType.LessOrEqual:
			matches = IsLessOrEqual(range, firstValue);
			break;
		}
		if (!matches)
		{
			return null;
		}
		return CreateFormat(conditionalFormat, format);
	}

	private bool IsBetween(MellaRio.Core.IXLSRange range, object lower, object upper)
	{
		if (lower == null || upper == null)
		{
			return false;
		}
		if (!IsGreaterOrEqual(range, lower))
		{
			return false;
		}
		return IsLessOrEqual(range, upper);
	}

	private bool IsEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return CompareValue(range, value) == 0;
	}

	private bool IsGreater(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return CompareValue(range, value) > 0;
	}

	private bool IsGreaterOrEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		return CompareValue(range, value) >= 0;
	}

	private bool IsLess(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int result = CompareValue(range, value);
		if (result == int.MinValue)
		{
			return false;
		}
		return result < 0;
	}

	private bool IsLessOrEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int result = CompareValue(range, value);
		if (result == int.MinValue)
		{
			return false;
		}
		return result <= 0;
	}

	private bool IsNotBetween(MellaRio.Core.IXLSRange range, object lower, object upper)
	{
		if (lower == null || upper == null)
		{
			return false;
		}
		if (IsLess(range, lower))
		{
			return true;
		}
		return IsGreater(range, upper);
	}

	private bool IsNotEqual(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return false;
		}
		int result = CompareValue(range, value);
		if (result == int.MinValue)
		{
			return false;
		}
		return result != 0;
	}

	private int CompareValue(MellaRio.Core.IXLSRange range, object value)
	{
		if (value == null)
		{
			return int.MinValue;
		}
		int result = int.MinValue;
		if (range.HasNumber)
		{
			double number = range.NumberValue;
			result = Compare(number, value);
		}
		else if (range.HasString)
		{
			string text = range.Text;
			result = Compare(text, value);
		}
		else if (range.HasBoolean)
		{
			bool boolValue = range.BooleanValue;
			result = Compare(boolValue, value);
		}
		else if (range.HasFormula)
		{
			if (range.HasFormulaBoolValue)
			{
				result = Compare(range.FormulaBoolValue, value);
			}
			else if (range.FormulaStringValue != null)
			{
				result = Compare(range.FormulaStringValue, value);
			}
			else if (!double.IsNaN(range.FormulaNumberValue))
			{
				result = Compare(range.FormulaNumberValue, value);
			}
		}
		return result;
	}

	private int Compare(double number, object value)
	{
		if (!(value is double))
		{
			return int.MinValue;
		}
		return number.CompareTo((double)value);
	}

	private int Compare(string text, object value)
	{
		string other = value as string;
		if (other == null)
		{
			return int.MinValue;
		}
		return comparer.Compare(text, other);
	}

	private int Compare(bool boolValue, object value)
	{
		if (!(value is bool))
		{
			return int.MinValue;
		}
		return boolValue.CompareTo((bool)value);
	}

	private ExtendedFormat2 ApplyFormulaFormat(MellaRio.Core.IConditionalFormat conditionalFormat, MellaRio.Core.IXLSRange range, ExtendedFormat2 format)
	{
		ExtendedFormat2 result = null;
		MellaRio.Core.Spreadsheet.ConditionalFormatRule rule = conditionalFormat as MellaRio.Core.Spreadsheet.ConditionalFormatRule;
		object value = evaluator.EvaluateTokens(rule.GetFirstFormulaTokens(), range.Worksheet);
		if (value is bool ? (bool)value : (value is double && (double)value != 0))
		{
			result = CreateFormat(conditionalFormat, format);
		}
		return result;
	}

	private ExtendedFormat2 CreateFormat(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		ExtendedFormat2 result = new TextRunCopy(format);
		ApplyFill(conditionalFormat, result);
		ApplyFont(conditionalFormat, result);
		ApplyBorders(conditionalFormat, result);
		return result;
	}

	private void ApplyFont(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		format.GetFont().BeginUpdate();
		ApplyFontStyle(conditionalFormat, format);
		ApplyFontColor(conditionalFormat, format);
		format.GetFont().EndUpdate();
	}

	private void ApplyFill(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		ApplyPattern(conditionalFormat, format);
		ApplyPatternColor(conditionalFormat as MellaRio.Core.Spreadsheet.XlsConditionalFormat, format);
		ApplyBackColor(conditionalFormat, format);
	}

	private void ApplyPatternColor(MellaRio.Core.Spreadsheet.XlsConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsPatternColorPresent)
		{
			format.SetPatternKnownColor(conditionalFormat.Color);
		}
	}

	private void ApplyBackColor(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsBackgroundColorPresent)
		{
			format.SetKnownColorValue(conditionalFormat.BackKnownColor);
		}
	}

	private void ApplyFontColor(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsFontColorPresent)
		{
			format.GetFont().Color = conditionalFormat.FontColor;
		}
	}

	private void ApplyPattern(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsPatternFormatPresent)
		{
			format.SetFillPattern(conditionalFormat.FillPattern);
		}
	}

	private void ApplyFontStyle(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (conditionalFormat.IsFontFormatPresent)
		{
			MellaRio.Core.IFont iFont = format.GetFont();
			iFont.IsBold = conditionalFormat.IsBold;
			iFont.IsItalic = conditionalFormat.IsItalic;
			iFont.IsStrikethrough = conditionalFormat.IsStrikeThrough;
			iFont.IsSubscript = conditionalFormat.IsSubScript;
			iFont.IsSuperscript = conditionalFormat.IsSuperScript;
			iFont.Underline = conditionalFormat.Underline;
		}
	}

	private void ApplyBorders(MellaRio.Core.IConditionalFormat conditionalFormat, ExtendedFormat2 format)
	{
		if (!conditionalFormat.IsBorderFormatPresent)
		{
			return;
		}
		if (conditionalFormat.IsLeftBorderModified)
		{
			format.GetLeftBorderColor().SetKnownColor(conditionalFormat.LeftBorderKnownColor);
			format.SetLeftBorderLineStyle(conditionalFormat.LeftBorderStyle);
		}
		if (conditionalFormat.IsRightBorderModified)
		{
			format.GetRightBorderColor().SetKnownColor(conditionalFormat.RightBorderKnownColor);
			format.SetRightBorderLineStyle(conditionalFormat.RightBorderStyle);
		}
		if (conditionalFormat.IsTopBorderModified)
		{
			format.GetTopBorderColor().SetKnownColor(conditionalFormat.TopBorderKnownColor);
			format.SetTopBorderLineStyle(conditionalFormat.TopBorderStyle);
		}
		if (conditionalFormat.IsBottomBorderModified)
		{
			format.GetBottomBorderColor().SetKnownColor(conditionalFormat.BottomBorderKnownColor);
			format.SetBottomBorderLineStyle(conditionalFormat.BottomBorderStyle);
		}
	}
}
[System.CLSCompliant(false)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.HCenter)]
[RecordType(MellaRio.Core.Parser.Biff_Records.TBIFFRecord.VCenter)]
internal class PrintCenterRecord : MellaRio.Core.Parser.Biff_Records.BiffRecordRaw
{
	[FieldLayout(0, 2)]
	private ushort options;

	public ushort Options
	{
		get
		{
			return options;
		}
		set
		{
			options = value;
		}
	}

	public override int MinimumRecordSize => GetRecordSize();
	public int GetRecordSize()
	{
		return 2;
	}

	public override int MaximumRecordSize => GetDataSize();
	public int GetDataSize()
	{
		return 2;
	}

	public PrintCenterRecord()
	{
	}

	public PrintCenterRecord(System.IO.Stream A_0, out int A_1)
		: base(A_0, out A_1)
	{
	}

	public PrintCenterRecord(int A_0)
		: base(A_0)
	{
	}

	public override void ParseStructure(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
	{
		options = A_0.ReadUInt16(A_1);
	}

	public override void InfillInternalData(MellaRio.Core.Parser.Biff_Records.DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
	{
		m_iLength = GetStoreSize(A_2);
		A_0.WriteUInt16(A_1, options);
	}
}
