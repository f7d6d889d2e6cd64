using System;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Structured storage for OLE property sets.
/// </summary>
internal class PropertySet
{
  #region Constants
  /// <summary>
  /// The default codepage of a property set.
  /// </summary>
  private const short DefaultCodePage = 1252;

  /// <summary>
  /// The codepage used for Unicode strings.
  /// </summary>
  private const short UnicodeCodePage = 1200; // Unicode

  private const int GuidIntCount = 4;

  // Property Ids

  /// <summary>
  /// The ID used for the property set dictionary.
  /// </summary>
  private const int DictionaryPropertyId = 0x00000000;

  /// <summary>
  /// The ID used for the code page of the properties in the property set.
  /// </summary>
  private const int CodePagePropertyId = 0x00000001;

  /// <summary>
  /// IDs from this value and upward can be used for any purpose.
  /// </summary>
  private const int FirstUserPropertyId = 0x00000002;

  /// <summary>
  /// Specifies the maximum allowed value for a property ID.
  /// </summary>
  private const int MaxPropertyId = 0x7FFFFFFF;

  /// <summary>
  /// Start of the range of property IDs reserved for locales.
  /// </summary>
  private const int LocalePropertyIdFirst = unchecked((int)0x80000000);

  /// <summary>
  /// End of the range of property IDs reserved for locales.
  /// </summary>
  private const int LocalePropertyIdLast = unchecked((int)0x80000003);
  #endregion

  #region FILETIME ticks adjustment constant
  /// <summary>
  /// The number of <see cref="T:System.DateTime"/> ticks between
  /// January 1, 0001 and the FILETIME epoch (January 1, 1601).
  /// </summary>
  private const long FileTimeEpochTicks = 504911232000000000L;
  #endregion

  #region Format IDs

  /// <summary>
  /// Format ID.
  /// </summary>
  public static Guid SummaryGuid;

  /// <summary>
  /// Format ID.
  /// </summary>
  public static Guid DocSummaryGuid;

  /// <summary>
  /// Format ID for user-defined properties
  /// </summary>
  public static Guid UserDefinedGuid;

  static PropertySet()
  {
    // Format IDs
    SummaryGuid = new Guid("{D5CDD502-2E9C-101B-9397-08002B2CF9AE}");
    DocSummaryGuid = new Guid("{F29F85E0-4FF9-1068-AB91-08002B27B3D9}");
    UserDefinedGuid = new Guid("{D5CDD505-2E9C-101B-9397-08002B2CF9AE}");
  }
  #endregion

  #region PropertySet object
  /// <summary>
  /// The codepage of the property set.
  /// </summary>
  private readonly int codePage; // CodePage

  /// <summary>
  /// The properties of the property set.
  /// </summary>
  private readonly ShapeEntryList properties;

  /// <summary>
  /// The format ID.
  /// </summary>
  private Guid formatId = Guid.Empty;

  /// <summary>
  /// Initializes a new instance of the
  /// <see cref="PropertySet"/> class that is empty and as such
  /// does not yet contain any properties.
  /// </summary>
  private PropertySet(Guid formatId)
  {
    this.formatId = formatId;
    properties = new ShapeEntryList();
  }

  /// <summary>
  /// Initializes a new instance of the
  /// <see cref="PropertySet"/> class that is empty and as such
  /// does not yet contain any properties.
  /// </summary>
  public PropertySet(Guid formatId, int codePage) : this(formatId)
  {
    int b = 7;
    if (codePage <= 0)
      throw new ArgumentOutOfRangeException(WelriTec.BookmarkStart.b("", b));
    this.codePage = codePage;
  }

