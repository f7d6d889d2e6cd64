/*
 * Reads the node that a TextNodeReader's position points at, each accessor indexing
 * reader.NodeArray with Position.NodeIndex. Normal nodes describe a run of reader.Chars starting
 * at Position.CharOffset. Literal nodes hold one code point in their Value field, and Invalid and
 * Special nodes carry no characters. Read moves the reader's position, and Advance passes that
 * position by reference to IsAtNodeEnd.
 */
using System;
using System.Linq;
using System.Web;
using System.Net.Cache;
using System.Net.Mime;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.Mail;

using System.Security.AccessControl;
using System.IO.Compression;

using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

internal struct TextCursor
{
  private TextNodeReader reader;

  internal TextCursor(TextNodeReader reader)
  {
    this.reader = reader;
  }

  [SpecialName]
  public int Position()
  {
    return this.reader.Position.NodeIndex;
  }

  /// <summary>
  /// Returns the node's Kind field, while Payload returns its Flags field.
  /// </summary>
  [SpecialName]
  public ProtectionMask Flags()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Kind;
  }

  [SpecialName]
  public FlagMask Payload()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Flags;
  }

  /// <summary>
  /// IsNull, IsSimple, IsError and IsEndOfInput each compare Kind with one value (Invalid, Special,
  /// Normal and Literal), so at most one of them is true.
  /// </summary>
  [SpecialName]
  public bool IsNull()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Kind == ProtectionMask.Invalid;
  }

  [SpecialName]
  public bool IsSimple()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Kind == ProtectionMask.Special;
  }

  [SpecialName]
  public bool IsError()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Kind == ProtectionMask.Normal;
  }

  [SpecialName]
  public bool IsEndOfInput()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Kind == ProtectionMask.Literal;
  }

  [SpecialName]
  public char[] Buffer()
  {
    return this.reader.Chars;
  }

  [SpecialName]
  public int Offset()
  {
    return this.reader.Position.CharOffset;
  }

  [SpecialName]
  public int Length()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Length;
  }

  /// <summary>
  /// CharCount, RawValue and RawLength all return the node's Value field. For a Literal node that
  /// is the stored code point, not a length.
  /// </summary>
  [SpecialName]
  public int CharCount()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Value;
  }

  [SpecialName]
  public uint Code()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].PayloadTag;
  }

  [SpecialName]
  public int RawValue()
  {
    return this.CharCount();
  }

  /// <summary>
  /// Only Normal nodes (IsError) refer to a character run in the buffer; Literal nodes (IsEndOfInput) store one code point
  /// whose length comes from its value; other kinds count as zero characters.
  /// </summary>
  [SpecialName]
  public int ComputeLength()
  {
    if (this.IsError())
      return this.Length();
    if (this.IsEndOfInput())
      return TextNodeReader.GetCharCount(this.RawValue());
    return 0;
  }

  [SpecialName]
  public int RawLength()
  {
    return this.reader.NodeArray[this.reader.Position.NodeIndex].Value;
  }

  /// <summary>
  /// For a Literal node (IsEndOfInput) the character comes from the stored code point, giving the high
  /// surrogate when it needs two chars.
  /// </summary>
  [SpecialName]
  public char Current()
  {
    if (!this.IsEndOfInput())
      return this.Buffer()[this.Offset()];
    return TextNodeReader.GetHighSurrogate(this.RawValue());
  }

  /// <summary>
  /// For a non-Literal node, the last character of the run is at Offset + Length - 1: offset 5 and
  /// length 3 give index 7. For a Literal node it is the low surrogate of the stored code point.
  /// </summary>
  [SpecialName]
  public char Last()
  {
    if (!this.IsEndOfInput())
      return this.Buffer()[this.Offset() + this.Length() - 1];
    return TextNodeReader.GetLowSurrogate(this.RawValue());
  }

  /// <summary>
  /// The comparison is unsigned, so 536870912 gives true, 536870913 gives false, and any value with
  /// the top bit set counts as large.
  /// </summary>
  [SpecialName]
  public bool IsSmall()
  {
    return (uint) this.Payload() <= 536870912U;
  }

  public static bool IsSmallCode(FlagMask flags)
  {
    return (uint) flags <= 536870912U;
  }

  [SpecialName]
  public bool Advance()
  {
    return this.reader.IsAtNodeEnd(ref this.reader.Position);
  }

  public int Read(char[] buffer, int index, int count)
  {
    // InnerOffset is advanced by the count returned, so the next Read continues after these
    // characters.
    int read = this.reader.ReadCharsFrom(ref this.reader.Position, buffer, index, count);
    this.reader.Position.InnerOffset = this.reader.Position.InnerOffset + read;
    return read;
  }

  public void CopyTo(CharSink sink)
  {
    int nodeIndex = this.reader.Position.NodeIndex;
    TextNodeReader.TextNode[] nodes = this.reader.NodeArray;
    ProtectionMask kind = nodes[nodeIndex].Kind;
    if (kind == ProtectionMask.Normal)
    {
      sink.Write(this.reader.Chars, this.reader.Position.CharOffset, nodes[nodeIndex].Length);
    }
    else
    {
      // Only Normal and Literal nodes write anything; in the Literal case the sink receives the
      // code point itself.
      if (kind != ProtectionMask.Literal)
        return;
      sink.Write(nodes[nodeIndex].Value);
    }
  }

  /// <summary>
  /// A Normal run is cut to maxLength: a 10-char run with maxLength 4 gives its first 4. A one-char
  /// Literal is returned whole regardless of maxLength. A longer Literal goes through
  /// reader.ReadString over a range ending one past its start, and any other kind gives an empty
  /// string.
  /// </summary>
  public string ReadString(int maxLength)
  {
    TextNodeReader.TextNode[] nodes = this.reader.NodeArray;
    int nodeIndex = this.reader.Position.NodeIndex;
    ProtectionMask kind = nodes[nodeIndex].Kind;
    if (kind == ProtectionMask.Normal)
      return new string(this.reader.Chars, this.reader.Position.CharOffset, Math.Min(maxLength, nodes[nodeIndex].Length));
    if (kind == ProtectionMask.Literal)
    {
      if (this.ComputeLength() == 1)
      {
        char current = this.Current();
        return current.ToString();
      }
      TextNodeReader.NodeRange range = default (TextNodeReader.NodeRange);
      range.SetRange(nodeIndex, this.reader.Position.CharOffset);
      range.End = range.Start + 1;
      return this.reader.ReadString(ref range, maxLength);
    }
    return "";
  }
}
