/*
 * Converts and writes MAPI property tables for an Outlook message. Two helpers retype string
 * properties between 8-bit (type 30) and Unicode (type 31) tags, keeping the matching size entry
 * in a versioned store in step. WriteMessageProperties appends custom named properties: each gets
 * a length-prefixed UTF-16 name in entry 262402, an 8-byte index record in entry 196866, a value
 * under tag 0x8000 plus index, and a CRC-bucketed lookup record in cachedHeaders. Those entries
 * come from CreatePropertyTable, so EnsurePropertyTable has to run before WriteMessageProperties.
 * The value-tree helpers insert one entry or overwrite it in place.
 */
using RenvoNex.Outlook;
using Spire.License;
using System;
using System.Collections;
using System.IO;
using System.Text;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, ICloneable, IDisposable, IOutlookMessageImpl
{
	/// <summary>
	/// Retypes every 8-bit string property (tag type 30) to Unicode (31): tag 0x0037001E becomes
	/// 0x0037001F via the 0xFFFF0000 mask, and non-empty text is re-encoded as UTF-16. The property
	/// and its store entry are retagged only when the store holds the old tag. The store entry's
	/// size becomes the byte count plus one, so 10 bytes of UTF-16 give 11.
	/// </summary>
	private static void WriteObjectProperties(LongKeyDictionary properties, VersionedPropertyStore store)
	{
		// Keys and properties are collected first and rekeyed after the loop, so the dictionary is
		// not changed while its keys are enumerated.
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		foreach (long item in properties.GetKeys())
		{
			PropertyValue property = properties.GetEntry(item);
			if (property.Id() != 30 && ((int)item & 65535) != 30)
			{
				continue;
			}
			long newTag = (item & 4294901760u) | 31;
			// Empty data is passed through unchanged rather than re-encoded.
			byte[] data = (property.Data().Length > 0) ? Encoding.Unicode.GetBytes(property.ReadMultiValueText()) : property.Data();
			if (store.GetEntries().ContainsKey(item))
			{
				PropertyValue entry = store.GetEntries().GetEntry(item);
				store.GetEntries().Remove(item);
				entry.SetDataFromInt64(data.Length + 1);
				entry.SetTag(newTag);
				store.GetEntries().Add(newTag, entry);
				property.SetDataReference(data);
				property.SetTag(newTag);
			}
			arrayList.Add(item);
			arrayList2.Add(property);
		}
		foreach (long key in arrayList)
		{
			properties.Remove(key);
		}
		foreach (PropertyValue value in arrayList2)
		{
			// Re-added under property.Tag(), which is the new tag only when the store branch
			// retagged it; otherwise the old key is restored.
			properties.Add(value.Tag(), value);
		}
	}

	/// <summary>
	/// Inverse of WriteObjectProperties: type 31 becomes 30 and non-empty text is re-encoded with
	/// Encoding.ASCII, which substitutes '?' for characters outside ASCII.
	/// </summary>
	private static void WriteRecipientProperties(LongKeyDictionary properties, VersionedPropertyStore store)
	{
		ArrayList arrayList = new ArrayList();
		ArrayList arrayList2 = new ArrayList();
		foreach (long item in properties.GetKeys())
		{
			PropertyValue property = properties.GetEntry(item);
			if (property.Id() != 31 && ((int)item & 65535) != 31)
			{
				continue;
			}
			long newTag = (item & 4294901760u) | 30;
			byte[] data = (property.Data().Length > 0) ? Encoding.ASCII.GetBytes(property.ReadMultiValueText()) : property.Data();
			if (store.GetEntries().ContainsKey(item))
			{
				PropertyValue entry = store.GetEntries().GetEntry(item);
				store.GetEntries().Remove(item);
				entry.SetDataFromInt64(data.Length + 1);
				entry.SetTag(newTag);
				store.GetEntries().Add(newTag, entry);
				property.SetDataReference(data);
				property.SetTag(newTag);
			}
			arrayList.Add(item);
			arrayList2.Add(property);
		}
		foreach (long key in arrayList)
		{
			properties.Remove(key);
		}
		foreach (PropertyValue value in arrayList2)
		{
			properties.Add(value.Tag(), value);
		}
	}

	/// <summary>
	/// Returns a 4-byte length, the data, then two zero bytes, so 3 bytes of data give 9 bytes. The
	/// length bytes follow the machine byte order, as BitConverter writes them.
	/// </summary>
	private static byte[] PrefixWithLength(byte[] data)
	{
		byte[] prefixed = ByteUtil.Concat(BitConverter.GetBytes(data.Length), data);
		return ByteUtil.Concat(prefixed, BitConverter.GetBytes((ushort)0));
	}

	/// <summary>
	/// Writes the class name as ASCII into both the cachedStream and pendingProperties entries. It
	/// also writes an 8-byte size record into cachedData: the first four bytes hold the length plus
	/// one and byte 4 holds 3, so "IPM.Note" records 9.
	/// </summary>
	private void WriteStringProperty(string messageClass)
	{
		cachedStream.GetEntry(ConstantTable.MessageClass).CopyDataFrom(Encoding.ASCII.GetBytes(messageClass));
		pendingProperties.GetEntry(ConstantTable.MessageClass).CopyDataFrom(Encoding.ASCII.GetBytes(messageClass));
		byte[] array = new byte[8];
		BitConverter.GetBytes(messageClass.Length + 1).CopyTo(array, 0);
		array[4] = 3;
		cachedData.Entries.GetEntry(ConstantTable.MessageClass).CopyDataFrom(array);
	}

	/// <summary>
	/// Each info supplies the property name in Value() and its HTML-encoded text in NamespaceUri();
	/// the pseudo-name "outlookmessageclass" sets the message class instead of making a named
	/// property. Both streams start from the current entry data, so new names and records are
	/// appended after existing ones.
	/// </summary>
	private void WriteMessageProperties(VariantTypeInfo[] infos)
	{
		using (MemoryStream memoryStream = new MemoryStream())
		{
			memoryStream.Write(cachedHeaders.GetEntries().GetEntry(262402L).Data(), 0, cachedHeaders.GetEntries().GetEntry(262402L).Data().Length);
			using (MemoryStream memoryStream2 = new MemoryStream())
			{
				memoryStream2.Write(cachedHeaders.GetEntries().GetEntry(196866L).Data(), 0, cachedHeaders.GetEntries().GetEntry(196866L).Data().Length);
				foreach (VariantTypeInfo info in infos)
				{
					if (info.Value() == "outlookmessageclass")
					{
						WriteStringProperty(info.NamespaceUri());
						continue;
					}
					string text = HtmlEncoder.Decode(info.NamespaceUri());
					// nameOffset is where this name's record starts in the name stream.
					uint nameOffset = (uint)memoryStream.Length;
					byte[] bytes = Encoding.Unicode.GetBytes(info.Value());
					memoryStream.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
					memoryStream.Write(bytes, 0, bytes.Length);
					// Pads the name stream to a 4-byte boundary: name "abc" is 6 UTF-16 bytes, so
					// an empty stream reaches 4+6=10 and 2 zero bytes bring it to 12.
					if (memoryStream.Length % 4 > 0)
					{
						memoryStream.Write(new byte[4 - memoryStream.Length % 4], 0, (int)(4 - memoryStream.Length % 4));
					}
					long length = memoryStream2.Length;
					// Index records are 8 bytes, so the current length divided by 8 is this name's
					// index; the first name gets 0.
					ushort nameIndex = (ushort)(length / 8);
					memoryStream2.Write(BitConverter.GetBytes(nameOffset), 0, 4);
					memoryStream2.Write(BitConverter.GetBytes((ushort)5), 0, 2);
					memoryStream2.Write(BitConverter.GetBytes(nameIndex), 0, 2);
					// Shift binds looser than addition, so the upper 16 bits are 0x8000 plus the
					// index (index 2 gives 0x8002) and the lower 16 bits are the type.
					long tag = (32768L + nameIndex << 16) | (int)info.ToVariantType();
					string name = "__substg1.0_" + tag.ToString("X");
					byte[] buffer = new byte[8];
					PropertyValue property;
					// Numeric types are parsed with the current culture and throw on text that
					// doesn't parse; fixed-size values go into an 8-byte buffer. The name built
					// above is used only by the default branch.
					switch (info.ToVariantType())
					{
					case ContactKind2.Int16:
					case ContactKind2.Boolean:
						BitConverter.GetBytes(short.Parse(text)).CopyTo(buffer, 0);
						property = new PropertyValue(tag, buffer);
						break;
					case ContactKind2.Int32:
						BitConverter.GetBytes(int.Parse(text)).CopyTo(buffer, 0);
						property = new PropertyValue(tag, buffer);
						break;
					case ContactKind2.Float:
						BitConverter.GetBytes(float.Parse(text)).CopyTo(buffer, 0);
						property = new PropertyValue(tag, buffer);
						break;
					case ContactKind2.Double:
						property = new PropertyValue(tag, BitConverter.GetBytes(double.Parse(text)));
						break;
					case ContactKind2.Currency:
					{
						// Currency is stored as an integer scaled by 10000; "1.5" becomes 15000.
						long value = (long)(decimal.Parse(text, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands) * 10000m);
						property = new PropertyValue(tag, BitConverter.GetBytes(value));
						break;
					}
					case ContactKind2.Int64:
						property = new PropertyValue(tag, BitConverter.GetBytes(long.Parse(text)));
						break;
					case ContactKind2.SysTime:
						property = PropertyValue.CreateWithFileTime(tag, DateTime.Parse(text));
						break;
					default:
						property = new PropertyValue(name, tag, 6L, Encoding.ASCII.GetBytes(text));
						break;
					}
					cachedStream.Add(tag, property);
					// String8 values go into pendingProperties, while cachedData gets an 8-byte
					// size record (text length plus one, byte 4 set to 3) like the one
					// WriteStringProperty writes. Other types put the property itself in
					// cachedData.
					if (info.ToVariantType() != ContactKind2.String8)
					{
						cachedData.Entries.Add(tag, property);
					}
					else
					{
						pendingProperties.Add(tag, property);
						byte[] size = new byte[8];
						BitConverter.GetBytes(text.Length + 1).CopyTo(size, 0);
						size[4] = 3;
						cachedData.Entries.Add(tag, new PropertyValue(tag, size));
					}
					// The lookup record is keyed by the CRC of the UTF-16 name, and (crc ^ 5) % 31
					// picks one of 31 buckets: a result of 7 gives tag 0x10070102. Each 8-byte
					// record holds the CRC, 5 and the name index.
					uint crc = ByteUtil.ComputeCrc32(bytes);
					long streamTag = (4096L + (crc ^ 5u) % 31u << 16) | 258L;
					byte[] mapping = new byte[8];
					BitConverter.GetBytes(crc).CopyTo(mapping, 0);
					BitConverter.GetBytes((ushort)5).CopyTo(mapping, 4);
					BitConverter.GetBytes(nameIndex).CopyTo(mapping, 6);
					if (!cachedHeaders.GetEntries().ContainsKey(streamTag))
					{
						cachedHeaders.GetEntries().Add(streamTag, new PropertyValue(streamTag, mapping));
					}
					else
					{
						// Names hashing to the same bucket share one entry, with the new record
						// appended at its end.
						byte[] combined = new byte[cachedHeaders.GetEntries().GetEntry(streamTag).Data().Length + 8];
						cachedHeaders.GetEntries().GetEntry(streamTag).Data().CopyTo(combined, 0);
						mapping.CopyTo(combined, combined.Length - 8);
						cachedHeaders.GetEntries().GetEntry(streamTag).CopyDataFrom(combined);
					}
				}
				// The grown streams replace the entry data only after all infos are processed.
				cachedHeaders.GetEntries().GetEntry(196866L).CopyDataFrom(memoryStream2.ToArray());
			}
			cachedHeaders.GetEntries().GetEntry(262402L).CopyDataFrom(memoryStream.ToArray());
		}
	}

	private void EnsurePropertyTable()
	{
		// Creates the table on first use only, keeping any entries already written.
		if (cachedHeaders != null)
		{
			return;
		}
		cachedHeaders = CreatePropertyTable();
	}

	/// <summary>
	/// Seeds three entries with empty data; WriteMessageProperties appends to 196866 and 262402.
	/// </summary>
	private static NamedPropertyStore CreatePropertyTable()
	{
		NamedPropertyStore store = new NamedPropertyStore();
		store.GetEntries().Add(196866L, new PropertyValue(196866L, new byte[0]));
		store.GetEntries().Add(262402L, new PropertyValue(262402L, new byte[0]));
		store.GetEntries().Add(131330L, new PropertyValue(131330L, new byte[0]));
		return store;
	}

	/// <summary>
	/// Writes the text as ASCII through WriteText.
	/// </summary>
	private void WriteNamedProperty(LongKeyDictionary properties, VersionedPropertyStore store, long tag, string text)
	{
		WriteText(properties, store, tag, text, Encoding.ASCII);
	}

	/// <summary>
	/// When the tag is absent, a new entry is built from the tag and values list. Otherwise the
	/// existing entry keeps its identity and receives the data and a copy of the values, so holders
	/// of that instance see the change.
	/// </summary>
	private void WriteValueTree(LongKeyDictionary properties, PropertyValue value)
	{
		PropertyValue existing = properties.GetEntry(value.Tag());
		if (existing == null)
		{
			PropertyValue created = new PropertyValue(value.Tag(), value.Values());
			properties.Add(value.Tag(), created);
			return;
		}
		existing.CopyDataFrom(value.Data());
		existing.Values().Clear();
		foreach (object item in value.Values())
		{
			existing.Values().Add(item);
		}
	}

	/// <summary>
	/// Same insert-or-overwrite as WriteValueTree, applied to the entries of an
	/// OutlookPropertyStore.
	/// </summary>
	private void WriteRecipientValueTree(OutlookPropertyStore store, PropertyValue value)
	{
		PropertyValue existing = store.GetEntries().GetEntry(value.Tag());
		if (existing == null)
		{
			PropertyValue created = new PropertyValue(value.Tag(), value.Values());
			store.GetEntries().Add(value.Tag(), created);
			return;
		}
		existing.CopyDataFrom(value.Data());
		existing.Values().Clear();
		foreach (object item in value.Values())
		{
			existing.Values().Add(item);
		}
	}
}