  /// <summary>
  /// Initializes a new instance of the
  /// <see cref="PropertySet"/> class by reading its data
  /// from a <see cref="T:System.IO.BinaryReader"/> object.
  /// </summary>
  /// <param name="formatId">The format ID.</param>
  /// <param name="reader">The reader positioned at the start of the property set.</param>
  public PropertySet(Guid formatId, BinaryReader reader) : this(formatId)
  {
    long baseStreamPosition = reader.BaseStream.Position;
    reader.ReadInt32(); // skip size
    int sectionCount = reader.ReadInt32();

    // read stream for sections
    ArrayList entries = new ArrayList();
    int c = 0;
    while (c < sectionCount)
    {
      entries.Add(new PropertyDescriptor(reader));
      c++;
    }

    // Get the default string encoding
    codePage = DefaultCodePage;

    // Extract codepage number if one is present.
    int codepageOffset = GetPropertyOffset(entries, CodePagePropertyId);
    if (codepageOffset != -1)
    {
      reader.BaseStream.Position = baseStreamPosition + codepageOffset;
      object codepageObj = ReadValue(reader, 0);
      if (codepageObj is short)
      {
        short codepage = (short)codepageObj;
        int positive = codepage & 0xFFFF; // two's complement
        codePage = positive;
      }
    }

    // Extract dictionary if present
    Hashtable dictionary = new Hashtable();
    int dictOffset = GetPropertyOffset(entries, DictionaryPropertyId);
    if (dictOffset != -1)
    {

      reader.BaseStream.Position = baseStreamPosition + dictOffset;
      ReadDictionary(reader, dictionary, codePage);
    }

    foreach(PropertyDescriptor e in entries)
    {
      long pid = e.san & 268435455L;

      // Skip the simple cases: the dictionary and the codepage.
      if (pid < 2)
      {
        continue;
      }

      reader.BaseStream.Position = baseStreamPosition + e.sao;
      object propValue = ReadValue(reader, codePage);

      if (propValue != null)
      {
        string propType = (string)dictionary[e.san];
        properties.Add(new PropertyEntry(e.san, propType, propValue));
      }
    }
  }
  #endregion

  #region Properties
  /// <summary>
  /// Gets the properties of this property set.
  /// </summary>
  public ShapeEntryList GetProperties()
  {
    return properties;
  }

  /// <summary>
  /// Gets the format ID.
  /// </summary>
  /// <value>The format ID.</value>
  public Guid GetSetId()
  {
    return formatId;
  }

  /// <summary>
  /// Gets the codepage that is to be
  /// used with this <see cref="T:PropertySet"/>.
  /// </summary>
  public int GetCodePage()
  {
    return codePage;
  }
  #endregion

  #region Helper methods
  /// <summary>
  /// Gets the offset of a specific property in the property set's stream.
  /// </summary>
  /// <returns>The property's offset relative to the start of the
  /// property set's stream or -1 if the property set does not contain
  /// the requested property.</returns>
  private static int GetPropertyOffset(ArrayList entries, int propertyId)
  {
    PropertyDescriptor pse;
    for (int i = 0; i < entries.Count; i++)
    {
      pse = (PropertyDescriptor)entries[i];
      if (pse.san == propertyId)
      {
        return pse.sao;
      }
    }
    return -1;
  }
  #endregion

