using System;

internal partial class Cell
{
	internal FillMode3 ValueKind2()
	{
		if (Value == null)
		{
			return FillMode3.Blank;
		}
		TypeCode typeCode = Type.GetTypeCode(Value.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			return FillMode3.Boolean;
		}
		if (typeCode == TypeCode.Int32)
		{
			if (!GetRecord2().IsAutoWrap())
			{
				return FillMode3.Integer;
			}
			return FillMode3.DateTime;
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			if (!GetRecord2().IsAutoWrap())
			{
				return FillMode3.Number;
			}
			return FillMode3.DateTime;
		case TypeCode.DateTime:
			return FillMode3.DateTime;
		case TypeCode.String:
			if (!CodeConverter.IsKnownKey((string)Value))
			{
				return FillMode3.String;
			}
			return FillMode3.Error;
		}
		if (Value is RecordKey)
		{
			return FillMode3.String;
		}
		if (Value is Entry2)
		{
			return FillMode3.Formula;
		}
		return FillMode3.Blank;
	}

	internal int ErrorCode()
	{
		if (Value is RecordKey)
		{
			return ((RecordKey)Value).Index;
		}
		return -1;
	}

	public string Address()
	{
		return FormatDetector.FormatCellAddress(rowIndex, columnIndex);
	}

	public bool HasText()
	{
		if (!IsRecord())
		{
			return false;
		}
		Entry2 entry = (Entry2)Value;
		object actual = entry.Value;
		if (actual == null)
		{
			return false;
		}
		if (!(actual is string))
		{
			return false;
		}
		return CodeConverter.IsKnownKey((string)actual);
	}

	public string DisplayText()
	{
		if (Value == null)
		{
			return "";
		}
		object actual = UnwrapValue();
		if (actual == null)
		{
			return "";
		}
		if (actual is string)
		{
			return (string)actual;
		}
		CellFormat7 format = GetRecord2();
		TypeCode typeCode = Type.GetTypeCode(actual.GetType());
		IPtgFactory factory = null;
		if (format.Name() == null || format.Name() == "")
		{
			factory = Worksheet().ParentBook().Options().Settings().GetFormatSpec(format.OutlineLevel());
		}
		else
		{
			factory = Worksheet().ParentBook().Options().Settings().FindSpec(format.Name(), true);
		}
		StyledText text = factory.Create(Worksheet().ParentBook().Options().Settings().CacheStore(), typeCode, actual);
		if (text.IsDirty())
		{
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
		}
		int length = text.Length();
		for (int i = length - 1; i > -1; i--)
		{
			if (!text.IsMarked(i))
			{
				continue;
			}
			char[] chars = text.Chars();
			if (chars == null)
			{
				char c = text.GetChar(i);
				return c.ToString();
			}
			char[] result = new char[chars.Length + 1];
			int position = text.GetStyleBits(i);
			Array.Copy(chars, result, position);
			result[position] = text.GetChar(i);
			Array.Copy(chars, position, result, position + 1, chars.Length - position);
			return new string(result);
		}
		return text.Text();
	}

	internal IPtgFactory GetFormatter(CellFormat7 format)
	{
		if (format == null)
		{
			format = GetRecord2();
		}
		if (format.Name() == null || format.Name() == "")
		{
			return Worksheet().ParentBook().Options().Settings().GetFormatSpec(format.OutlineLevel());
		}
		return Worksheet().ParentBook().Options().Settings().FindSpec(format.Name(), true);
	}

	internal IPtgFactory DefaultFormatter()
	{
		return GetFormatter(null);
	}

	internal StyledText FormatWith(ParseSettings settings, CellFormat7 format)
	{
		object obj = UnwrapValue();
		if (obj == null)
		{
			return new StyledText();
		}
		IPtgFactory factory = GetFormatter(format);
		return factory.Create(settings, obj);
	}

	internal StyledText Format(ParseSettings settings)
	{
		return FormatWith(settings, null);
	}

	internal object NormalizeValue()
	{
		object actual = UnwrapValue();
		if (actual == null)
		{
			return null;
		}
		TypeCode typeCode = Type.GetTypeCode(actual.GetType());
		if (typeCode == TypeCode.Int32)
		{
			return ApplyScaling((int)actual);
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			return ApplyScaling((double)actual);
		case TypeCode.Decimal:
			return actual;
		case TypeCode.DateTime:
			return ApplyScaling(FormatDetector.ToSerialDate((DateTime)actual, Worksheet().ParentBook().Options().IsReadOnly()));
		}
		return actual;
	}

	private double ApplyScaling(double value)
	{
		CellFormat7 format = GetRecord2();
		if (format.Name() != null && format.Name() != "")
		{
			return ScaleWith(Worksheet().ParentBook().Options().Settings().FindSpec(format.Name(), true), value);
		}
		if (format.OutlineLevel() != 0)
		{
			return ScaleWith(Worksheet().ParentBook().Options().Settings().GetFormatSpec(format.OutlineLevel()), value);
		}
		return value;
	}

