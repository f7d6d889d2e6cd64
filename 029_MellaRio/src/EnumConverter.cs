using MellaRio.Core.Converter.OpenXML;
using MellaRio.Core.Spreadsheet.Collections;

internal sealed class EnumConverter
{
	internal static LogicalOperator ParseTextKind(string value, bool ignoreCase)
	{
		if (ignoreCase && value != null)
		{
			value = value.ToLower();
		}
		string text;
		if ((text = value) == null)
		{
			return LogicalOperator.And;
		}
		if (text == RecordTableEnumerator.b("", 1))
		{
			return LogicalOperator.Or;
		}
		if (text == RecordTableEnumerator.b("", 1))
		{
			return LogicalOperator.And;
		}
		if (text == RecordTableEnumerator.b("", 1))
		{
			return LogicalOperator.Xor;
		}
		if (text == RecordTableEnumerator.b("", 1))
		{
			return LogicalOperator.Not;
		}
		return LogicalOperator.And;
	}

	internal static string FormatTextKind(LogicalOperator value)
	{
		switch (value)
		{
		case LogicalOperator.And:
			return RecordTableEnumerator.b("", 7);
		case LogicalOperator.Or:
			return RecordTableEnumerator.b("", 7);
		case LogicalOperator.Xor:
			return RecordTableEnumerator.b("", 7);
		case LogicalOperator.Not:
			return RecordTableEnumerator.b("", 7);
		default:
			return RecordTableEnumerator.b("", 7);
		}
	}

	internal static string FormatItemKind(FlushMode value)
	{
		if (value == FlushMode.Auto)
		{
			return RecordTableEnumerator.b("", 14);
		}
		return RecordTableEnumerator.b("", 14);
	}

	internal static WhichTime ParseWhichTime(string value, bool ignoreCase)
	{
		if (ignoreCase && value != null)
		{
			value = value.ToLower();
		}
		string text;
		if ((text = value) == null)
		{
			return WhichTime.atime;
		}
		if (text == RecordTableEnumerator.b("", 18))
		{
			return WhichTime.atime;
		}
		if (text == RecordTableEnumerator.b("", 18))
		{
			return WhichTime.ctime;
		}
		if (text == RecordTableEnumerator.b("", 18))
		{
			return WhichTime.mtime;
		}
		return WhichTime.atime;
	}

	internal static string FormatWhichTime(WhichTime value)
	{
		switch (value)
		{
		case WhichTime.atime:
			return RecordTableEnumerator.b("", 10);
		case WhichTime.mtime:
			return RecordTableEnumerator.b("", 10);
		case WhichTime.ctime:
			return RecordTableEnumerator.b("", 10);
		default:
			return RecordTableEnumerator.b("", 10);
		}
	}

	internal static OptionKind ParseOptionKind(string value)
	{
		string text;
		if ((text = value) == null)
		{
			return OptionKind.Default;
		}
		if (text == RecordTableEnumerator.b("", 9))
		{
			return OptionKind.Relative;
		}
		if (text == RecordTableEnumerator.b("", 9))
		{
			return OptionKind.Absolute;
		}
		if (text == RecordTableEnumerator.b("", 9))
		{
			return OptionKind.Default;
		}
		if (text == RecordTableEnumerator.b("", 9))
		{
			return OptionKind.Fixed;
		}
		if (text == RecordTableEnumerator.b("", 9))
		{
			return OptionKind.Manual;
		}
		if (text == RecordTableEnumerator.b("", 9))
		{
			return OptionKind.Auto;
		}
		return OptionKind.Default;
	}
}