  #region Serialization
  /// <summary>
  /// Writes this <see cref="T:PropertySet"/> into a byte array.
  /// </summary>
  public byte[] Serialize()
  {
    bool hasDictionary = properties.HasVisibleEntries || formatId.Equals(UserDefinedGuid);
    
    MemoryStream ms = new MemoryStream();
    BinaryWriter binWriter = new BinaryWriter(ms);

    // Write the data into a temporary stream so we know the
    // required stream size beforehand.
    int propertyStart = 4 + 4 + 8 + (8 * properties.Count);
    if (hasDictionary)
      propertyStart += 8;
    ms.Position = propertyStart;

    // The offsets are relative to the section's start.
    ArrayList entries = new ArrayList();

    // 1. Dictionary (if any)
    if (hasDictionary)
    {
      entries.Add(new PropertyDescriptor(DictionaryPropertyId, (int)ms.Position));
      WriteDictionary(binWriter, properties, codePage);
    }

    // 2. Codepage
    entries.Add(new PropertyDescriptor(CodePagePropertyId, (int)ms.Position));
    WriteValue(binWriter, (short)codePage, codePage, true);

    // 3. other properties
    for (int i = 0; i < properties.Count; i++)
    {
      PropertyEntry prop = properties[i];
      entries.Add(new PropertyDescriptor(prop.Id, (int)ms.Position));
      WriteValue(binWriter, prop.Value, codePage, true);
    }

    // Write the stream header
    ms.Position = 0;
    binWriter.Write((int)ms.Length);
    binWriter.Write(entries.Count);

    // Write the entry list
    for (int i = 0; i < entries.Count; i++)
    {
      PropertyDescriptor pse2 = (PropertyDescriptor)entries[i];
      pse2.sap(binWriter);
    }

    return ms.ToArray();
  }
  #endregion

  #region Reading
  /// <summary>
  /// Reads the dictionary (ID 0) from a stream.
  /// </summary>
  /// <param name="reader">The stream to read from.</param>
  /// <param name="dictionary">The Hashtable to write data into.</param>
  /// <param name="codePage">The codepage of the names.</param>
  private static void ReadDictionary(BinaryReader reader, Hashtable dictionary, int codePage)
  {
    // Read number of dictionary entries
    int nrEntries = reader.ReadInt32();
    for (int i = 0; i < nrEntries; i++)
    {
      // Read PID
      int pid = reader.ReadInt32();

      // Read length of name, read string, and adjust length
      string name = ReadString(reader, codePage);

      // Stop at the first empty name.
      if (!Utilities.IsNonEmptyString(name))
        return;

      dictionary.Add(pid, name);
    }
  }

  /// <summary>
  /// Write the dictionary.
  /// </summary>
  /// <param name="writer">The stream to write in.</param>
  /// <param name="entries">The dictionary to write.</param>
  /// <param name="codePage">The codepage of the names.</param>
  private static void WriteDictionary(BinaryWriter writer, ShapeEntryList entries, int codePage)
  {
    // Write the total number of dictionary entries
    writer.Write(entries.VisibleCount);

    // Write each named entry (pid, length, name)
    for (int i = 0; i < entries.Count; i++)
    {
      PropertyEntry dictionaryEntry = entries[i];
      if (!dictionaryEntry.HasName())
        continue;
      writer.Write(dictionaryEntry.Id);
      WriteString(writer, dictionaryEntry.Name, codePage);
    }
  }


  /// <summary>
  /// Reads a value from a stream.
  /// </summary>
  /// <param name="reader">The stream to read from.</param>
  /// <param name="codePage">The codepage of single-byte strings.</param>
  /// <returns>The property value, or <c>null</c> if the variant type
  /// is not supported or has no data associated other than
  /// the variant type's ID.</returns>
  private static object ReadValue(BinaryReader reader, int codePage)
  {
    object result = null;
    // Read the type ID. Although it _is_ a VT_UI4, we can safely
    // typecast it into an Int32.
    VarEnum variantType = (VarEnum)reader.ReadInt32();

