/*
 * Stores drawing properties keyed by 16-bit id, each a PropertyRecord3 holding a kind and a value,
 * and writes them out as one binary record. Typed accessors pack booleans into a mask/value int,
 * floats into 16.16 fixed point, and colors into an int whose high byte picks how the low 24 bits
 * are read. GetColor and Name turn raw stored values into Color or Hyperlink objects in place and
 * keep them. Serialize calls SerializedSize first, which turns hyperlinks back into bytes and may
 * move a screen tip into the owner's Secondary() set, then writes a sorted table and its trailing
 * data.
 */
using System;
using System.Collections;
using System.Text;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;

[DefaultMember("Item")]
internal partial class PropertySet2
{
	/// <summary>
	/// Keys are boxed ushort ids, so lookups and removals must pass a ushort; a boxed int with the
	/// same number does not match.
	/// </summary>
	private Hashtable entries;
	/// <summary>
	/// The owner's runtime type decides where Palette resolves indexed colors and whether screen
	/// tips are moved to or from a ModelSerializer's Secondary() set.
	/// </summary>
	private object owner;

	internal PropertySet2(object owner)
	{
		this.owner = owner;
		entries = new Hashtable();
	}

	internal void Clear()
	{
		entries.Clear();
	}

	internal bool Contains(ushort id)
	{
		return entries.ContainsKey(id);
	}

	internal void RemoveRange(ushort first, ushort last)
	{
		// The counter is an int so that last = 65535 still ends the loop; a ushort counter would
		// wrap to 0 and never exceed last.
		int id = first;
		while (id <= last)
		{
			// The cast back to ushort is needed because keys are boxed ushorts.
			entries.Remove((ushort)id);
			id++;
		}
	}

	internal void Remove(ushort id)
	{
		entries.Remove(id);
	}

