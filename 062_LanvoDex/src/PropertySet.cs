using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

/// <summary>
/// Reads and writes a property set stream
/// </summary>
internal class PropertySet
{
	private const short CODEPAGE_BYTE_SIZE = 1252;
	private const short CODEPAGE_UNICODE = 1200;

	private const int ALIGNMENT_SIZE = 4;
	private const int DICTIONARY_PROPERTY_ID = 0;
	private const int CODEPAGE_PROPERTY_ID = 1;
	private const int FIRST_PROPERTY_ID = 2;

	public static Guid SummaryInformationFormatId = new Guid("79eac7e7-bac7-101b-b08a-00aa003b2e31");
	public static Guid DocumentSummaryFormatId = new Guid("79eac9f0-bac7-101b-b08a-00aa003b2e31");
	public static Guid UserDefinedFormatId = new Guid("79eac979-bac7-101b-b08a-00aa003b2e31");

	private readonly int _streamCodepage;
	private readonly MAPIPropertyList _propertyList;
	private Guid _providerId = Guid.Empty;

	private PropertySet(Guid providerId)
	{
		_providerId = providerId;
		_propertyList = new MAPIPropertyList();
	}

	/// <summary>
	/// Constructor that specifies the resulting stream codepage (for string formatting) and the format id
	/// </summary>
	/// <param name="providerId">The format id of the property set</param>
	/// <param name="codepage">The stream codepage</param>
	public PropertySet(Guid providerId, int codepage) : this(providerId)
	{
		if (codepage <= 0)
			throw new ArgumentOutOfRangeException("codepage");

		this._streamCodepage = codepage;
	}

	/// <summary>
	/// Constructs a new property set from a binary store already loaded into a BinaryReader with
	/// a specified format id.
	/// </summary>
	/// <param name="providerId">The format id of the property set</param>
	/// <param name="br">The BinaryReader that the store is loaded into</param>
	public PropertySet(Guid providerId, BinaryReader br) : this(providerId)
	{
		long readerPosition = br.BaseStream.Position;

		// read the stream size, which is not used here
		br.ReadInt32();

		int remainingItems = br.ReadInt32();
		ArrayList entryList = new ArrayList();

		// Read each item in the entry catalog
		int catalogItemCount = 0;
		while (catalogItemCount < remainingItems)
		{
			entryList.Add(new MapiPropertyListItem(br));
			catalogItemCount++;
		}

		_streamCodepage = CODEPAGE_BYTE_SIZE;
		int codepageOffset = FindEntryOffset(entryList, CODEPAGE_PROPERTY_ID);
		if (codepageOffset != -1)
		{
			br.BaseStream.Position = readerPosition + codepageOffset;
			object codepageValue = ReadValue(br, 0);
			if (codepageValue is short)
				_streamCodepage = (short)codepageValue & 0xFFFF;
		}

		Hashtable mapPropIdToNam = new Hashtable();
		int dictionaryOffset = FindEntryOffset(entryList, DICTIONARY_PROPERTY_ID);
		if (dictionaryOffset != -1)
		{
			br.BaseStream.Position = readerPosition + dictionaryOffset;
			ReadDictionary(br, mapPropIdToNam, _streamCodepage);
		}

		for (int item = 0; item < entryList.Count; item++)
		{
			MapiPropertyListItem entry = (MapiPropertyListItem)entryList[item];
			long ptagValue = entry.Offset & 0x0FFFFFFFL;
			if (ptagValue < FIRST_PROPERTY_ID)
				continue;

			br.BaseStream.Position = readerPosition + entry.Length;
			object obj = ReadValue(br, _streamCodepage);
			if (obj == null)
				continue;

			string propertyName = (string)mapPropIdToNam[entry.Offset];
			_propertyList.Add(new MAPIProperty(entry.Offset, propertyName, obj));
		}
	}

	/// <summary>
	/// Returns the property list
	/// </summary>
	public MAPIPropertyList PropertyList => _propertyList;

	/// <summary>
	/// Returns the format id of the property set
	/// </summary>
	public Guid ProviderId => _providerId;

	/// <summary>
	/// Returns the stream codepage (used for the string data)
	/// </summary>
	public int Codepage => _streamCodepage;