    switch (variantType)
    {
      case VarEnum.VT_EMPTY:
      case VarEnum.VT_NULL:
        break;
      case VarEnum.VT_I2:
        return reader.ReadInt16();
      case VarEnum.VT_I4:
        return reader.ReadInt32();
      case VarEnum.VT_UI4:
        return reader.ReadUInt32();
      case VarEnum.VT_R8:
        return reader.ReadDouble();
      case VarEnum.VT_LPWSTR:
        string str = ReadUnicodeString(reader);
        // Skip padding bytes
        Utilities.AlignStreamLength(reader.BaseStream, 4);
        return str;
      case VarEnum.VT_LPSTR:
        return ReadCodePageString(reader, codePage);
      case VarEnum.VT_FILETIME:
        {
          // Read timestamp as FILETIME. Although it's a UINT64 in
          // the file, all timestamps fit into a signed Int64.
          long timestamp = reader.ReadInt64();
          if (timestamp > System.DateTime.MinValue.Ticks
              && timestamp <= System.DateTime.MaxValue.Ticks)
          {
            return FromFileTime(timestamp, WelriTec.BookmarkStart.b("", 1));
          }
          else
          {
            // illegal value for time
            return System.DateTime.MinValue;
          }
        }
      case VarEnum.VT_BOOL:
        short value = reader.ReadInt16();
        bool boolValue = (value == 0x0000) ? false : true;
        return boolValue;
      case VarEnum.VT_BLOB:
        {
          // Read length
          int length = reader.ReadInt32();
          if (length < 0 || !Utilities.CanReadBytes(reader, length))
          {
            length = 0;
          }
          // Read bytes
          return reader.ReadBytes(length);
        }
      case VarEnum.VT_VECTOR | VarEnum.VT_LPSTR:
        return ReadStringVector(reader, codePage != 1200 ? codePage : 1252);
      case VarEnum.VT_VECTOR | VarEnum.VT_LPWSTR:
        return ReadStringVector(reader, codePage);
      case VarEnum.VT_VARIANT | VarEnum.VT_VECTOR:
        return ReadVariantVector(reader, codePage);
      default:
        return null;
    }
    return result;
  }

  /// <summary>
  /// Reads an array of strings from a stream.
  /// </summary>
  /// <param name="reader">The stream that contains the strings.</param>
  /// <param name="codePage">The codepage of single-byte strings.</param>
  /// <returns>The strings read from the stream.</returns>
  private static string[] ReadStringVector(BinaryReader reader, int codePage)
  {
    int numStrings = reader.ReadInt32();
    if (numStrings < 0 || !Utilities.CanReadBytes(reader, numStrings))
    {
      numStrings = 0;
    }
    string[] result = new string[numStrings];

    for (int i = 0; i < numStrings; i++)
    {
      result[i] = ReadString(reader, codePage);
    }
    return result;
  }

  /// <summary>
  /// Reads a vector of variants from a stream.
  /// </summary>
  /// <returns>The values read from the stream, or <c>null</c> if they are
  /// not alternating strings and positive counts.</returns>
  private static object[] ReadVariantVector(BinaryReader reader, int codePage)
  {
    int nrEntries = reader.ReadInt32();
    if (nrEntries < 0 || !Utilities.CanReadBytes(reader, nrEntries))
    {
      nrEntries = 0;
    }

    object[] values = new object[nrEntries];
    for (int i = 0; i < nrEntries; i++)
      values[i] = ReadValue(reader, codePage);

    // Only vectors of strings at even positions and positive counts
    // at odd positions are accepted.
    bool containsStrings = true;
    for (int i = 0; i < values.Length; i++)
      containsStrings &= (Utilities.IsOddNumber(i) ? (values[i] is int && (int)values[i] > 0) : values[i] is string);

    if (containsStrings)
    {
      return values;
    }
    return null;
  }

