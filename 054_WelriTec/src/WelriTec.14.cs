/*
 * Reads, holds and writes one binary form-field record: a PictureDescriptor header whose TotalSize
 * spans the whole record, a 16-bit flags word, index, offset, and a run of length-prefixed strings
 * plus data that depends on the field type. The reading constructor accepts two string layouts,
 * single-byte or UTF-16, and picks UTF-16 when the first byte after the header is 0xFF. Save
 * writes only the UTF-16 layout and fills in the header size after the body is written. Most
 * accessors pack values into bit ranges of the flags word, and FieldNames separately holds three
 * strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec;

/// <summary>
/// Plain holder for a caption, tooltip and default text, with no checks on the values.
/// </summary>
internal class FieldNames
{
	private string caption;

	private string tooltip;

	private string defaultText;

	internal string Caption()
	{
		return caption;
	}

	internal void Caption(string value)
	{
		caption = value;
	}

	internal string Tooltip()
	{
		return tooltip;
	}

	internal void Tooltip(string value)
	{
		tooltip = value;
	}

	internal string DefaultText()
	{
		return defaultText;
	}

	internal void DefaultText(string value)
	{
		defaultText = value;
	}
}
// The binary form field data (FFData) of a .doc file; named FormFieldRecord, as FormField hid WelriTec.Fields.FormField from its callers.
internal class FormFieldRecord
{
	internal const int DefaultCode = 25;

	private FieldType fieldType;

	private PictureDescriptor header;

	private ushort flags;

	private ushort index;

	private ushort offset;

	private string name;

	private string defaultText;

	private bool isChecked;

	private ushort defaultSelection;

	private string helpText;

	private string exitMacro;

	private string helpText2;

	private string statusText;

	private string title;

	private List<string> items;

	private bool isUnicode;

	internal WelriTec.Documents.FormFieldType FormKind()
	{
		// Bits 0–1 of flags give the kind, so the dropdown constructor value 0x8002 yields kind 2.
		return (WelriTec.Documents.FormFieldType)(flags & 3);
	}

	internal FieldType FieldKind()
	{
		return fieldType;
	}

	internal short Flags()
	{
		return (short)flags;
	}

	internal void Flags(short value)
	{
		flags = (ushort)value;
	}

	internal int Index()
	{
		return index;
	}

	internal void Index(int value)
	{
		index = (ushort)value;
	}

	internal int Offset()
	{
		return offset;
	}

	internal void Offset(int value)
	{
		offset = (ushort)value;
	}

	internal string Name()
	{
		return name;
	}

	internal void Name(string value)
	{
		name = value;
	}

	internal bool ComputeCheckedState()
	{
		// Subtype 0 or 1 fixes the answer, and DefaultCode (25) defers to the stored isChecked;
		// any other subtype throws.
		int subType = SubType();
		switch (subType)
		{
		case 0:
			return false;
		case 1:
			return true;
		}
		if (subType == DefaultCode)
		{
			return isChecked;
		}
		throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 1));
	}

	internal void SubTypeEnabled(bool value)
	{
		if (value)
		{
			this.SubType(1);
		}
		else
		{
			this.SubType(0);
		}
	}

	internal bool IsChecked()
	{
		return isChecked;
	}

	internal void IsChecked(bool value)
	{
		isChecked = value;
	}

	internal int DefaultSelection()
	{
		return defaultSelection;
	}

	internal void DefaultSelection(int value)
	{
		defaultSelection = (ushort)value;
	}

	internal string DefaultText()
	{
		return defaultText;
	}

	internal void DefaultText(string value)
	{
		defaultText = value;
	}

	internal string HelpText()
	{
		return helpText;
	}

	internal void StatusText2(string value)
	{
		helpText = value;
	}

	internal int SubType()
	{
		// Subtype lives in bits 2–6, so it ranges over 0–31; for example flags 0x65 gives (0x65 &
		// 0x7C) >> 2 = 25.
		return (flags & 0x7C) >> 2;
	}

	internal void SubType(int value)
	{
		// -125 is ~0x7C, which clears bits 2–6 before the new value goes in; value is not masked,
		// so it must stay within 0–31 to leave other bits alone.
		flags = (ushort)((flags & -125) | (value << 2));
	}

	internal string ExitMacro()
	{
		return exitMacro;
	}

	internal void ExitMacro(string value)
	{
		exitMacro = value;
	}

	internal string HelpText2()
	{
		return helpText2;
	}

	internal void HelpText(string value)
	{
		helpText2 = value;
	}

	internal string StatusText()
	{
		return statusText;
	}

	internal void StatusText(string value)
	{
		statusText = value;
	}

	internal string Title()
	{
		return title;
	}

	internal void Title(string value)
	{
		title = value;
	}

	internal int EffectiveValue()
	{
		// DefaultCode means no explicit choice is encoded in the subtype, so the stored
		// defaultSelection index is used instead.
		if (SubType() == DefaultCode)
		{
			return defaultSelection;
		}
		return SubType();
	}

	internal void EffectiveValue(int value)
	{
		SubType(value);
	}

	internal List<string> Items()
	{
		return items;
	}

	internal string SelectedItem()
	{
		// items is created only for dropdown fields, so any other field type has no list here.
		return items[EffectiveValue()];
	}

	internal void SelectItem(string value)
	{
		// Matching ignores case and stops at the first hit; if nothing matches, the current
		// selection is left as it was.
		for (int i = 0; i < items.Count; i++)
		{
			if (string.Compare(items[i], value, true) == 0)
			{
				EffectiveValue(i);
				return;
			}
		}
	}

	internal bool Flag16384()
	{
		return (flags & 0x4000) != 0;
	}

	internal void Flag16384(bool value)
	{
		flags = (ushort)(value ? flags | 0x4000 : flags & ~0x4000);
	}

	internal bool Flag1024()
	{
		return (flags & 0x400) != 0;
	}

	internal void Flag1024(bool value)
	{
		flags = (ushort)(value ? flags | 0x400 : flags & ~0x400);
	}

	internal bool Flag512()
	{
		return (flags & 0x200) != 0;
	}

	internal void Flag512(bool value)
	{
		flags = (ushort)(value ? flags | 0x200 : flags & ~0x200);
	}

	internal TextFormFieldType TextType()
	{
		// Bits 11–13 hold the text type; -14337 in the setter is ~0x3800.
		return (TextFormFieldType)((flags & 0x3800) >> 11);
	}

	internal void TextType(TextFormFieldType value)
	{
		flags = (ushort)((flags & -14337) | ((int)value << 11));
	}

	internal FormFieldRecord(FieldType type)
	{
		fieldType = type;
		switch (type)
		{
		case FieldType.FieldFormTextInput:
			flags = 0;
			break;
		case FieldType.FieldFormCheckBox:
			flags = 1;
			break;
		case FieldType.FieldFormDropDown:
			// 0x8002 sets kind 2 and bit 15; SubType(DefaultCode) below then adds 0x64, giving
			// 0x8066.
			flags = 32770;
			items = new List<string>();
			break;
		default:
			throw new Exception(WelriTec.Collections.ColumnCollection.b("ࠨࠦ࠭१ࠤࠨ३ॡॴ", 8));
		}
		header = new PictureDescriptor();
		SubType(DefaultCode);
	}

	internal FormFieldRecord(FieldType type, BinaryReader reader)
	{
		fieldType = type;
		long position = reader.BaseStream.Position;
		header = new PictureDescriptor(reader);
		// A header total of 68 or less means the record has no body, so every other field keeps
		// its default.
		if (header.TotalSize <= 68)
		{
			return;
		}
		byte low = reader.ReadByte();
		if (low == byte.MaxValue)
		{
			// Three more bytes are skipped after the 0xFF marker, and the next byte becomes the
			// low byte of flags.
			reader.BaseStream.Position += 3L;
			low = reader.ReadByte();
			isUnicode = true;
		}
		flags = reader.ReadByte();
		if (isUnicode)
		{
			// In the UTF-16 layout the byte just read is the high byte; for example, low 0x01 and
			// byte 0x80 give flags 0x8001.
			flags = (ushort)((flags << 8) + low);
		}
		else if (low != byte.MaxValue)
		{
			// In the single-byte layout the two bytes are added rather than shifted together.
			flags += low;
		}
		index = reader.ReadUInt16();
		offset = reader.ReadUInt16();
		if (!isUnicode)
		{
			// Two bytes follow index and offset only in the single-byte layout.
			reader.BaseStream.Position += 2L;
		}
		name = ReadPackedString(reader, true);
		if (type == FieldType.FieldLink)
		{
			throw new NotImplementedException(WelriTec.Collections.ColumnCollection.b("ࠦ࠮ࠬ१", 4));
		}
		switch (type)
		{
		case FieldType.FieldFormTextInput:
			defaultText = ReadPackedString(reader, true);
			break;
		case FieldType.FieldFormCheckBox:
			isChecked = reader.ReadUInt16() != 0;
			break;
		case FieldType.FieldFormDropDown:
			defaultSelection = reader.ReadUInt16();
			break;
		}
		helpText = ReadPackedString(reader, true);
		exitMacro = ReadPackedString(reader, true);
		helpText2 = ReadPackedString(reader, true);
		statusText = ReadPackedString(reader, true);
		title = ReadPackedString(reader, true);
		if (type == FieldType.FieldFormDropDown)
		{
			// A 16-bit value before the item count is read and discarded; Save writes 0xFFFF in
			// its place.
			reader.ReadUInt16();
			int count = reader.ReadInt32();
			items = new List<string>();
			for (int i = 0; i < count; i++)
			{
				items.Add(ReadPackedString(reader, false));
			}
		}
		long read = reader.BaseStream.Position - position;
		// Any bytes left inside TotalSize are skipped so the stream ends at the record's end, but
		// reading past TotalSize throws.
		if (header.TotalSize > read)
		{
			reader.BaseStream.Position = position + header.TotalSize;
			return;
		}
		if (header.TotalSize != read)
		{
			throw new ArgumentException(WelriTec.Collections.ColumnCollection.b("", 4));
		}
	}

	internal void Save(Stream stream)
	{
		BinaryWriter binaryWriter = new BinaryWriter(stream);
		long position = binaryWriter.BaseStream.Position;
		// The header is written first only to reserve its space, then written again once the body
		// length is known, so the stream must support seeking.
		header.Write(stream);
		// 0xFFFFFFFF selects the UTF-16 layout on reading, whatever layout the record was read
		// from.
		binaryWriter.Write(uint.MaxValue);
		binaryWriter.Write(flags);
		binaryWriter.Write(index);
		binaryWriter.Write(offset);
		WriteString(name, binaryWriter, true);
		switch (fieldType)
		{
		case FieldType.FieldFormTextInput:
			WriteString(defaultText, binaryWriter, true);
			break;
		case FieldType.FieldFormCheckBox:
			binaryWriter.Write(isChecked ? ((ushort)1) : ((ushort)0));
			break;
		case FieldType.FieldFormDropDown:
			binaryWriter.Write(defaultSelection);
			break;
		default:
			throw new Exception(WelriTec.Collections.ColumnCollection.b("", 12));
		}
		WriteString(helpText, binaryWriter, true);
		WriteString(exitMacro, binaryWriter, true);
		WriteString(helpText2, binaryWriter, true);
		WriteString(statusText, binaryWriter, true);
		WriteString(title, binaryWriter, true);
		if (fieldType == FieldType.FieldFormDropDown)
		{
			binaryWriter.Write(ushort.MaxValue);
			binaryWriter.Write((uint)items.Count);
			foreach (string item in items)
			{
				WriteString(item, binaryWriter, false);
			}
		}
		long position2 = binaryWriter.BaseStream.Position;
		// TotalSize counts the header itself plus the body.
		header.TotalSize = (int)(position2 - position);
		binaryWriter.BaseStream.Position = position;
		header.Write(stream);
		binaryWriter.BaseStream.Position = position2;
	}

	internal static string ReadUnicodeString(BinaryReader reader, bool terminated)
	{
		// The length counts UTF-16 characters, so twice that many bytes are read; the optional
		// terminator is one 16-bit value.
		int length = reader.ReadInt16();
		byte[] bytes = reader.ReadBytes(length * 2);
		string text = Encoding.Unicode.GetString(bytes);
		if (terminated)
		{
			reader.ReadInt16();
		}
		return text;
	}

	internal string ReadPackedString(BinaryReader reader, bool terminated)
	{
		// The prefix counts characters: a 16-bit count doubled for UTF-16, or a single byte for
		// the single-byte layout, whose decoding comes from BinaryTextCodec.
		int length = isUnicode ? reader.ReadInt16() * 2 : reader.ReadByte();
		byte[] bytes = reader.ReadBytes(length);
		string text = isUnicode ? Encoding.Unicode.GetString(bytes) : BinaryTextCodec.SelectEncoding(false).GetString(bytes);
		if (terminated)
		{
			if (isUnicode)
			{
				reader.ReadInt16();
			}
			else
			{
				reader.ReadByte();
			}
		}
		return text;
	}

	internal static void WriteString(string value, BinaryWriter writer, bool terminated)
	{
		// A null value is written as an empty string: a zero length, no bytes, and then the
		// terminator if one was requested.
		string text = value ?? string.Empty;
		writer.Write((short)text.Length);
		writer.Write(Encoding.Unicode.GetBytes(text));
		if (terminated)
		{
			writer.Write((short)0);
		}
	}
}
