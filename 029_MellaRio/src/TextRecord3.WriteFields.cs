using System;

internal partial class TextRecord3 : BiffRecord
{
	#region Constructors
	internal TextRecord3()
	{
		recordId = 39;
	}
	#endregion

	#region Methods
#if MELLARIO_UNSETTLED_NAMERECORD_WRITERS // the .xlsb name record writer over the same defined-name model (menu, description, help and status texts); called by no file
	internal void WriteFields(NameRecord name)
	{
		int size = 9;
		string text = name.Name;
		size += GetStringSize(text);

		byte[] formula = name.FormulaData();
		byte[] formulaCopy = null;
		if (formula != null)
		{
			formulaCopy = new byte[formula.Length];
			Array.Copy(formula, 0, formulaCopy, 0, formula.Length);
			size += formulaCopy.Length;
		}
		else
		{
			size += 8;
		}

		size += GetStringSize(name.Comment);

		bool hasExtraStrings = name.IsProcedure() && !name.IsShortForm();
		if (hasExtraStrings)
		{
			size += GetStringSize(name.MenuText());
			size += GetStringSize(name.Description());
			size += GetStringSize(name.HelpTopic());
			size += GetStringSize(name.StatusText());
		}

		payload = new byte[size];
		Array.Copy(BitConverter.GetBytes((int)name.Flags()), 0, payload, 0, 4);
		payload[4] = name.ShortcutKey();
		Array.Copy(BitConverter.GetBytes(name.SheetIndex() - 1), 0, payload, 5, 4);

		int offset = 9;
		byte[] nullMarker = new byte[] { 255, 255, 255, 255 };

		WriteNullableString(text, ref offset, nullMarker);

		if (formulaCopy != null)
		{
			Array.Copy(formulaCopy, 0, payload, offset, formulaCopy.Length);
			offset += formulaCopy.Length;
		}
		else
		{
			offset += 8;
		}

		WriteNullableString(name.Comment, ref offset, nullMarker);

		if (!hasExtraStrings)
			return;

		WriteNullableString(name.MenuText(), ref offset, nullMarker);
		WriteNullableString(name.Description(), ref offset, nullMarker);
		WriteNullableString(name.HelpTopic(), ref offset, nullMarker);
		WriteNullableString(name.StatusText(), ref offset, nullMarker);
	}
#endif

	private static int GetStringSize(string value)
	{
		if (value == null)
			return 4;
		return value.Length * 2 + 4;
	}

	private void WriteNullableString(string value, ref int offset, byte[] nullMarker)
	{
		if (value == null)
		{
			Array.Copy(nullMarker, 0, payload, offset, 4);
			offset += 4;
			return;
		}
		BinarySerializer.WriteString(payload, ref offset, value);
	}
	#endregion
}