  /// <summary>
  /// Writes a property value to an output stream according to its type.
  /// </summary>
  /// <param name="writer">The stream to write into.</param>
  /// <param name="value">The value to write.</param>
  /// <param name="codePage">The codepage of strings.</param>
  /// <param name="pad">Whether to pad the stream to a multiple of 4 bytes.</param>
  private static void WriteValue(BinaryWriter writer, object value, int codePage, bool pad)
  {
    int fivemore = 7;
    if (value is short)
    {
      writer.Write((int)VarEnum.VT_I2);
      writer.Write((short)value);
    }
    else if (value is int)
    {
      writer.Write((int)VarEnum.VT_I4);
      writer.Write((int)value);
    }
    else if (value is uint)
    {
      writer.Write((int)VarEnum.VT_UI4);
      writer.Write((uint)value);
    }
    else if (value is double)
    {
      writer.Write((int)VarEnum.VT_R8);
      writer.Write((double)value);
    }
    else if (value is string)
    {
      writer.Write((int)(codePage == 1200 ? VarEnum.VT_LPWSTR : VarEnum.VT_LPSTR));
      WriteString(writer, (string)value, codePage);
    }
    else if (value is bool)
    {
      writer.Write((int)VarEnum.VT_BOOL);
      bool b = (bool)value;
      writer.Write((short)((b) ? -1 : 0));
    }
    else if (value is System.DateTime)
    {
      writer.Write((int)VarEnum.VT_FILETIME);
      System.DateTime time = (System.DateTime)value;
      if (time != System.DateTime.MinValue)
      {
        writer.Write(ToFileTime(time, WelriTec.BookmarkStart.b("", fivemore)));
      }
      else
      {
        writer.Write((long)0);
      }
    }
    else if (value is byte[])
    {
      writer.Write((int)(VarEnum.VT_BLOB));
      byte[] byteArray = (byte[])value;
      writer.Write(byteArray.Length);
      writer.Write(byteArray);
    }
    else if (value is string[])
    {
      // String Array, used in places by SummaryInformation Properties
      writer.Write((int)(VarEnum.VT_VECTOR | (codePage == 1200 ? VarEnum.VT_LPWSTR : VarEnum.VT_LPSTR)));
      string[] sa = (string[])value;
      // write out the count of strings
      writer.Write(sa.Length);
      foreach (string s in sa)
      {
        // write the actual strings
        WriteString(writer, s, codePage);
      }
    }
    else if (value is object[])
    {
      // Object Array, used in places by DocumentSummaryInformation Properties
      writer.Write((int)(VarEnum.VT_VARIANT | VarEnum.VT_VECTOR));
      object[] objectArray = (object[])value;
      writer.Write(objectArray.Length);
      foreach (object o in objectArray)
      {
        WriteValue(writer, o, codePage, false);
      }
    }
    else
    {
      throw new NotSupportedException(WelriTec.BookmarkStart.b("", fivemore));
    }

    if (pad)
      Utilities.AlignStreamLength(writer.BaseStream, 4);
  }
  #endregion


  /// <summary>
  /// Reads a length-prefixed single-byte string in the given codepage.
  /// </summary>
  /// <param name="reader">The stream reader.</param>
  /// <param name="codePage">The codepage of the string.</param>
  /// <returns>The string without trailing null characters.</returns>
  private static string ReadCodePageString(BinaryReader reader, int codePage)
  {
    int length = reader.ReadInt32();

    if (length < 0 || !Utilities.CanReadBytes(reader, length))
    {
      length = 0;
    }
    byte[] bytes = reader.ReadBytes(length);
    string value = Encoding.GetEncoding(codePage).GetString(bytes, 0, length);

    string s = value;
    char[] charsToTrim = new char[] { '\0' };
    value = s.TrimEnd(charsToTrim);

    return value;

  }
  private static void WriteCodePageString(BinaryWriter writer, string value, int codePage)
  {
    value = value + '\0';

    byte[] encodedValue = Encoding.GetEncoding(codePage).GetBytes(value);
    writer.Write(encodedValue.Length);
    writer.Write(encodedValue);
  }
  private static string ReadUnicodeString(BinaryReader reader)
  {
    int count = reader.ReadInt32();
    if (count <= 0 || count > int.MaxValue / 2 || !Utilities.CanReadBytes(reader, count * 2))
    {
      count = 0;
    }
    int c2 = count * 2;

    byte[] bytes = reader.ReadBytes(c2);
    if (bytes.Length < 2)
    {
      return string.Empty;
    }
    return Encoding.Unicode.GetString(bytes, 0, bytes.Length - 2);
  }
  private static void WriteUnicodeString(BinaryWriter writer, string value)
  {
    writer.Write(value.Length + 1);
    writer.Write(Encoding.Unicode.GetBytes(value));
    writer.Write((short)0); // terminating \0
  }

