internal partial class CellTokenMapper
{
	internal static string FormatKind(CellDataType2 kind)
	{
		int key = 14;
		switch (kind)
		{
		case CellDataType2.StringInterpolationIdentifier:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.Binary:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.Octal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.Hexadecimal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.Decimal:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.Real:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.Enum:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case CellDataType2.String:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	internal static CellDataType2 ParseKind2(string name)
	{
		int key = 10;
		if (name != null)
		{
			if (FunctionTable.azpq == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
				FunctionTable.azpq = dictionary;
			}
			int value;
			if (FunctionTable.azpq.TryGetValue(name, out value))
			{
				switch (value)
				{
				case 0:
					return CellDataType2.String;
				case 1:
					return CellDataType2.StringInterpolationIdentifier;
				case 2:
					return CellDataType2.Decimal;
				case 3:
					return CellDataType2.Octal;
				case 4:
					return CellDataType2.Hexadecimal;
				case 5:
					return CellDataType2.Enum;
				case 6:
					return CellDataType2.Real;
				case 7:
					return CellDataType2.Binary;
				}
			}
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	internal static string FormatRecordType(ValueKind10 kind)
	{
		int key = 6;
		switch (kind)
		{
		case ValueKind10.Spanish_International:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.French_Canadian:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseSimplified:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseTraditional:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Japanese:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Korean:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.LithuanianDotsPerInch:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.English:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	internal static string GetRecordTypeName(ValueKind10 kind)
	{
		int key = 7;
		switch (kind)
		{
		case ValueKind10.Spanish_International:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.French_Canadian:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseSimplified:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.ChineseTraditional:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Japanese:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.Korean:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.LithuanianDotsPerInch:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case ValueKind10.English:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	internal static ValueKind10 ParseRecordType(string name)
	{
		int key = 16;
		if (name != null)
		{
			if (FunctionTable.azpr == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
				FunctionTable.azpr = dictionary;
			}
			int value;
			if (FunctionTable.azpr.TryGetValue(name, out value))
			{
				switch (value)
				{
				case 0:
					return ValueKind10.Spanish_International;
				case 1:
					return ValueKind10.French_Canadian;
				case 2:
					return ValueKind10.ChineseTraditional;
				case 3:
					return ValueKind10.ChineseSimplified;
				case 4:
					return ValueKind10.Korean;
				case 5:
					return ValueKind10.Japanese;
				case 6:
					return ValueKind10.LithuanianDotsPerInch;
				case 7:
					return ValueKind10.English;
				}
			}
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	internal static string FormatRecordRange(System.Collections.ArrayList areas, int start, int end)
	{
		int key = 7;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int index = start; index < end; index++)
		{
			if (index > start)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			CellRange7 area = (CellRange7)areas[index];
			stringBuilder.Append(FormatArea(area));
		}
		return stringBuilder.ToString();
	}

	internal static string FormatRecordSequence(System.Collections.ArrayList areas, int start, int end)
	{
		int key = 11;
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		for (int index = start; index < end; index++)
		{
			if (index > start)
			{
				stringBuilder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			CellRange7 area = (CellRange7)areas[index];
			stringBuilder.Append(FormatAreaCore(area));
		}
		return stringBuilder.ToString();
	}

	internal static string FormatTokenType(AlignmentCode code)
	{
		int key = 12;
		switch (code)
		{
		case AlignmentCode.VerticalScrollBar:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.CheckBox:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.ComboBox:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.ListBox:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.TextBox:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Label:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.ListControl:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Picture:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.PictureButton:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Rectangle:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Ellipse:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.CommandButton:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.SpinButton:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.ToggleButton:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.OptionButton:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.OptionButtonGroup:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Line:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Embedded:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		case AlignmentCode.Unknown:
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}

	internal static AlignmentCode ParseTokenType(string name)
	{
		int key = 15;
		if (name != null)
		{
			if (FunctionTable.azps == null)
			{
				System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(19);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 0);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 1);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 2);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 3);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 4);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 5);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 6);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 7);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 8);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 9);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 10);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 11);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 12);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 13);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 14);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 15);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 16);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 17);
				dictionary.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), 18);
				FunctionTable.azps = dictionary;
			}
			int value;
			if (FunctionTable.azps.TryGetValue(name, out value))
			{
				switch (value)
				{
				case 0:
					return AlignmentCode.VerticalScrollBar;
				case 1:
					return AlignmentCode.CheckBox;
				case 2:
					return AlignmentCode.ListBox;
				case 3:
					return AlignmentCode.ComboBox;
				case 4:
					return AlignmentCode.TextBox;
				case 5:
					return AlignmentCode.Embedded;
				case 6:
					return AlignmentCode.Unknown;
				case 7:
					return AlignmentCode.Label;
				case 8:
					return AlignmentCode.ListControl;
				case 9:
					return AlignmentCode.Picture;
				case 10:
					return AlignmentCode.PictureButton;
				case 11:
					return AlignmentCode.Rectangle;
				case 12:
					return AlignmentCode.Ellipse;
				case 13:
					return AlignmentCode.CommandButton;
				case 14:
					return AlignmentCode.SpinButton;
				case 15:
					return AlignmentCode.ToggleButton;
				case 16:
					return AlignmentCode.OptionButton;
				case 17:
					return AlignmentCode.OptionButtonGroup;
				case 18:
					return AlignmentCode.Line;
				}
			}
		}
		throw new RecordException((ErrorCode)6, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
	}
}