	private double ScaleWith(IPtgFactory factory, double value)
	{
		switch (factory.Parser())
		{
		case ProtectionLevel.Number:
		case ProtectionLevel.Percent:
		case ProtectionLevel.Scientific:
			return ((ScaledNumberWriter)factory).ScaleRoundTrip(value);
		case ProtectionLevel.Conditional:
			return ((PiecewiseFunction)factory).AdjustForSection(value);
		default:
			return value;
		}
	}

#if MELLARIO_UNSETTLED_COUNTSOURCEADJUSTER // called by nothing; the column-width adjuster CountSourceAdjuster is declared nowhere
	internal string RenderText()
	{
		object actual = UnwrapValue();
		if (actual == null)
		{
			return "";
		}
		ParseSettings settings = new ParseSettings();
		int width = (int)context.GetColumnWidthChars(columnIndex);
		if (width <= 11)
		{
			settings.Parent = new CountSourceAdjuster(width, true);
		}
		else
		{
			settings.Parent = new CountSourceAdjuster(11, false);
		}
		StyledText text = null;
		if (actual is double)
		{
			text = ((ValueWriterBase)Worksheet().ParentBook().Options().Settings().Proxy()).Format(settings, TypeCode.Double, actual);
		}
		else if (actual is int)
		{
			text = ((ValueWriterBase)Worksheet().ParentBook().Options().Settings().Proxy()).Format(settings, TypeCode.Int32, actual);
		}
		else
		{
			text = DefaultFormatter().Create(Worksheet().ParentBook().Options().Settings().CacheStore(), actual);
		}
		return text.PadToWidth(1, false);
	}
#endif

	internal string FormatDecimals(int width, bool pad)
	{
		object actual = UnwrapValue();
		if (actual == null)
		{
			return "";
		}
		FormatContext settings = Worksheet().ParentBook().Options().Settings();
		StyledText text = DefaultFormatter().Create(settings.CacheStore(), actual);
		if (text.IsDirty())
		{
			if (width > 1)
			{
				return text.PadToWidth(width, pad);
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9);
		}
		if (width >= 0)
		{
			return text.PadToWidth(width, pad);
		}
		return text.Text();
	}

	internal object UnwrapValue()
	{
		object obj = Value;
		if (obj is Entry2)
		{
			obj = ((Entry2)obj).Value;
		}
		if (obj is RecordKey)
		{
			return ((RecordKey)obj).Name;
		}
		return obj;
	}

	public string FormatWithPadding()
	{
		object actual = UnwrapValue();
		if (actual == null)
		{
			return "";
		}
		Worksheet().ParentBook().Options().Settings();
		ParseSettings settings = new ParseSettings();
		TextWidthMeasurer measurer = new TextWidthMeasurer(this);
		settings.Parent = measurer;
		StyledText text = DefaultFormatter().Create(settings, actual);
		if (text.IsDirty())
		{
			CellFormat7 format = GetRecord2();
			if (format != null && format.Rotation2() == 90)
			{
				return FormatValue();
			}
			int count = measurer.GetAvailableCharCount(null, '#');
			if (count >= 1)
			{
				return new string('#', count);
			}
			return "";
		}
		for (int i = text.Length() - 1; i > -1; i--)
		{
			if (!text.IsMarked(i))
			{
				continue;
			}
			int width = measurer.GetAvailableCharCount(text.Text(), text.GetChar(i));
			if (width > 0)
			{
				return text.PadToWidth(width, true);
			}
		}
		return text.PadToWidth(0, true);
	}

	internal string FormatValue()
	{
		CellFormat7 format = GetRecord2();
		if (Value == null)
		{
			return "";
		}
		object actual = Value;
		if (actual is Entry2)
		{
			actual = ((Entry2)actual).Value;
			if (actual == null)
			{
				return "";
			}
		}
		if (actual is RecordKey)
		{
			return ((RecordKey)actual).Name;
		}
		string text;
		TypeCode typeCode = Type.GetTypeCode(actual.GetType());
		if (typeCode == TypeCode.Boolean)
		{
			if ((bool)actual)
			{
				return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
			}
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
		}
		if (typeCode == TypeCode.Int32)
		{
			if (format.IsAutoWrap())
			{
				if ((int)actual < 0)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
				}
				actual = FormatDetector.ToDateTimeValue((int)actual, context.Context().Book().Options().IsReadOnly());
				text = FormatValue(format, actual);
				if (text != null)
				{
					return text;
				}
				DateTime date = (DateTime)actual;
				return date.ToString();
			}
			text = FormatValue(format, actual);
			if (text != null)
			{
				return text;
			}
			int number = (int)actual;
			return number.ToString();
		}
		switch (typeCode)
		{
		case TypeCode.Double:
			if (format.IsAutoWrap())
			{
				if ((double)actual < 0.0)
				{
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
				}
				actual = FormatDetector.ToDateTimeValue((double)actual, context.Context().Book().Options().IsReadOnly());
				text = FormatValue(format, actual);
				if (text != null)
				{
					return text;
				}
				DateTime date = (DateTime)actual;
				return date.ToString();
			}
			text = FormatValue(format, actual);
			if (text != null)
			{
				return text;
			}
			double value = (double)actual;
			return value.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
		case TypeCode.Decimal:
			return "";
		case TypeCode.DateTime:
		{
			text = FormatValue(format, actual);
			if (text != null)
			{
				return text;
			}
			DateTime date = (DateTime)actual;
			return date.ToString();
		}
		case TypeCode.String:
		{
			if (format.Name() == null || !(format.Name() != ""))
			{
				return (string)actual;
			}
			string[] sections = format.Name().Split(new char[] { ';' });
			if (sections.Length < 4)
			{
				return (string)actual;
			}
			WorkbookOptions2 options = format.Workbook().Book().Options();
			object[] parsed = FormatHelper.ParseFormatTokens(sections[3], (CultureCode)options.ActiveFormat(), options.IsSaved);
			string pattern = (string)parsed[0];
			if (pattern == null || !(pattern != ""))
			{
				return (string)actual;
			}
			return pattern.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), "").Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), "").Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4), (string)actual);
		}
		}
		return "";
	}

	public int ToInt32Checked()
	{
		double value = ToDouble();
		if (value <= 2147483647.0 && value >= -2147483648.0)
		{
			return (int)value;
		}
		throw new CriteriaException(StatusCode.InvalidNumber, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16));
	}
}
