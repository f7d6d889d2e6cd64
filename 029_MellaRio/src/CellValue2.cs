/*
 * Wraps a raw cell object with its position and text, and sorts it into a value kind once, at
 * construction. FormatValue later switches on that kind, while GetText ignores it and just calls
 * ToString.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// A cell value together with its kind.
/// </summary>
internal class CellValue2
{
	internal object Value;

	internal int Position;

	internal string Text;

	internal bool IsNull;

	internal bool HasError;

	internal ValueKind8 ValueKind;

	internal bool IsVisible = true;

	internal CellValue2()
	{
	}

	internal CellValue2(object obj, int position, string text)
	{
		Value = obj;
		Position = position;
		Text = text;

		// Null and the empty string both count as blank, so an empty string never gets the Text
		// kind.
		if (obj == null || (obj is string && string.IsNullOrEmpty(obj as string)))
		{
			ValueKind = ValueKind8.Blank;
			IsNull = true;
			return;
		}

		IsNull = false;
		TypeCode typeCode_0 = Type.GetTypeCode(obj.GetType());
		// Only Boolean, DateTime, String, Double and Int32 are sorted into kinds; a long or
		// decimal keeps the default kind while IsNull stays false.
		switch (typeCode_0)
		{
			case TypeCode.Boolean:
				ValueKind = ValueKind8.Boolean;
				break;
			case TypeCode.DateTime:
				ValueKind = ValueKind8.Date;
				break;
			case TypeCode.String:
				ValueKind = ValueKind8.Text;
				break;
			case TypeCode.Double:
			case TypeCode.Int32:
				ValueKind = ValueKind8.Number;
				break;
		}
	}

	internal string GetText()
	{
		if (Value == null)
			return "";
		else
			return Value.ToString();
	}

	internal string FormatValue()
	{
		string result = RecordTableEnumerator.b("", 16);

		if (Value == null)
			return RecordTableEnumerator.b("", 16);

		// Date and Number use the object's own ToString; any other kind, Text included, returns
		// the initial result.
		switch (ValueKind)
		{
			case ValueKind8.Boolean:
				if ((bool)Value == true)
					return RecordTableEnumerator.b("", 16);
				else
					return RecordTableEnumerator.b("", 16);

			case ValueKind8.Date:
				result = Value.ToString();
				break;

			case ValueKind8.Number:
				result = Value.ToString();
				break;
		}
		return result;
	}
}