	/// <summary>
	/// Returns the offset stored for the given property id, or -1 if there is none
	/// </summary>
	private static int FindEntryOffset(ArrayList entryList, int propertyId)
	{
		for (int index = 0; index < entryList.Count; index++)
		{
			MapiPropertyListItem entry = (MapiPropertyListItem)entryList[index];
			if (entry.Offset == propertyId)
				return entry.Length;
		}
		return -1;
	}

	/// <summary>
	/// Assembles and returns this property set as a binary store
	/// </summary>
	/// <returns></returns>
	public byte[] Serialize()
	{
		MemoryStream ms = new MemoryStream();
		BinaryWriter mw = new BinaryWriter(ms);

		// leave room for the header: size, entry count, the codepage entry and one entry per property
		int position = 16 + 8 * _propertyList.Count();
		bool hasDictionary = _propertyList.HasVisibleElement() || _providerId.Equals(UserDefinedFormatId);
		if (hasDictionary)
			position += 8;
		ms.Position = position;

		ArrayList catalogItems = new ArrayList();

		// write the dictionary of property names
		if (hasDictionary)
		{
			catalogItems.Add(new MapiPropertyListItem(DICTIONARY_PROPERTY_ID, (int)ms.Position));
			WriteDictionary(mw, _propertyList, _streamCodepage);
		}

		// write the codepage
		catalogItems.Add(new MapiPropertyListItem(CODEPAGE_PROPERTY_ID, (int)ms.Position));
		WriteValue(mw, (short)_streamCodepage, _streamCodepage, true);

		// write the data, assembling the file meanwhile
		for (int item = 0; item < _propertyList.Count(); item++)
		{
			MAPIProperty property = _propertyList.GetAt(item);
			catalogItems.Add(new MapiPropertyListItem(property.Number, (int)ms.Position));
			WriteValue(mw, property.Payload, _streamCodepage, true);
		}

		// seek to the beginning
		ms.Position = 0;

		// write size 
		mw.Write((int)ms.Length);

		// write the number of entries
		mw.Write(catalogItems.Count);

		// iterate through and write each entry
		for (int item = 0; item < catalogItems.Count; item++)
		{
			MapiPropertyListItem entry = (MapiPropertyListItem)catalogItems[item];
			entry.WriteTo(mw);
		}

		// return the store
		return ms.ToArray();
	}

	#region Parsing Methods (from raw)

	/// <summary>
	/// Parses the dictionary of property names
	/// </summary>
	/// <param name="br">The binary reader with the store loaded</param>
	/// <param name="mapPropIdToNam">A hashtable receiving the property names by id</param>
	/// <param name="codepage">The stream codepage</param>
	private static void ReadDictionary(BinaryReader br, Hashtable mapPropIdToNam, int codepage)
	{
		int numEntries = br.ReadInt32();
		int entryIndex = 0;
		while (entryIndex < numEntries)
		{
			int propertyId = br.ReadInt32();
			string propertyName = ReadString(br, codepage);

			if (!CommonUtils.IsNotNullOrEmpty(propertyName))
				return;

			mapPropIdToNam.Add(propertyId, propertyName);

			entryIndex++;
		}
	}

	/// <summary>
	/// Writes the dictionary of property names
	/// </summary>
	private static void WriteDictionary(BinaryWriter mw, MAPIPropertyList propertyList, int codepage)
	{
		mw.Write(propertyList.VisibleCount());
		for (int index = 0; index < propertyList.Count(); index++)
		{
			MAPIProperty property = propertyList.GetAt(index);
			if (!property.IsLabelValid())
				continue;

			mw.Write(property.Number);
			WriteString(mw, property.Label, codepage);
		}
	}

	/// <summary>
	/// Parses a typed value and returns an object
	/// </summary>
	/// <param name="br"></param>
	/// <param name="codepage"></param>
	/// <returns></returns>
	private static object ReadValue(BinaryReader br, int codepage)
	{
		VarEnum variantType = (VarEnum)br.ReadInt32();

