/*
 * Holds one field of an ArrayTable: a 16-bit flags word, an 8-bit stateFlags byte, a list of
 * StateHolder values, optional formula tokens with entries, and an SxRng range. WriteTo serializes
 * the field to a BinaryStreamWriter as a header and an index record followed by one of three
 * bodies: formula records, the item values, or the range values with a descriptor. Each value body
 * goes into a byte array sized in advance by a Compute*Size method, whose per-type byte counts
 * correspond to the static Write*Value helpers that WriteValues calls. Several flag setters set or
 * clear more than one bit, and the state predicates compare masked bits against fixed patterns.
 * Separate methods build label arrays from the smallest and largest item values or from a given
 * start and end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class SharedFormulaRecord
{
  /// <summary>
  /// The table that owns this field. CountMatching scans its Fields list, and Text passes it to the
  /// workbook as context while rendering tokens.
  /// </summary>
  private ArrayTable owner;
  internal string name;
  /// <summary>
  /// A bit word read by the Is* predicates. The constructors seed it with 1025 (bits 1 and 1024),
  /// 1026 (bits 2 and 1024) or 33829 (bits 32768, 1024, 32, 4 and 1).
  /// </summary>
  internal ushort flags;
  /// <summary>
  /// Holds StateHolder objects whose Payload may be null, string, double, int, short, DateTime or
  /// bool. A null element or a null payload counts as an empty value in HasEmptyValues and is
  /// written as a 4-byte null value.
  /// </summary>
  internal ArrayList items;
  internal string fallbackText;
  /// <summary>
  /// When this is non-null, Text renders it through the workbook. WriteHeader and ComputeTotalSize
  /// read its length, so it must be set before an exported field is sized or written.
  /// </summary>
  internal byte[] formulaTokens;
  /// <summary>
  /// Read only on the exported path. ComputeTotalSize counts each entry as 12 bytes, and WriteTo
  /// casts each entry to CellEntry6 and writes it as a DefaultsRecord.
  /// </summary>
  internal ArrayList entries;
  internal ushort index;
  internal int offset;
  internal int sheetIndex;
  /// <summary>
  /// Used by WriteTo when IsLocked is true. Its dcu list is written first, and then dcy/ddb/ddc or
  /// dcw/dcx/ddc are written ahead of the items.
  /// </summary>
  internal SxRng range;
  internal int length;
  internal bool isCached;
  internal bool isLocked;
  /// <summary>
  /// A second bit set kept apart from flags. Bit 1 is the pinned bit that HasEmptyValues reports.
  /// Bit 16 is the anchored bit.
  /// </summary>
  private byte stateFlags;

  [SpecialName]
  internal ArrayTable Owner() => this.owner;

  internal SharedFormulaRecord(ArrayTable table)
  {
    // With no name set, this instance fails ComputeTotalSize if that method is called, because the
    // method measures the name.
    this.owner = table;
    this.flags = (ushort) 1025;
  }

  internal SharedFormulaRecord(ArrayTable table, string fieldName, bool isHeader)
  {
    // A null or empty field name is rejected before any state is assigned.
    if (fieldName == null || fieldName == "")
      throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 3));
    this.owner = table;
    // The low two bits follow the same convention as SetNeedsRefresh: bit 1 for a header and bit 2
    // otherwise. Bit 1024 is set in both cases.
    this.flags = isHeader ? (ushort) 1025 : (ushort) 1026;
    this.name = fieldName;
  }

  internal SharedFormulaRecord(ArrayTable table, string fieldName, string text)
  {
    if (fieldName == null || fieldName == "")
      throw new RecordException(ErrorCode.InvalidArgument, RecordTableEnumerator.b("", 10));
    this.owner = table;
    // The value 33829 is 32768|1024|32|4|1, so IsExported, IsSelected and IsHeader are all true.
    // Entries is created empty so that WriteTo and ComputeTotalSize can count it, but
    // formulaTokens stays null until it is assigned.
    this.flags = (ushort) 33829;
    this.name = fieldName;
    this.fallbackText = text;
    this.entries = new ArrayList();
  }

  /// <summary>
  /// Under the mask 2464 (2048|256|128|32), all four bits must be set, and HasEmptyValues must also
  /// report an empty or pinned value.
  /// </summary>
  [SpecialName]
  internal bool IsValueBearing() => (this.flags & (ushort) 2464) == (ushort) 2464 && this.HasEmptyValues();

  [SpecialName]
  internal string Text()
  {
    string str;
    try
    {
      // Without tokens the stored fallbackText is returned unchanged, and that value may be null.
      if (this.formulaTokens != null)
      {
        Workbook2 workbook = this.owner.Workbook.Document.Workbook();
        // The owner is installed as workbook context before amdi renders the tokens and is set
        // back to null afterwards, so that later rendering does not see this table.
        workbook.rcx((object) this.owner);
        string text = workbook.rcy().amdi(0, this.formulaTokens, 0, 0, false);
        workbook.rcx((object) null);
        str = text;
      }
      else
        str = this.fallbackText;
    }
    catch
    {
      // Any exception thrown while rendering is swallowed, and the plain fallbackText is returned
      // in its place.
      str = this.fallbackText;
    }
    return str;
  }

  [SpecialName]
  internal bool IsHeader() => ((uint) this.flags & 1U) > 0U;

  [SpecialName]
  internal void SetNeedsRefresh(bool value)
  {
    // Both branches first clear bits 1 and 2 with the mask 65532 (~3) and then set exactly one of
    // them. After SetNeedsRefresh(true), IsHeader returns true. After SetNeedsRefresh(false),
    // IsHeader returns false.
    if (value)
    {
      this.flags &= (ushort) 65532;
      this.flags |= (ushort) 1;
    }
    else
    {
      this.flags &= (ushort) 65532;
      this.flags |= (ushort) 2;
    }
  }

  [SpecialName]
  internal bool IsHidden() => ((uint) this.flags & 512U) > 0U;

  /// <summary>
  /// True only when neither bit 128 (read-only) nor bit 2048 (dirty) is set.
  /// </summary>
  [SpecialName]
  internal bool IsEditable() => !this.IsReadOnly() && !this.IsDirty();

  [SpecialName]
  internal bool IsSelected() => ((uint) this.flags & 32U) > 0U;

  [SpecialName]
  internal void SetSelectedState(bool value)
  {
    // Setting the state adds both 32 and 256 (288). Clearing it uses 65439 (~96), which removes
    // bits 32 and 64 but leaves 256, so clearing the selection also clears the grouped bit.
    if (value)
    {
      this.flags |= (ushort) 288;
    }
    else
    {
      this.flags &= (ushort) 65439;
    }
  }

  [SpecialName]
  internal bool IsGrouped() => ((uint) this.flags & 64U) > 0U;

  [SpecialName]
  internal void SetGrouped(bool value)
  {
    // Setting adds 352 (256|64|32), so a grouped field also reads as selected. Clearing removes
    // only bit 64 (65471 = ~64).
    if (value)
    {
      this.flags |= (ushort) 352;
    }
    else
    {
      this.flags &= (ushort) 65471;
    }
  }

  /// <summary>
  /// Of the bits 256, 64 and 32, the 256 and 32 bits must be set and the 64 bit clear. For example,
  /// after SetGrouped(true) the masked value is 352, so this returns false. After
  /// SetCollapsed(true) it becomes 288, so this returns true.
  /// </summary>
  [SpecialName]
  internal bool IsCollapsed() => ((int) this.flags & 352) == 288;

  [SpecialName]
  internal void SetCollapsed(bool value)
  {
    // Passing false leaves the flags untouched, so there is no way to un-collapse through this
    // setter.
    if (!value)
      return;
    this.flags &= (ushort) 65471;
    this.flags |= (ushort) 288;
  }

  [SpecialName]
  internal bool IsReadOnly() => ((uint) this.flags & 128U) > 0U;

  [SpecialName]
  internal void SetReadOnly(bool value)
  {
    if (value)
      this.flags |= (ushort) 128;
    else
      this.flags &= (ushort) 65407;
  }

  [SpecialName]
  internal bool IsDirty() => ((uint) this.flags & 2048U) > 0U;

  [SpecialName]
  internal void SetDirty(bool value)
  {
    // Setting adds 2304 (2048|256). Clearing removes only bit 2048, so bit 256 survives.
    if (value)
      this.flags |= (ushort) 2304;
    else
      this.flags &= (ushort) 63487;
  }

  /// <summary>
  /// True when the mask-2464 pattern is anything other than 2304, or when HasEmptyValues is true.
  /// </summary>
  [SpecialName]
  internal bool IsPending() => !this.IsFinal() || this.HasEmptyValues();

  [SpecialName]
  internal bool IsMerged() => ((uint) this.flags & 8U) > 0U;

  /// <summary>
  /// Bit 32768 chooses the formula-record layout in both ComputeTotalSize and WriteTo.
  /// </summary>
  [SpecialName]
  internal bool IsExported() => ((uint) this.flags & 32768U) > 0U;

  [SpecialName]
  internal void SetExported(bool value)
  {
    if (value)
      this.flags |= (ushort) 32768;
    else
      this.flags &= (ushort) 32767;
  }

  /// <summary>
  /// Bit 16, which SetMerged writes, decides whether WriteTo serializes the range values or the
  /// item values.
  /// </summary>
  [SpecialName]
  internal bool IsLocked() => ((uint) this.flags & 16U) > 0U;

  /// <summary>
  /// This setter writes bit 16, the same bit that IsLocked reads, not bit 8, which IsMerged tests.
  /// </summary>
  [SpecialName]
  internal void SetMerged(bool value)
  {
    if (value)
      this.flags |= (ushort) 16;
    else
      this.flags &= (ushort) 65519;
  }

  /// <summary>
  /// The three state patterns are compared under the mask 2464. A value of 2304 (2048|256) is
  /// reached, for instance, by SetDirty(true) while bits 128 and 32 are clear.
  /// </summary>
  [SpecialName]
  internal bool IsFinal() => ((int) this.flags & 2464) == 2304;

  /// <summary>
  /// A value of 288 (256|32) is reached, for instance, by SetSelectedState(true) or
  /// SetCollapsed(true) while bits 128 and 2048 are clear.
  /// </summary>
  [SpecialName]
  internal bool IsLinked() => ((int) this.flags & 2464) == 288;

  /// <summary>
  /// Only bit 128 is set under the mask. SetReadOnly(true) gives this state when bits 32, 256 and
  /// 2048 are clear.
  /// </summary>
  [SpecialName]
  internal bool IsPlaceholder() => ((int) this.flags & 2464) == 128;

  /// <summary>
  /// True only when the masked bits match none of the placeholder, linked or final patterns.
  /// </summary>
  [SpecialName]
  internal bool NeedsRefresh() => !this.IsPlaceholder() ? !this.IsLinked() && !this.IsFinal() : false;

  [SpecialName]
  internal bool IsComplete()
  {
    // Because && binds tighter than ||, this reads as (neither final nor linked) or
    // HasEmptyValues.
    return !this.IsFinal() && !this.IsLinked() || this.HasEmptyValues();
  }

  [SpecialName]
  internal bool IsAnchored() => ((uint) this.stateFlags & 16U) > 0U;

  [SpecialName]
  internal void SetAnchored(bool value)
  {
    if (value)
      this.stateFlags |= (byte) 16;
    else
      this.stateFlags &= (byte) 239;
  }

  [SpecialName]
  internal bool HasEmptyValues()
  {
    int index;
    StateHolder current;
    // If items is null, the method falls through to the pinned bit alone.
    if (this.items != null)
    {
      for (index = 0; index < this.items.Count; ++index)
      {
        current = (StateHolder) this.items[index];
        // A null element or a null payload counts as empty and ends the scan at once.
        if (current == null)
          return true;
        if (current.Payload == null)
          return true;
      }
    }
    // When every item has a payload, the result is bit 1 of stateFlags, the bit that SetPinned
    // sets.
    return ((uint) this.stateFlags & 1U) > 0U;
  }

  [SpecialName]
  internal void SetPinned(bool value) => this.stateFlags = !value ? (byte) ((uint) this.stateFlags & 254U) : (byte) ((uint) this.stateFlags | 1U);

  [SpecialName]
  internal bool HasSingleEntry()
  {
    // With no item list, this method gives the same result as HasEmptyValues. Otherwise the list
    // must also hold exactly one element.
    if (this.items == null)
      return this.HasEmptyValues();
    return this.HasEmptyValues() && this.items.Count == 1;
  }

  [SpecialName]
  private int ComputeItemsSize()
  {
    // The per-item sizes mirror what WriteValues emits: 4 for a null value, 12 for double, int and
    // DateTime (ints are written as doubles), and 6 for short and bool. For a string, the size is
    // 6 when ErrorConverter.vyi accepts it with the flag left false, and otherwise 6 plus its
    // Unicode size. For example, [null, 3.5, (short)2] gives 4+12+6 = 22. Payloads of any other
    // type add nothing, and WriteValues writes nothing for them either.
    int num = 0;
    if (this.items != null)
    {
      foreach (object item in this.items)
      {
        object payload;
        if (item == null)
          num += 4;
        else if ((payload = ((StateHolder) item).Payload) == null)
          num += 4;
        else if (payload is string)
        {
          bool flag = false;
          if (ErrorConverter.vyi((string) payload, ref flag) && !flag)
            num += 6;
          else
            num += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string) payload);
        }
        else if (payload is double)
          num += 12;
        else if (payload is int)
          num += 12;
        else if (payload is short)
          num += 6;
        else if (payload is DateTime)
          num += 12;
        else if (payload is bool)
          num += 6;
      }
    }
    return num;
  }

  private int ComputeSize(ArrayList values)
  {
    // Applies the same size rules to an arbitrary list. WriteTo uses it for the combined list of
    // range values and items.
    int num = 0;
    if (values != null)
    {
      foreach (object item in values)
      {
        object payload;
        if (item == null)
          num += 4;
        else if ((payload = ((StateHolder) item).Payload) == null)
          num += 4;
        else if (payload is string)
        {
          bool flag = false;
          if (ErrorConverter.vyi((string) payload, ref flag) && !flag)
            num += 6;
          else
            num += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string) payload);
        }
        else if (payload is double)
          num += 12;
        else if (payload is int)
          num += 12;
        else if (payload is short)
          num += 6;
        else if (payload is DateTime)
          num += 12;
        else if (payload is bool)
          num += 6;
      }
    }
    return num;
  }

  [SpecialName]
  private int ComputeRangeSize()
  {
    int num = 0;
    // The method reads range.dcu, so range itself must be non-null. WriteTo checks this before
    // calling it.
    if (this.range.dcu != null)
    {
      foreach (object item in this.range.dcu)
      {
        object payload;
        if (item == null)
          num += 4;
        else if ((payload = ((StateHolder) item).Payload) == null)
          num += 4;
        else if (payload is string)
        {
          bool flag = false;
          if (ErrorConverter.vyi((string) payload, ref flag) && !flag)
            num += 6;
          else
            num += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string) payload);
        }
        else if (payload is double)
          num += 12;
        else if (payload is int)
          num += 12;
        else if (payload is short)
          num += 6;
        else if (payload is DateTime)
          num += 12;
        else if (payload is bool)
          num += 6;
      }
    }
    return num;
  }

  [SpecialName]
  internal int ComputeTotalSize()
  {
    // The fixed part is 20 bytes plus the Unicode size of the name, then 6 more bytes. The name
    // must be non-null for the size call.
    int num = 20 + SpreadsheetUtilities.GetUnicodeStringSize(this.name);
    num += 6;
    if (this.IsExported())
    {
      // The exported size is 8 bytes plus the token bytes, matching what WriteHeader returns, plus
      // 12 bytes per entry, matching the fixed length of WriteFormulaStub. For 10 token bytes and
      // 2 entries, this adds 18 + 24 = 42.
      num += 8 + this.formulaTokens.Length;
      num += this.entries.Count * 12;
      return num;
    }
    // Non-exported fields add the same per-item sizes as ComputeItemsSize.
    if (this.items != null)
    {
      foreach (object item in this.items)
      {
        object payload;
        if (item == null)
          num += 4;
        else if ((payload = ((StateHolder) item).Payload) == null)
          num += 4;
        else if (payload is string)
        {
          bool flag = false;
          if (ErrorConverter.vyi((string) payload, ref flag) && !flag)
            num += 6;
          else
            num += 6 + SpreadsheetUtilities.GetUnicodeStringSize((string) payload);
        }
        else if (payload is double)
          num += 12;
        else if (payload is int)
          num += 12;
        else if (payload is short)
          num += 6;
        else if (payload is DateTime)
          num += 12;
        else if (payload is bool)
          num += 6;
      }
    }
    return num;
  }

  internal int WriteHeader(byte[] buffer, int offset)
  {
    // The record starts with the tag byte 249 and a zero byte, then a 2-byte body length of 4 plus
    // the token count. BitConverter writes in the platform's byte order.
    buffer[offset] = (byte) 249;
    buffer[offset + 1] = (byte) 0;
    Array.Copy((Array) BitConverter.GetBytes((short) (4 + this.formulaTokens.Length)), 0, (Array) buffer, offset + 2, 2);
    int num = offset + 4;
    // The body holds the token length, then the entry count (both truncated to 16 bits), then the
    // raw tokens.
    Array.Copy((Array) BitConverter.GetBytes((short) this.formulaTokens.Length), 0, (Array) buffer, num, 2);
    Array.Copy((Array) BitConverter.GetBytes((short) this.entries.Count), 0, (Array) buffer, num + 2, 2);
    int tokensOffset = num + 4;
    Array.Copy((Array) this.formulaTokens, 0, (Array) buffer, tokensOffset, this.formulaTokens.Length);
    // The return value counts the 4-byte record head as well as the body. For 10 tokens, the body
    // length field holds 14 and the method returns 18.
    return 8 + this.formulaTokens.Length;
  }

  internal int WriteFormulaStub(byte[] buffer, int offset, int value)
  {
    // This is a fixed 12-byte record: tag 246, a length of 8, two zero bytes, the value truncated
    // to a short, two 0xFF bytes and two zero bytes.
    buffer[offset++] = (byte) 246;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 8;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 0;
    Array.Copy((Array) BitConverter.GetBytes((short) value), 0, (Array) buffer, offset, 2);
    offset += 2;
    buffer[offset++] = byte.MaxValue;
    buffer[offset++] = byte.MaxValue;
    buffer[offset++] = (byte) 0;
    buffer[offset] = (byte) 0;
    return 12;
  }

  internal void WriteValues(byte[] buffer, ArrayList values)
  {
    // Values are packed from index 0 onwards with no bounds check of their own, so the buffer must
    // come from the Compute*Size method for the same list.
    int position = 0;
    foreach (object item in values)
    {
      object payload;
      if (item == null || (payload = ((StateHolder) item).Payload) == null)
      {
        position += WriteNullValue(buffer, position);
      }
      else if (payload is string)
      {
        string key = (string) payload;
        // The seven-entry lookup table is built on first use and kept in the static
        // FunctionTable.azvq field, so later calls reuse it.
        if (FunctionTable.azvq == null)
          FunctionTable.azvq = new Dictionary<string, int>(7)
          {
            {
              RecordTableEnumerator.b("", 10),
              0
            },
            {
              RecordTableEnumerator.b("", 10),
              1
            },
            {
              RecordTableEnumerator.b("", 10),
              2
            },
            {
              RecordTableEnumerator.b("", 10),
              3
            },
            {
              RecordTableEnumerator.b("", 10),
              4
            },
            {
              RecordTableEnumerator.b("", 10),
              5
            },
            {
              RecordTableEnumerator.b("", 10),
              6
            }
          };
        int num;
        // A string found in the table is written as a 6-byte coded value carrying its mapped byte.
        // Any other string is written as a full string value.
        if (FunctionTable.azvq.TryGetValue(key, out num))
        {
          switch (num)
          {
            case 0:
              position += WriteByteValue(buffer, position, (byte) 7);
              break;
            case 1:
              position += WriteByteValue(buffer, position, (byte) 42);
              break;
            case 2:
              position += WriteByteValue(buffer, position, (byte) 29);
              break;
            case 3:
              position += WriteByteValue(buffer, position, (byte) 0);
              break;
            case 4:
              position += WriteByteValue(buffer, position, (byte) 36);
              break;
            case 5:
              position += WriteByteValue(buffer, position, (byte) 23);
              break;
            case 6:
              position += WriteByteValue(buffer, position, (byte) 15);
              break;
            default:
              position += WriteStringValue(buffer, position, key);
              break;
          }
        }
        else
          position += WriteStringValue(buffer, position, key);
      }
      else if (payload is double)
        position += WriteDoubleValue(buffer, position, (double) payload);
      else if (payload is short)
        position += WriteShortValue(buffer, position, (short) payload);
      else if (payload is int)
        position += WriteDoubleValue(buffer, position, (double) (int) payload);
      else if (payload is DateTime)
        position += WriteDateValue(buffer, position, (DateTime) payload);
      else if (payload is bool)
        position += WriteBoolValue(buffer, position, (bool) payload);
    }
  }

  internal void WriteTo(BinaryStreamWriter writer)
  {
    // The header and row-index records always come first, whatever body follows.
    HeaderRecordWriter header = new HeaderRecordWriter(this);
    header.WriteTo(writer);
    RowIndexRecord rowIndex = new RowIndexRecord(this.index);
    rowIndex.WriteTo(writer);
    if (this.IsExported())
    {
      // On the exported path, the shape record is followed by one defaults record per entry, and
      // the value lists are never written.
      ShapeRecord2 shape = new ShapeRecord2(this);
      shape.WriteTo(writer);
      foreach (CellEntry6 entry in this.entries)
      {
        DefaultsRecord defaults = new DefaultsRecord(entry);
        defaults.WriteTo(writer);
      }
      return;
    }
    byte[] buffer = (byte[]) null;
    if (!this.IsLocked())
    {
      // A field that is neither exported nor locked with no item list writes only the header and
      // index records.
      if (this.items == null)
        return;
      buffer = new byte[this.ComputeItemsSize()];
      this.WriteValues(buffer, this.items);
      writer.Write(buffer);
      return;
    }
    // A locked field without a range or range values stops after the header and index records.
    if (this.range == null || this.range.dcu == null)
      return;
    buffer = new byte[this.ComputeRangeSize()];
    this.WriteValues(buffer, this.range.dcu);
    writer.Write(buffer);
    // After the range values and their descriptor, a second value block is assembled from three
    // range fields followed by the items.
    RangeDescriptorRecord descriptor = new RangeDescriptorRecord(this.range);
    descriptor.WriteTo(writer);
    ArrayList arrayList = new ArrayList();
    if (this.range.dct == 0)
    {
      arrayList.Add((object) new StateHolder()
      {
        Payload = (object) this.range.dcy
      });
      arrayList.Add((object) new StateHolder()
      {
        Payload = (object) this.range.ddb
      });
      arrayList.Add((object) new StateHolder()
      {
        Payload = (object) this.range.ddc
      });
      // ArrayList.AddRange throws on a null collection, so on this branch items must be non-null.
      // The other branch guards against a null items list.
      arrayList.AddRange((ICollection) this.items);
    }
    else
    {
      arrayList.Add((object) new StateHolder()
      {
        Payload = (object) this.range.dcw
      });
      arrayList.Add((object) new StateHolder()
      {
        Payload = (object) this.range.dcx
      });
      arrayList.Add((object) new StateHolder()
      {
        // Here ddc is cast to short, so it is written as a 6-byte short value rather than as a
        // 12-byte double.
        Payload = (object) (short) this.range.ddc
      });
      if (this.items != null)
        arrayList.AddRange((ICollection) this.items);
    }
    // The buffer is sized from the assembled list itself, so the added range fields are counted
    // too.
    buffer = new byte[this.ComputeSize(arrayList)];
    this.WriteValues(buffer, arrayList);
    writer.Write(buffer);
  }

  [SpecialName]
  internal int CountMatching()
  {
    // Returns the zero-based position of this record in owner.Fields. For example, the third field
    // returns 2. If the record is absent, the result is 0, the same value as for the first field.
    int num = 0;
    foreach (SharedFormulaRecord record in this.owner.Fields)
    {
      if (record == this)
        return num;
      ++num;
    }
    return 0;
  }

  [SpecialName]
  internal void SetSheetIndex(int value) => this.sheetIndex = value;

  internal static int WriteByteValue(byte[] buffer, int offset, byte value)
  {
    // This is a 6-byte value: tag 203, a length of 2, the code byte and a zero pad byte.
    buffer[offset++] = (byte) 203;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 2;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = value;
    buffer[offset++] = (byte) 0;
    return 6;
  }

  internal static int WriteNullValue(byte[] buffer, int offset)
  {
    // A null value is 4 bytes: tag 207 followed by a zero length.
    buffer[offset++] = (byte) 207;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 0;
    return 4;
  }

  internal static int WriteStringValue(byte[] buffer, int offset, string value)
  {
    int start = offset;
    buffer[offset++] = (byte) 205;
    buffer[offset++] = (byte) 0;
    // The character count goes at start+4 and the text at start+6. The 2-byte length at start+2 is
    // filled in last, once the written text size is known.
    int lengthOffset = offset + 2;
    int length = value.Length;
    Array.Copy((Array) BitConverter.GetBytes((short) length), 0, (Array) buffer, lengthOffset, 2);
    int textOffset = lengthOffset + 2;
    // An empty string writes no text bytes and stores a length of 3, and the method reports 7
    // bytes.
    if (value == "")
    {
      Array.Copy((Array) BitConverter.GetBytes((short) 3), 0, (Array) buffer, start + 2, 2);
      return 7;
    }
    int num = StringCodec.WritePrefixedString(buffer, textOffset, value);
    // The stored length is 2 (for the count field) plus the bytes that WritePrefixedString
    // reports. The return value adds the 4-byte head: 6 + num in total.
    Array.Copy((Array) BitConverter.GetBytes((short) (2 + num)), 0, (Array) buffer, start + 2, 2);
    return 4 + num + 2;
  }

  internal static int WriteDoubleValue(byte[] buffer, int offset, double value)
  {
    // The value is stored as tag 201, a length of 8, then the 8 bytes of the double from
    // BitConverter, 12 bytes in all.
    buffer[offset++] = (byte) 201;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 8;
    buffer[offset++] = (byte) 0;
    Array.Copy((Array) BitConverter.GetBytes(value), 0, (Array) buffer, offset, 8);
    return 12;
  }

  internal static int WriteShortValue(byte[] buffer, int offset, short value)
  {
    // The value is stored as tag 204, a length of 2, then the 2-byte short, 6 bytes in all.
    buffer[offset++] = (byte) 204;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 2;
    buffer[offset++] = (byte) 0;
    Array.Copy((Array) BitConverter.GetBytes(value), 0, (Array) buffer, offset, 2);
    return 6;
  }

  internal static int WriteBoolValue(byte[] buffer, int offset, bool value)
  {
    // The value is stored as tag 202, a length of 2, then 1 or 0 and a zero pad byte, 6 bytes in
    // all.
    buffer[offset++] = (byte) 202;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 2;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = value ? (byte) 1 : (byte) 0;
    buffer[offset] = (byte) 0;
    return 6;
  }

  internal static int WriteDateValue(byte[] buffer, int offset, DateTime value)
  {
    buffer[offset++] = (byte) 206;
    buffer[offset++] = (byte) 0;
    buffer[offset++] = (byte) 8;
    buffer[offset++] = (byte) 0;
    // Year and month take two bytes each, and day, hour, minute and second take one byte each.
    // Sub-second parts of the DateTime are not stored.
    Array.Copy((Array) BitConverter.GetBytes((ushort) value.Year), 0, (Array) buffer, offset, 2);
    Array.Copy((Array) BitConverter.GetBytes((ushort) value.Month), 0, (Array) buffer, offset + 2, 2);
    buffer[offset + 4] = (byte) value.Day;
    buffer[offset + 5] = (byte) value.Hour;
    buffer[offset + 6] = (byte) value.Minute;
    buffer[offset + 7] = (byte) value.Second;
    return 12;
  }

  internal string[] GetDateRange()
  {
    // The result has three slots: slot 0 is the smallest value, slot 1 the largest, and slot 2 a
    // type marker. Slot 2 stays null when no item holds a date, an int or a double. Items and each
    // element must be non-null, because the loop reads Payload directly.
    string[] strArray = new string[3];
    ArrayList dates = new ArrayList();
    ArrayList numbers = new ArrayList();
    foreach (StateHolder current in this.items)
    {
      if (current.Payload is DateTime)
      {
        strArray[2] = RecordTableEnumerator.b("", 4);
        dates.Add((object) (DateTime) current.Payload);
      }
      else if (current.Payload is int)
      {
        strArray[2] = RecordTableEnumerator.b("", 4);
        // Ints are widened to double so that they sort together with the double values.
        numbers.Add((object) (double) (int) current.Payload);
      }
      else if (current.Payload is double)
      {
        strArray[2] = RecordTableEnumerator.b("", 4);
        numbers.Add((object) (double) current.Payload);
      }
    }
    if (strArray[2] == null)
      return strArray;
    if (strArray[2].Equals(RecordTableEnumerator.b("", 4)))
    {
      dates.Sort();
      // Dates are sorted, and the first and last are formatted with the invariant culture, so the
      // output does not depend on the thread's culture.
      string first = ((DateTime) dates[0]).ToString(RecordTableEnumerator.b("", 4), (IFormatProvider) CultureInfo.InvariantCulture);
      string last = ((DateTime) dates[dates.Count - 1]).ToString(RecordTableEnumerator.b("", 4), (IFormatProvider) CultureInfo.InvariantCulture);
      strArray[0] = first;
      strArray[1] = last;
      return strArray;
    }
    if (strArray[2].Equals(RecordTableEnumerator.b("", 4)))
    {
      numbers.Sort();
      // Numbers are turned into text with the default ToString, which uses the current culture.
      strArray[0] = numbers[0].ToString();
      strArray[1] = numbers[numbers.Count - 1].ToString();
    }
    return strArray;
  }

  internal object[] BuildLabels(SxRng target)
  {
    string[] bounds = this.GetDateRange();
    // Returns null when GetDateRange found no date or number values.
    if (bounds[2] == null)
      return (object[]) null;
    if (bounds[2].Equals(RecordTableEnumerator.b("", 0)))
    {
      // A matching marker produces 14 labels. The first and last carry the date part before 'T' of
      // the smallest and largest values, and 12 fixed labels sit between them.
      return new object[14]
      {
        (object) (RecordTableEnumerator.b("", 0) + bounds[0].Split(new char[1]{ 'T' })[0]),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) RecordTableEnumerator.b("", 0),
        (object) (RecordTableEnumerator.b("", 0) + bounds[1].Split(new char[1]{ 'T' })[0])
      };
    }
    if (!bounds[2].Equals(RecordTableEnumerator.b("", 0)))
      return (object[]) null;
    // The numeric bounds are parsed back from the strings that GetDateRange produced.
    double low = CellTokenMapper.ParseDouble(bounds[0]);
    double high = CellTokenMapper.ParseDouble(bounds[1]);
    double step = 0.1;
    // The step is 1 when the lower bound has no '.', but any span of 2 or less forces a step of
    // 0.1. The chosen step is stored in target.ddc.
    if (bounds[0].IndexOf('.') == -1)
      step = 1.0;
    if (high - low <= 2.0)
      step = 0.1;
    target.ddc = step;
    // The count is the truncated number of steps plus 2 edge labels. For low 3 and high 10 with
    // step 1, the count is 9. For low 2 and high 9.5, the truncated 7.5 steps also give 9.
    int count = (int) ((high - low) / step) + 2;
    object[] labels = new object[count];
    labels[0] = (object) (RecordTableEnumerator.b("", 0) + low.ToString());
    if (step != 1.0)
    {
      for (int i = 1; i < count - 1; ++i)
      {
        high = low + step;
        labels[i] = (object) (low.ToString() + RecordTableEnumerator.b("", 0) + high.ToString());
        low = high;
      }
    }
    else
    {
      // With step 1, each middle label spans low to high-1, except the last, which runs to high.
      // For low 3 and high 10, the labels are 3–3, 4–4 … 8–8, then 9–10.
      for (int i = 1; i < count - 1; ++i)
      {
        high = low + step;
        if (i != count - 2)
          labels[i] = (object) (low.ToString() + RecordTableEnumerator.b("", 0) + (high - 1.0).ToString());
        else
          labels[i] = (object) (low.ToString() + RecordTableEnumerator.b("", 0) + high.ToString());
        low = high;
      }
    }
    // The closing label uses high as it stood after the loop, which is low plus (count−2) steps,
    // not the parsed upper bound.
    labels[count - 1] = (object) (RecordTableEnumerator.b("", 0) + high.ToString());
    return labels;
  }

  internal object[] BuildDateAxisLabels(
    string start,
    string end,
    ArrayList values,
    double step,
    CellKind kind)
  {
    // A single value combined with Days or Numeric gets the layouts below. Other kinds, and any
    // other count, go to the switch. Numeric is handled only in this single-value case.
    if (values.Count == 1)
    {
      if (kind == CellKind.Days)
      {
        // Slot 0 and slot 367 hold the edge labels. The loops below fill slots 1–366, each exactly
        // once.
        object[] labels = new object[368];
        string startLabel = RecordTableEnumerator.b("", 8) + start.Split(new char[1]{ 'T' })[0];
        string endLabel = RecordTableEnumerator.b("", 8) + end.Split(new char[1]{ 'T' })[0];
        labels[0] = (object) startLabel;
        string[] longMonths = new string[7]
        {
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8)
        };
        int position = 0;
        // Seven 31-day blocks are laid out, starting at slots 1, 61, 122, 183, 214, 275 and 336.
        // The position jumps of 29 or 30 skip over the gaps that the shorter blocks fill later.
        for (int month = 0; month < longMonths.Length; ++month)
        {
          if (month == 1)
            position += 29;
          else if (month != 0 && month != 4)
            position += 30;
          for (int day = 1; day <= 31; ++day)
          {
            ++position;
            labels[position] = (object) string.Concat((object) day, (object) RecordTableEnumerator.b("", 8), (object) longMonths[month]);
          }
        }
        string[] shortMonths = new string[4]
        {
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8)
        };
        // Four 30-day blocks start at slots 92, 153, 245 and 306. The jump of 62 before the third
        // block skips two 31-day blocks.
        position = 60;
        for (int month = 0; month < shortMonths.Length; ++month)
        {
          position += month == 2 ? 62 : 31;
          for (int day = 1; day <= 30; ++day)
          {
            ++position;
            labels[position] = (object) string.Concat((object) day, (object) RecordTableEnumerator.b("", 8), (object) shortMonths[month]);
          }
        }
        // The 29-day block fills slots 32–60, between the first two 31-day blocks.
        position = 31;
        for (int day = 1; day <= 29; ++day)
        {
          ++position;
          labels[position] = (object) string.Concat((object) day, (object) RecordTableEnumerator.b("", 8));
        }
        labels[367] = (object) endLabel;
        return labels;
      }
      if (kind == CellKind.Numeric)
      {
        double low = CellTokenMapper.ParseDouble(start);
        double high = CellTokenMapper.ParseDouble(end);
        int count;
        // The remainder is truncated to an int, so a fractional remainder below 1 counts as an
        // even fit. For a span of 10 with step 5, the count is 4. With step 3, the remainder is 1,
        // so the count is 6.
        if ((int) ((high - low) % step) == 0)
          count = (int) ((high - low) / step) + 2;
        else
          count = (int) ((high - low) / step) + 1 + 2;
        object[] labels = new object[count];
        labels[0] = (object) (RecordTableEnumerator.b("", 8) + low.ToString());
        // Each middle label runs from low to low+step−1. For span 0–10 with step 3, the labels are
        // 0–2, 3–5, 6–8 and 9–11, and the closing label uses 12.
        for (int i = 1; i < count - 1; ++i)
        {
          high = low + step;
          labels[i] = (object) (low.ToString() + RecordTableEnumerator.b("", 8) + (high - 1.0).ToString());
          low = high;
        }
        labels[count - 1] = (object) (RecordTableEnumerator.b("", 8) + high.ToString());
        return labels;
      }
    }
    // The edge labels keep only the text before 'T' in the start and end strings.
    string firstLabel = RecordTableEnumerator.b("", 8) + start.Split(new char[1]{ 'T' })[0];
    string lastLabel = RecordTableEnumerator.b("", 8) + end.Split(new char[1]{ 'T' })[0];
    switch (kind)
    {
      case CellKind.Seconds:
      case CellKind.Minutes:
      {
        // There are 62 slots: the edge labels at 0 and 61, and the numbers 0–59 in slots 1–60.
        object[] labels = new object[62];
        labels[0] = (object) firstLabel;
        for (int i = 0; i < 60; ++i)
        {
          if (i >= 10)
            labels[i + 1] = (object) string.Concat((object) RecordTableEnumerator.b("", 8), (object) i);
          else
            labels[i + 1] = (object) string.Concat((object) RecordTableEnumerator.b("", 8), (object) i);
        }
        labels[61] = (object) lastLabel;
        return labels;
      }
      case CellKind.Hours:
      {
        // There are 26 slots: two fixed labels at slots 1 and 13, each followed by hours 1–11,
        // with the edge labels at 0 and 25.
        object[] labels = new object[26];
        labels[0] = (object) firstLabel;
        labels[1] = (object) RecordTableEnumerator.b("", 8);
        for (int hour = 1; hour < 12; ++hour)
          labels[hour + 1] = (object) string.Concat((object) hour, (object) RecordTableEnumerator.b("", 8));
        labels[13] = (object) RecordTableEnumerator.b("", 8);
        for (int hour = 1; hour < 12; ++hour)
          labels[hour + 13] = (object) string.Concat((object) hour, (object) RecordTableEnumerator.b("", 8));
        labels[25] = (object) lastLabel;
        return labels;
      }
      case CellKind.Days:
      {
        // This uses the same 368-slot layout as the single-value Days case above.
        object[] labels = new object[368];
        labels[0] = (object) firstLabel;
        string[] longMonths = new string[7]
        {
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8)
        };
        int position = 0;
        for (int month = 0; month < longMonths.Length; ++month)
        {
          if (month == 1)
            position += 29;
          else if (month != 0 && month != 4)
            position += 30;
          for (int day = 1; day <= 31; ++day)
          {
            ++position;
            labels[position] = (object) string.Concat((object) day, (object) RecordTableEnumerator.b("", 8), (object) longMonths[month]);
          }
        }
        string[] shortMonths = new string[4]
        {
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8),
          RecordTableEnumerator.b("", 8)
        };
        position = 60;
        for (int month = 0; month < shortMonths.Length; ++month)
        {
          position += month == 2 ? 62 : 31;
          for (int day = 1; day <= 30; ++day)
          {
            ++position;
            labels[position] = (object) string.Concat((object) day, (object) RecordTableEnumerator.b("", 8), (object) shortMonths[month]);
          }
        }
        position = 31;
        for (int day = 1; day <= 29; ++day)
        {
          ++position;
          labels[position] = (object) string.Concat((object) day, (object) RecordTableEnumerator.b("", 8));
        }
        labels[367] = (object) lastLabel;
        return labels;
      }
      case CellKind.Months:
        return new object[14]
        {
          (object) firstLabel,
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) lastLabel
        };
      case CellKind.Quarters:
        // There are six slots: the edge labels around four fixed labels.
        return new object[6]
        {
          (object) firstLabel,
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) RecordTableEnumerator.b("", 8),
          (object) lastLabel
        };
      case CellKind.Years:
      {
        string yearStartLabel = RecordTableEnumerator.b("", 8) + start.Split(new char[1]{ 'T' })[0];
        string yearEndLabel = RecordTableEnumerator.b("", 8) + end.Split(new char[1]{ 'T' })[0];
        int firstYear = 0;
        int lastYear = 0;
        try
        {
          // The start and end strings are cut at 'T' and parsed with the current culture. Any
          // parse failure becomes an ArgumentException.
          firstYear = DateTime.Parse(start.Split(new char[1]{ 'T' })[0]).Year;
          lastYear = DateTime.Parse(end.Split(new char[1]{ 'T' })[0]).Year;
        }
        catch (Exception)
        {
          throw new ArgumentException(RecordTableEnumerator.b("", 8));
        }
        // The count is one slot per year, inclusive, plus two edge labels. A span of three years
        // gives 5 slots, with the years in ascending order between the edges.
        int count = lastYear - firstYear + 1 + 2;
        object[] labels = new object[count];
        labels[0] = (object) yearStartLabel;
        for (int i = 1; i < count - 1; ++i)
        {
          labels[i] = (object) firstYear.ToString();
          ++firstYear;
        }
        labels[count - 1] = (object) yearEndLabel;
        return labels;
      }
      default:
        // Kinds not listed here, Numeric included, return null when more than one value is given.
        return (object[]) null;
    }
  }
}