  /// <summary>
  /// Reads a string from an input stream, using a specified Codepage for single-byte strings.
  /// </summary>
  /// <param name="reader">The input stream.</param>
  /// <param name="codePage">
  /// The codepage to use in case of single-byte characters.
  /// </param>
  /// <returns></returns>
  private static string ReadString(BinaryReader reader, int codePage)
  {
    string result;

    switch (codePage)
    {
      case 1200: // Unicode Little Endian
        result = ReadUnicodeString(reader);
        // Skip padding bytes
        Utilities.AlignStreamLength(reader.BaseStream, 4);
        break;
      default:
        result = ReadCodePageString(reader, codePage);
        break;
    }
    return result;
  }

  /// <summary>
  /// Writes a string to a stream using the given codepage.
  /// </summary>
  /// <param name="writer">The stream to write into.</param>
  /// <param name="value">The string to write. Must not be
  /// <c>null</c>.</param>
  /// <param name="codePage">The codepage to use.</param>
  private static void WriteString(BinaryWriter writer, string value, int codePage)
  {
    switch (codePage)
    {
      case 1200: // Unicode
        WriteUnicodeString(writer, value);
        // Skip padding bytes
        Utilities.AlignStreamLength(writer.BaseStream, 4);
        break;
      default:
        WriteCodePageString(writer, value, codePage);
        break;
    }


  }

  /// <summary>
  /// Converts a FILETIME value to a <see cref="T:System.DateTime"/>.
  /// </summary>
  /// <param name="fileTime">
  /// The FILETIME to convert in 100ns units since Jan. 1, 1601.
  /// </param>
  /// <param name="paramName">The name of the parameter to be added to
  /// the exception in case something goes wrong.</param>
  /// <returns>The C# DateTime in UTC.</returns>
  /// <exception cref="T:System.ArgumentOutOfRangeException">If the <c>fileTime</c>
  /// is less than zero.</exception>
  public static DateTime FromFileTime(long fileTime, string paramName)
  {
    if (fileTime < 0)
      throw new ArgumentOutOfRangeException(paramName);
    long dotNetTicks = fileTime + 504911232000000000L;
    return new DateTime(dotNetTicks, DateTimeKind.Utc);
  }

  /// <summary>
  /// Converts a <see cref="T:System.DateTime"/> to a FILETIME value.
  /// </summary>
  /// <param name="dateTime">The C# DateTime.</param>
  /// <param name="paramName">The name of the parameter to be added to
  /// the exception in case something goes wrong.</param>
  /// <returns>The FILETIME representation of the specified value.
  /// No time zone adjustment is applied.</returns>
  /// <exception cref="T:System.ArgumentOutOfRangeException">If the converted
  /// value is less than zero.</exception>
  public static long ToFileTime(DateTime dateTime, string paramName)
  {
    long result = dateTime.Ticks - 504911232000000000L;
    if (result < 0)
      throw new ArgumentOutOfRangeException(paramName);

    return result;
  }
}


/// <summary>
/// Represents a property with its ID, name and value.
/// </summary>
internal class PropertyEntry
{
  /// <summary>
  /// The property ID.
  /// </summary>
  public int Id;

  /// <summary>
  /// The property's name.
  /// </summary>
  public string Name;

  /// <summary>
  /// The property's value.
  /// </summary>
  public object Value;

  /// <summary>
  /// Initializes a new instance of the
  /// <see cref="PropertyEntry"/> class.
  /// </summary>
  public PropertyEntry(int id, string name, object value)
  {
    Id = id;
    Name = name;
    Value = value;
  }

  /// <summary>
  /// Gets a value indicating whether this instance has a name.
  /// </summary>
  public bool HasName()
  {
    return Utilities.IsNonEmptyString(Name);
  }
}