		switch (variantType)
		{
			case (VarEnum.VT_VECTOR | VarEnum.VT_VARIANT):
			{
				return ReadVector(br, codepage);
			}

			case (VarEnum.VT_VECTOR | VarEnum.VT_LPSTR):
			{
				return ReadStringArray(br, codepage != CODEPAGE_UNICODE ? codepage : CODEPAGE_BYTE_SIZE);
			}

			case (VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR):
			{
				return ReadStringArray(br, codepage);
			}

			case VarEnum.VT_LPWSTR:
			{
				string returnStr = ReadUnicodeString(br);
				CommonUtils.PadStreamToAlignment(br.BaseStream, ALIGNMENT_SIZE);
				return returnStr;
			}

			case VarEnum.VT_LPSTR:
			{
				return ReadAnsiString(br, codepage);
			}

			case VarEnum.VT_I2:
			{
				return br.ReadInt16();
			}

			case VarEnum.VT_I4:
			{
				return br.ReadInt32();
			}

			case VarEnum.VT_UI4:
			{
				return br.ReadUInt32();
			}

			case VarEnum.VT_R4:
			{
				return null;
			}

			case VarEnum.VT_R8:
			{
				return br.ReadDouble();
			}

			case VarEnum.VT_FILETIME:
			{
				long dateValue = br.ReadInt64();

				if (dateValue <= DateTime.MinValue.Ticks || dateValue > DateTime.MaxValue.Ticks)
					return DateTime.MinValue;

				return UnixTimeConverter.FromUnixTime(dateValue, LanvoDex.Actions.PdfNamedAction.DecryptString("", 10));
			}

			case VarEnum.VT_BOOL:
			{
				return br.ReadInt16() != 0;
			}

			case VarEnum.VT_BLOB:
			{
				int length = br.ReadInt32();
				if (length < 0 || !CommonUtils.CanRead(br, length))
					length = 0;

				byte[] returnValue = br.ReadBytes(length);
				return returnValue;
			}

			default:
			{
				// Default returns a null object
				return null;
			}
		}
	}

	/// <summary>
	/// Parses an array of strings
	/// </summary>
	/// <param name="br"></param>
	/// <param name="codepage"></param>
	/// <returns></returns>
	private static string[] ReadStringArray(BinaryReader br, int codepage)
	{
		int count = br.ReadInt32();
		if (count < 0 || !CommonUtils.CanRead(br, count))
			count = 0;

		string[] returnValue = new string[count];
		int index = 0;
		while (index < count)
		{
			returnValue[index] = ReadString(br, codepage);
			index++;
		}
		return returnValue;
	}

	/// <summary>
	/// Returns a vector of variants, alternating strings and positive integers,
	/// or null if the values do not follow that pattern
	/// </summary>
	/// <param name="br"></param>
	/// <param name="codepage"></param>
	/// <returns></returns>
	private static object[] ReadVector(BinaryReader br, int codepage)
	{
		int count = br.ReadInt32();
		if (count < 0 || !CommonUtils.CanRead(br, count))
			count = 0;

		object[] values = new object[count];
		for (int index = 0; index < count; index++)
			values[index] = ReadValue(br, codepage);

		bool isValid = true;
		for (int index = 0; index < values.Length; index++)
		{
			object value = values[index];
			isValid &= CommonUtils.IsOdd((long)index) ? value is int && (int)value > 0 : value is string;
		}
		if (!isValid)
		{
			return null;
		}
		return values;
	}

	/// <summary>
	/// Write the specified object out into the specified stream at the current position
	/// </summary>
	/// <param name="mw"></param>
	/// <param name="mapiObject"></param>
	/// <param name="codePage"></param>
	/// <param name="padToAlignment">Whether to pad the stream to a four byte boundary afterwards</param>
	private static void WriteValue(BinaryWriter mw, object mapiObject, int codePage, bool padToAlignment)
	{
		if (mapiObject is bool)
		{
			mw.Write(11);
			bool value = (bool)mapiObject;
			mw.Write((value == false) ? (short)0 : (short)(-1));
		}
		else if (mapiObject is short)
		{
			mw.Write(2);
			mw.Write((short)mapiObject);
		}
		else if (mapiObject is int)
		{
			mw.Write(3);
			mw.Write((int)mapiObject);
		}
		else if (mapiObject is double)
		{
			mw.Write(5);
			mw.Write((double)mapiObject);
		}
		else if (mapiObject is DateTime)
		{
			mw.Write(64);
			DateTime dateValue = (DateTime)mapiObject;
			if (dateValue != DateTime.MinValue)
				mw.Write(UnixTimeConverter.ToUnixTime(dateValue, LanvoDex.Actions.PdfNamedAction.DecryptString("", 17)));
			else
				mw.Write(0L);
		}
		else if (mapiObject is string)
		{
			if (codePage == CODEPAGE_UNICODE)
			{
				mw.Write(31);
			}
			else
			{
				mw.Write(30);
			}
			WriteString(mw, (string)mapiObject, codePage);
		}
		else if (mapiObject is byte[])
		{
			mw.Write(65);
			byte[] returnValue = (byte[])mapiObject;
			mw.Write(returnValue.Length);
			mw.Write(returnValue);
		}
		else if (mapiObject is string[])
		{
			mw.Write(codePage == CODEPAGE_UNICODE ? 4127 : 4126);
			string[] stringArrayVal = (string[])mapiObject;
			mw.Write(stringArrayVal.Length);
			for (int i = 0; i < stringArrayVal.Length; i++)
			{
				string returnValue = stringArrayVal[i];
				WriteString(mw, returnValue, codePage);
			}
		}
		else if (mapiObject is object[])
		{
			mw.Write(4108);
			object[] objArray = (object[])mapiObject;
			mw.Write(objArray.Length);
			for (int i = 0; i < objArray.Length; i++)
			{
				object subItem = objArray[i];
				WriteValue(mw, subItem, codePage, false);
			}
		}
		else if (mapiObject is uint)
		{
			mw.Write(19);
			mw.Write((uint)mapiObject);
		}
		else
		{
			throw new NotSupportedException("method_33");
		}

		if (padToAlignment)
			CommonUtils.PadStreamToAlignment(mw.BaseStream, ALIGNMENT_SIZE);
	}