	internal void CopyFrom(PropertySet2 source)
	{
		// Cloning and then clearing gives this set its own table, so adding copies below never
		// touches the source's table.
		entries = (Hashtable)source.entries.Clone();
		entries.Clear();
		IEnumerator enumerator = source.entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PropertyRecord3 record = (PropertyRecord3)enumerator.Current;
			object value = record.GetValue();
			PropertyKind kind = record.GetKey();
			// Hyperlink values and byte arrays are copied so later in-place changes on either set
			// stay apart; other values are shared as they are.
			if (kind == PropertyKind.Struct)
			{
				Hyperlink link = new Hyperlink();
				link.CopyFrom((Hyperlink)value);
				value = link;
			}
			else
			{
				if (kind == PropertyKind.ByteArray)
					value = ((byte[])value).Clone();
			}
			PropertyRecord3 copy = new PropertyRecord3(record.GetFlags(), record.GetKey(), value);
			// The copy is keyed by GetFlags(), which is also the 2-byte id Serialize writes for
			// each entry.
			entries.Add(copy.GetFlags(), copy);
		}
	}

	[SpecialName]
	internal int Count()
	{
		return entries.Count;
	}

	[SpecialName]
	internal ArrayList SortedEntries()
	{
		ArrayList arrayList = new ArrayList();
		IEnumerator enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PropertyRecord3 value = (PropertyRecord3)enumerator.Current;
			arrayList.Add(value);
		}
		// EntryComparer fixes the order in which Serialize writes both the table and the trailing
		// data.
		arrayList.Sort(new EntryComparer());
		return arrayList;
	}

	[SpecialName]
	internal int ItemCount()
	{
		int num = 0;
		IEnumerator enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PropertyRecord3 value = (PropertyRecord3)enumerator.Current;
			if (value.GetKey() == PropertyKind.ComplexArray)
				num++;
		}
		return num;
	}

	[SpecialName]
	internal int SerializedSize()
	{
		Hyperlink link = null;
		// Every entry costs 6 bytes in the table; only records whose IsFlagSet() is true add
		// trailing data.
		int num = entries.Count * 6;
		IEnumerator enumerator = entries.Values.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PropertyRecord3 record = (PropertyRecord3)enumerator.Current;
			if (!record.IsFlagSet())
				continue;
			switch (record.GetKey())
			{
				case PropertyKind.String:
					// UTF-16 text plus a 2-byte terminator, e.g. "abc" adds 3 * 2 + 2 = 8 bytes.
					num += ((string)record.GetValue()).Length * 2 + 2;
					break;
				case PropertyKind.Struct:
					{
						// Converts the Hyperlink in place into a ByteArray of the HyperlinkRecord
						// payload without its first 8 bytes, so Serialize, which has no Struct
						// case, can write it; Name reverses this.
						link = (Hyperlink)record.GetValue();
						HyperlinkRecord writer = new HyperlinkRecord(link.Position(), "", link.Address(), link);
						int length = writer.Size() - 8;
						byte[] array = new byte[length];
						Array.Copy(writer.Payload(), 8, array, 0, length);
						record.SetValue(array);
						record.SetKey(PropertyKind.ByteArray);
						num += length;
						break;
					}
				case PropertyKind.ByteArray:
				case PropertyKind.ComplexArray:
					num += ((byte[])record.GetValue()).Length;
					break;
			}
		}
		// Only the hyperlink seen last in the loop is checked; a non-empty screen tip is stored as
		// a String under 50061 in the owner's Secondary() set.
		if (owner is ModelSerializer && link != null && link.ScreenTip() != null && link.ScreenTip() != "")
			((ModelSerializer)owner).Secondary().Set(50061, PropertyKind.String, link.ScreenTip());
		return num;
	}

	[SpecialName]
	internal PropertyRecord3 GetEntry(ushort id)
	{
		return (PropertyRecord3)entries[id];
	}

	/// <summary>
	/// With mode 0 nothing matches; otherwise the top two bits are ignored, e.g. 0x4145 masks to
	/// 325 and matches.
	/// </summary>
	internal static bool IsNamedProperty(ushort id, int mode)
	{
		if (mode == 0)
			return false;
		int num = id & 0x3FFF;
		return num == 325 || num == 326 || num == 337 || num == 341 || num == 342 || num == 343;
	}

	internal void Set(ushort id, PropertyKind kind, object value)
	{
		// A null value deletes the entry rather than storing null.
		if (value == null)
		{
			Remove(id);
			return;
		}
		// A boxed uint is turned into a boxed int because GetInt, GetBool and GetFloat unbox with
		// (int), which would throw on a boxed uint.
		if (kind == PropertyKind.Int && value is uint)
			value = unchecked((int)(uint)value);
		PropertyRecord3 record = GetEntry(id);
		if (record == null)
			entries.Add(id, new PropertyRecord3(id, kind, value));
		else
		{
			// An existing record keeps its id and only gets the new kind and value.
			record.SetKey(kind);
			record.SetValue(value);
		}
	}

	[SpecialName]
	internal Hyperlink Name()
	{
		// A ByteArray here is the form SerializedSize leaves a hyperlink in; it is parsed back
		// into a Hyperlink and kept as Struct.
		PropertyRecord3 record = GetEntry(50050);
		if (record == null)
			return null;
		if (record.GetKey() == PropertyKind.ByteArray)
		{
			byte[] array = (byte[])record.GetValue();
			RangeCollection ranges = new RangeCollection(null);
			// The 8 leading zero bytes stand in for the header SerializedSize stripped, so
			// ParseRecord sees the layout it reads.
			byte[] array2 = new byte[array.Length + 8];
			Array.Copy(array, 0, array2, 8, array.Length);
			ranges.ParseRecord(array2);
			record.SetKey(PropertyKind.Struct);
			record.SetValue(ranges.GetItem(0));
			if (owner is ModelSerializer)
			{
				ModelSerializer serializer = (ModelSerializer)owner;
				// A screen tip parked under 50061 is moved back onto the hyperlink and deleted
				// from the secondary set.
				if (serializer.CurrentSecondary() != null)
				{
					string text = serializer.Secondary().GetString(50061);
					if (text != null && text != "")
					{
						ranges.GetItem(0).ScreenTip(text);
						serializer.Secondary().Remove(50061);
					}
				}
			}
			return ranges.GetItem(0);
		}
		if (record.GetKey() != PropertyKind.Struct)
			return null;
		return (Hyperlink)record.GetValue();
	}

	internal byte[] GetBytes(ushort id)
	{
		PropertyRecord3 record = GetEntry(id);
		if (record != null && record.GetKey() == PropertyKind.ByteArray)
			return (byte[])record.GetValue();
		return null;
	}

	internal string GetString(ushort id)
	{
		PropertyRecord3 record = GetEntry(id);
		// A missing entry gives an empty string, while a present entry of any other kind gives
		// null.
		if (record == null)
			return "";
		switch (record.GetKey())
		{
			case PropertyKind.String:
				return (string)record.GetValue();
			case PropertyKind.ByteArray:
				{
					byte[] bytes = (byte[])record.GetValue();
					// The last 2 bytes are the terminator counted by SerializedSize and are left
					// out of the text.
					return Encoding.Unicode.GetString(bytes, 0, bytes.Length - 2);
				}
		}
		return null;
	}

	internal int GetInt(ushort id, int defaultValue)
	{
		PropertyRecord3 record = GetEntry(id);
		if (record != null)
		{
			object value = record.GetValue();
			// GetColor may already have replaced the int with a Color.
			if (value is Color)
			{
				Color color = (Color)value;
				// Only the 24-bit RGB part is kept, low byte red as stored, and the alpha is dropped.
				return color.R | (color.G << 8) | (color.B << 16);
			}
			return (int)record.GetValue();
		}
		return defaultValue;
	}

	internal bool GetBool(ushort id, int bit, bool defaultValue)
	{
		PropertyRecord3 record = GetEntry(id);
		if (record == null)
			return defaultValue;
		// The high 16 bits say which flags are set, the low 16 bits hold their values; e.g. for
		// bit 3, 0x00080008 gives true, 0x00080000 false, and 0x00000008 the default.
		uint num = (uint)(int)record.GetValue();
		int num2 = 1 << bit;
		if (((num >> 16) & num2) == 0)
			return defaultValue;
		return (num & num2) != 0;
	}

	internal void SetBool(ushort id, int bit, bool value)
	{
		uint num = 1u << bit;
		PropertyRecord3 record = GetEntry(id);
		if (record == null)
		{
			record = new PropertyRecord3(id, PropertyKind.Int, 0);
			entries.Add(id, record);
		}
		uint num2 = (uint)(int)record.GetValue();
		uint num3 = num << 16;
		// Both the mask bit and the value bit are cleared, then the mask bit is always set and the
		// value bit only for true; bit 2 set to true ORs in 0x00040004.
		num2 &= ~(num3 + num);
		num2 |= value ? (num3 + num) : (num << 16);
		record.SetValue((int)num2);
	}

	internal float GetFloat(ushort id, float defaultValue)
	{
		PropertyRecord3 record = GetEntry(id);
		if (record != null)
		{
			int num = (int)record.GetValue();
			// Signed 16.16 fixed point; the arithmetic shift keeps negatives right, e.g. -98304
			// gives -2 + 32768 / 65536 = -1.5.
			return (float)(num >> 16) + (float)(num & 0xFFFF) / 65536f;
		}
		return defaultValue;
	}

	internal void SetFloat(ushort id, float value)
	{
		int num = (int)value;
		// Same encoding as ToFixed; e.g. 2.25 gives (2 << 16) + 16384 = 147456, and -1.5 gives
		// -65536 - 32768 = -98304.
		int num2 = (num << 16) + (int)((value - num) * 65536f);
		Set(id, PropertyKind.Int, num2);
	}

	internal static int ToFixed(float value)
	{
		int num = (int)value;
		return (num << 16) + (int)((value - num) * 65536f);
	}

	internal static float FromFixed(int value)
	{
		return (float)(value >> 16) + (float)(value & 0xFFFF) / 65536f;
	}

	[SpecialName]
	internal WorkbookContext Palette()
	{
		// Returns null for any other owner, so indexed colors in GetColor need one of these two
		// owner types.
		if (owner is CellFormat2)
			return ((CellFormat2)owner).GetTarget().Owner().Workbook;
		if (owner is ModelSerializer)
			return ((ModelSerializer)owner).Settings().Root();
		return null;
	}

	internal Color GetColor(ushort id, Color defaultColor)
	{
		PropertyRecord3 record = GetEntry(id);
		if (record == null)
			return defaultColor;
		if (record.GetKey() == PropertyKind.Rgb)
			return (Color)record.GetValue();
		int num = (int)record.GetValue();
		// The high byte picks how the low 24 bits are read: 0, 2 and 4 mean direct RGB with red in
		// the low byte, e.g. 0x00336699 gives R 0x99, G 0x66, B 0x33; 1 and 8 mean a palette
		// index.
		int num2 = num >> 24 & 0xFF;
		Color result;
		switch (num2)
		{
			case 0:
			case 2:
			case 4:
				result = Color.FromArgb(num & 0xFF, num >> 8 & 0xFF, num >> 16 & 0xFF);
				break;
			case 1:
			case 8:
				result = Palette().GetPalette().GetColor(num & 0xFFFFFF);
				// An unknown palette index or an unknown high byte returns the default and leaves
				// the record unchanged.
				if (result.IsEmpty)
					return defaultColor;
				break;
			default:
				return defaultColor;
		}
		// The resolved Color replaces the int and the kind becomes Rgb, so later calls, GetInt and
		// Serialize take the Color path.
		record.SetValue(result);
		record.SetKey(PropertyKind.Rgb);
		return result;
	}

	internal bool IsOpaque(ushort id)
	{
		PropertyRecord3 record = GetEntry(id);
		if (record == null)
			return false;
		if (record.GetKey() == PropertyKind.Rgb)
			return ColorHelper.IsEmptyColor((Color)record.GetValue());
		int num = (int)record.GetValue();
		int num2 = num >> 24 & 0xFF;
		// For high byte 1 or 8 the result depends on the 24-bit index being at least 64; high byte
		// 16 alone gives true for other values.
		if (num2 == 1 || num2 == 8)
			return (num & 0xFFFFFF) >= 64;
		return num2 == 16;
	}

	internal int Serialize(DrawingObject shape, byte[] buffer, int offset, bool secondary)
	{
		ushort value = 3;
		// The low 4 bits hold 3 and the entry count goes in the upper 12, so a count above 4095
		// does not fit.
		value |= (ushort)(Count() << 4);
		Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 2);
		if (!secondary)
		{
			buffer[offset + 2] = 11;
			buffer[offset + 3] = 240;
		}
		else
		{
			buffer[offset + 2] = 34;
			buffer[offset + 3] = 241;
		}
		// SerializedSize must run before the table is written because it turns hyperlink records
		// into byte arrays; otherwise they would fall through the switch with no data written.
		int size = SerializedSize();
		Array.Copy(BitConverter.GetBytes(size), 0, buffer, offset + 4, 4);
		offset += 8;
		ArrayList arrayList = SortedEntries();
		// Variable data starts right after the 6-byte table and is appended in the same sorted
		// order as the entries.
		int dataOffset = offset + arrayList.Count * 6;
		IEnumerator enumerator = arrayList.GetEnumerator();
		while (enumerator.MoveNext())
		{
			PropertyRecord3 record = (PropertyRecord3)enumerator.Current;
			Array.Copy(BitConverter.GetBytes(record.GetFlags()), 0, buffer, offset, 2);
			switch (record.GetKey())
			{
				case PropertyKind.Int:
					{
						if (record.GetFlags() != 4)
						{
							Array.Copy(BitConverter.GetBytes((int)record.GetValue()), 0, buffer, offset + 2, 4);
							break;
						}
						// For id 4 the fixed value is read as degrees, negated when exactly one of
						// IsAutoFit and IsBestFit holds, and moved into 0 to 360; e.g. -90 without
						// negation is written as 270.
						double rotation = FromFixed((int)record.GetValue());
						if (shape != null && (shape.IsAutoFit() ^ shape.IsBestFit()))
							rotation = -rotation;
						if (rotation < 0.0)
							rotation += 360.0;
						int fixedValue = ToFixed((float)rotation);
						Array.Copy(BitConverter.GetBytes(fixedValue), 0, buffer, offset + 2, 4);
						break;
					}
				case PropertyKind.Rgb:
					{
						Color color = (Color)record.GetValue();
						if (!ColorHelper.IsEmptyColor(color))
						{
							buffer[offset + 2] = color.R;
							buffer[offset + 3] = color.G;
							buffer[offset + 4] = color.B;
							break;
						}
						// An empty color writes 8 into the fourth value byte, and for id 448 also
						// 64 into the first.
						if (record.GetFlags() == 448)
							buffer[offset + 2] = 64;
						buffer[offset + 5] = 8;
						break;
					}
				case PropertyKind.String:
					{
						byte[] bytes = Encoding.Unicode.GetBytes((string)record.GetValue());
						Array.Copy(BitConverter.GetBytes(bytes.Length + 2), 0, buffer, offset + 2, 4);
						Array.Copy(bytes, 0, buffer, dataOffset, bytes.Length);
						// The offset advances 2 bytes past the copied text to match the terminator
						// counted in the length and in SerializedSize.
						dataOffset += bytes.Length + 2;
						break;
					}
				case PropertyKind.ByteArray:
					{
						byte[] array = (byte[])record.GetValue();
						Array.Copy(BitConverter.GetBytes(array.Length), 0, buffer, offset + 2, 4);
						Array.Copy(array, 0, buffer, dataOffset, array.Length);
						dataOffset += array.Length;
						break;
					}
				case PropertyKind.ComplexArray:
					{
						byte[] array = (byte[])record.GetValue();
						// The length field is 6 less than the array, but the whole array is copied
						// into the data area.
						Array.Copy(BitConverter.GetBytes(array.Length - 6), 0, buffer, offset + 2, 4);
						Array.Copy(array, 0, buffer, dataOffset, array.Length);
						dataOffset += array.Length;
						break;
					}
			}
			offset += 6;
		}
		// The total written is the 8-byte header plus the size from SerializedSize.
		return size + 8;
	}
}
