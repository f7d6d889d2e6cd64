/*
 * Encodes one filter-style entry as a packet with tag 158: a 24-byte fixed body, then optional
 * UTF-16 strings, then optionally a separate child record. Write(StyleEntry2) picks the route.
 * Simple entries go through Write(ObjectFormat), which sizes the buffer, fills two 10-byte operand
 * slots through WriteValue and appends strings not found in a lookup table. Other value lists get
 * a ChildrenRecord and a minimal fixed body. WriteTo emits the base packet and then any child
 * record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class CellWriter : PacketBase
{
  /// <summary>
  /// Set only on the child-record path and cleared at the start of every Write, so an earlier
  /// entry's children are never emitted again.
  /// </summary>
  private ChildrenRecord children;

  internal override void WriteTo(BinaryStreamWriter writer)
  {
    base.WriteTo(writer);
    if (this.children != null)
      this.children.WriteTo(writer);
  }

  internal CellWriter()
  {
    this.Tag(158);
    this.Size(24);
  }

  internal void Write(StyleEntry2 entry)
  {
    this.children = null;
    switch (entry.Kind())
    {
      case ChartType2.CustomFilters:
      case ChartType2.Top10:
        this.Write(new ObjectFormat(entry));
        return;
      case ChartType2.Values:
        ConditionCollection conditions = (ConditionCollection) entry.Value();
        // An empty list, or one or two strings on an unmodified collection, fits the two-operand
        // form; three values or a single number, for example, falls through to the child-record
        // path.
        if (conditions.Count < 1)
        {
          this.Write(new ObjectFormat(entry));
          return;
        }
        switch (conditions.Count)
        {
          case 1:
            if (!conditions.IsDirty && conditions[0] is string)
            {
              this.Write(new ObjectFormat(entry));
              return;
            }
            break;
          case 2:
            if (!conditions.IsDirty && conditions[0] is string && conditions[1] is string)
            {
              this.Write(new ObjectFormat(entry));
              return;
            }
            break;
        }
        // The fixed body below is built for the child-record case and for every kind this switch
        // does not name.
        this.children = new ChildrenRecord();
        this.children.WriteChildren(entry);
        break;
    }
    // Byte 5 gets the same comparison value that WriteValue uses for Equal; the other bytes stay
    // zero.
    this.data = new byte[this.Size()];
    this.data[0] = (byte) entry.Key();
    this.data[2] = 1;
    this.data[5] = 2;
    this.data[12] = 40;
    this.data[13] = 64;
  }

  private void Write(ObjectFormat format)
  {
    int stringKey = 3;
    // num1 and num2 stay -1 unless the text is found in its table; -1 means the text must be
    // stored as a trailing string.
    int num1 = -1;
    int num2 = -1;
    string str1 = null;
    string str2 = null;
    int index;
    // A flagged format skips all string handling, so its size is not grown and nothing is appended
    // after the slots.
    if (!format.IsFlagged())
    {
      if (format.PrimaryType != AnchorType.None && format.Text is string)
      {
        str1 = (string) format.Text;
        if (str1.Length > 0 && str1[0] == '#')
        {
          // Built once on first use and then shared by every instance through the static field.
          if (LookupTables.LookupTable009 == null)
            LookupTables.LookupTable009 = new Dictionary<string, int>(7)
            {
              {
                RecordTableEnumerator.b("", stringKey),
                0
              },
              {
                RecordTableEnumerator.b("", stringKey),
                1
              },
              {
                RecordTableEnumerator.b("", stringKey),
                2
              },
              {
                RecordTableEnumerator.b("", stringKey),
                3
              },
              {
                RecordTableEnumerator.b("", stringKey),
                4
              },
              {
                RecordTableEnumerator.b("", stringKey),
                5
              },
              {
                RecordTableEnumerator.b("", stringKey),
                6
              }
            };
          // A found key becomes a one-byte code through the switch; a '#' text missing from the
          // table is handled like any other string.
          if (LookupTables.LookupTable009.TryGetValue(str1, out index))
          {
            switch (index)
            {
              case 0:
                num1 = 7;
                break;
              case 1:
                num1 = 42;
                break;
              case 2:
                num1 = 29;
                break;
              case 3:
                num1 = 0;
                break;
              case 4:
                num1 = 36;
                break;
              case 5:
                num1 = 23;
                break;
              case 6:
                num1 = 15;
                break;
            }
          }
        }
        // Each appended string costs one marker byte plus two bytes per UTF-16 char, so on a fresh
        // instance "abc" grows the size from 24 to 31.
        if (num1 == -1)
          this.Size((short) (this.Size() + (short) (2 * str1.Length + 1)));
      }
      if (format.SecondaryType != AnchorType.None && format.Value is string)
      {
        str2 = (string) format.Value;
        if (str2.Length > 0 && str2[0] == '#')
        {
          if (LookupTables.LookupTable010 == null)
            LookupTables.LookupTable010 = new Dictionary<string, int>(7)
            {
              {
                RecordTableEnumerator.b("", stringKey),
                0
              },
              {
                RecordTableEnumerator.b("", stringKey),
                1
              },
              {
                RecordTableEnumerator.b("", stringKey),
                2
              },
              {
                RecordTableEnumerator.b("", stringKey),
                3
              },
              {
                RecordTableEnumerator.b("", stringKey),
                4
              },
              {
                RecordTableEnumerator.b("", stringKey),
                5
              },
              {
                RecordTableEnumerator.b("", stringKey),
                6
              }
            };
          if (LookupTables.LookupTable010.TryGetValue(str2, out index))
          {
            switch (index)
            {
              case 0:
                num2 = 7;
                break;
              case 1:
                num2 = 42;
                break;
              case 2:
                num2 = 29;
                break;
              case 3:
                num2 = 0;
                break;
              case 4:
                num2 = 36;
                break;
              case 5:
                num2 = 23;
                break;
              case 6:
                num2 = 15;
                break;
            }
          }
        }
        if (num2 == -1)
          this.Size((short) (this.Size() + (short) (2 * str2.Length + 1)));
      }
    }
    this.data = new byte[this.Size()];
    this.data[0] = (byte) format.ObjectId;
    // Flags go into bytes 2 and 3 in the machine's byte order, as BitConverter returns them.
    Array.Copy((Array) BitConverter.GetBytes(format.Flags), 0, (Array) this.data, 2, 2);
    if (format.IsFlagged() && format.Text == null)
      return;
    // With no text, byte 2 is overwritten with 4, and only Equal or NotEqual set byte 4.
    if (format.Text == null)
    {
      this.data[2] = 4;
      switch (format.PrimaryType)
      {
        case AnchorType.Equal:
          this.data[4] = 12;
          break;
        case AnchorType.NotEqual:
          this.data[4] = 14;
          break;
      }
      this.data[5] = 2;
      return;
    }
    // The primary operand fills bytes 4 to 13 and the secondary bytes 14 to 23, which is why
    // appended strings start at offset 24.
    if (format.PrimaryType != AnchorType.None)
      this.WriteValue(4, format.PrimaryType, format.Text, num1);
    if (format.SecondaryType != AnchorType.None)
      this.WriteValue(14, format.SecondaryType, format.Value, num2);
    int offset = 24;
    // Strings are appended in the same order the size was grown, primary first, so they land in
    // the bytes reserved above.
    if (num1 == -1 && str1 != null)
    {
      this.data[offset] = 1;
      Array.Copy((Array) Encoding.Unicode.GetBytes(str1), 0, (Array) this.data, offset + 1, str1.Length * 2);
      offset += 1 + str1.Length * 2;
    }
    if (num2 == -1 && str2 != null)
    {
      this.data[offset] = 1;
      Array.Copy((Array) Encoding.Unicode.GetBytes(str2), 0, (Array) this.data, offset + 1, str2.Length * 2);
    }
  }

  /// <summary>
  /// Fills one 10-byte operand slot: the slot's first byte holds the value kind, the second the
  /// comparison code, and the following bytes the value.
  /// </summary>
  private void WriteValue(int offset, AnchorType type, object value, int errorCode)
  {
    switch (type)
    {
      case AnchorType.LessOrEqual:
        this.data[offset + 1] = 3;
        break;
      case AnchorType.Less:
        this.data[offset + 1] = 1;
        break;
      case AnchorType.Equal:
        this.data[offset + 1] = 2;
        break;
      case AnchorType.Greater:
        this.data[offset + 1] = 4;
        break;
      case AnchorType.NotEqual:
        this.data[offset + 1] = 5;
        break;
      case AnchorType.GreaterOrEqual:
        this.data[offset + 1] = 6;
        break;
    }
    // A table code takes precedence over the value's own type and is marked by 1 in the slot's
    // fourth byte, which the Boolean case leaves zero.
    if (errorCode != -1)
    {
      this.data[offset] = 8;
      this.data[offset + 2] = (byte) errorCode;
      this.data[offset + 3] = 1;
      return;
    }
    switch (Type.GetTypeCode(value.GetType()))
    {
      case TypeCode.Boolean:
        this.data[offset] = 8;
        this.data[offset + 2] = !(bool) value ? (byte) 0 : (byte) 1;
        break;
      // Integers are widened to double, so both numeric cases write the same 8 bytes at slot bytes
      // 2 to 9.
      case TypeCode.Int32:
        this.data[offset] = 4;
        Array.Copy((Array) BitConverter.GetBytes((double) (int) value), 0, (Array) this.data, offset + 2, 8);
        break;
      case TypeCode.Double:
        this.data[offset] = 4;
        Array.Copy((Array) BitConverter.GetBytes((double) value), 0, (Array) this.data, offset + 2, 8);
        break;
      case TypeCode.String:
        this.data[offset] = 6;
        // Only the length is stored here, truncated to one byte; for unflagged formats the
        // characters are appended after the slots by Write(ObjectFormat).
        this.data[offset + 6] = (byte) ((string) value).Length;
        break;
    }
  }
}