	/// <summary>
	/// Returns a Unicode string from the stream
	/// </summary>
	/// <param name="br"></param>
	/// <returns></returns>
	private static string ReadUnicodeString(BinaryReader br)
	{
		int charCount = br.ReadInt32();
		if (charCount <= 0 || charCount > int.MaxValue / 2 || !CommonUtils.CanRead(br, charCount * 2))
			return string.Empty;

		int length = charCount * 2;
		byte[] returnValue = br.ReadBytes(length);
		return Encoding.Unicode.GetString(returnValue, 0, length - 2);
	}

	/// <summary>
	/// Returns a string in the given codepage from the stream
	/// </summary>
	/// <param name="br"></param>
	/// <param name="codepage"></param>
	/// <returns></returns>
	private static string ReadAnsiString(BinaryReader br, int codepage)
	{
		int arrayLength = br.ReadInt32();
		if (!CommonUtils.CanRead(br, arrayLength))
			arrayLength = 0;

		byte[] returnValue = br.ReadBytes(arrayLength);
		string returnStr = Encoding.GetEncoding(codepage).GetString(returnValue, 0, arrayLength);
		return returnStr.TrimEnd(new char[] { '\0' });
	}
	#endregion

	/// <summary>
	/// Write a null terminated string in the given codepage.
	/// </summary>
	/// <param name="mw"></param>
	/// <param name="value"></param>
	/// <param name="codepage"></param>
	private static void WriteAnsiString(BinaryWriter mw, string value, int codepage)
	{
		value = value + '\0';
		byte[] encArray = System.Text.Encoding.GetEncoding(codepage).GetBytes(value);
		mw.Write(encArray.Length);
		mw.Write(encArray);
	}

	/// <summary>
	/// Writes a null terminated Unicode string
	/// </summary>
	private static void WriteUnicodeString(BinaryWriter mw, string theString)
	{
		mw.Write(theString.Length + 1);
		mw.Write(System.Text.Encoding.Unicode.GetBytes(theString));
		mw.Write((short)0);
	}

	/// <summary>
	/// Parses the stream and returns a string, considering its codepage
	/// </summary>
	private static string ReadString(BinaryReader br, int codepage)
	{
		switch (codepage)
		{
			case CODEPAGE_UNICODE:
			{
				// Unicode strings are read as two bytes per character
				string returnstr = ReadUnicodeString(br);
				CommonUtils.PadStreamToAlignment(br.BaseStream, ALIGNMENT_SIZE);
				return returnstr;
			}

			default:
			{
				return ReadAnsiString(br, codepage);
			}
		}
	}

	/// <summary>
	/// Writes a string, considering its codepage
	/// </summary>
	/// <param name="mw"></param>
	/// <param name="value"></param>
	/// <param name="codepage"></param>
	private static void WriteString(BinaryWriter mw, string value, int codepage)
	{
		if (codepage != CODEPAGE_UNICODE)
		{
			WriteAnsiString(mw, value, codepage);
		}
		else
		{
			WriteUnicodeString(mw, value);
			CommonUtils.PadStreamToAlignment(mw.BaseStream, ALIGNMENT_SIZE);
		}
	}
}
