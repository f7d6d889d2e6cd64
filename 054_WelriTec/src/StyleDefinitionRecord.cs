/*
 * Holds a style definition record made of three 16-bit header fields and a run of count-prefixed
 * UTF-16 strings. Parse reads it from bytes and Serialize writes it back in the same order. Each
 * string is a ushort character count followed by count × 2 bytes. Some string slots are skipped
 * when parsing, and Serialize writes them as zero counts, so their content does not survive a
 * round trip. Without a successful Parse, the defaults below are what Serialize emits.
 */
using System;
using System.IO;

internal class StyleDefinitionRecord
{
  /// <summary>
  /// All bits set unless Parse replaces it.
  /// </summary>
  private ushort marker = ushort.MaxValue;
  private ushort version = 18;
  private ushort flags;
  private string name;
  private string basedOn;
  private string next;
  private string link;
  private string alias;
  private string description;
  private string comments;
  private string heading;
  private string identifier;

  internal string Name
  {
    get { return this.name; }
    set { this.name = value; }
  }

  internal string BasedOn
  {
    get { return this.basedOn; }
    set { this.basedOn = value; }
  }

  internal string Next
  {
    get { return this.next; }
    set { this.next = value; }
  }

  internal string Link
  {
    get { return this.link; }
    set { this.link = value; }
  }

  internal string Alias
  {
    get { return this.alias; }
    set { this.alias = value; }
  }

  internal string Description
  {
    get { return this.description; }
    set { this.description = value; }
  }

  internal string Comments
  {
    get { return this.comments; }
    set { this.comments = value; }
  }

  internal string Heading
  {
    get { return this.heading; }
    set { this.heading = value; }
  }

  internal string Identifier
  {
    get { return this.identifier; }
    set { this.identifier = value; }
  }

  /// <summary>
  /// 42 bytes is the smallest record: 6 header bytes plus 18 count prefixes of 2 bytes, with every
  /// string empty. Shorter input leaves every field unchanged.
  /// </summary>
  internal void Parse(byte[] data)
  {
    if (data.Length < 42)
      return;
    int offset = 0;
    this.marker = sprផ.ᜁ(data, offset);
    offset += 2;
    this.version = sprផ.ᜁ(data, offset);
    offset += 2;
    this.flags = sprផ.ᜁ(data, offset);
    offset += 2;
    // The first skipped slot. Serialize writes a zero count in its place.
    StyleDefinitionRecord.SkipString(data, ref offset);
    this.name = StyleDefinitionRecord.ReadString(data, ref offset);
    this.basedOn = StyleDefinitionRecord.ReadString(data, ref offset);
    this.next = StyleDefinitionRecord.ReadString(data, ref offset);
    this.link = StyleDefinitionRecord.ReadString(data, ref offset);
    StyleDefinitionRecord.SkipString(data, ref offset);
    this.alias = StyleDefinitionRecord.ReadString(data, ref offset);
    this.description = StyleDefinitionRecord.ReadString(data, ref offset);
    this.comments = StyleDefinitionRecord.ReadString(data, ref offset);
    this.heading = StyleDefinitionRecord.ReadString(data, ref offset);
    // Seven more slots are skipped, matching the seven zero counts written by Serialize.
    for (int i = 0; i < 7; i++)
      StyleDefinitionRecord.SkipString(data, ref offset);
    // The identifier comes last, so the offset is not advanced past it.
    ushort length = sprផ.ᜁ(data, offset);
    offset += 2;
    if (length > 0)
      this.identifier = sprផ.ᜀ(data, offset, (ushort) (length * 2));
  }

  private static string ReadString(byte[] data, ref int offset)
  {
    // A count of 5 reads 10 bytes and moves the offset 12 in all.
    ushort length = sprផ.ᜁ(data, offset);
    offset += 2;
    string value = sprផ.ᜀ(data, offset, (ushort) (length * 2));
    offset += length * 2;
    return value;
  }

  private static void SkipString(byte[] data, ref int offset)
  {
    ushort length = sprផ.ᜁ(data, offset);
    offset += 2;
    offset += length * 2;
  }

  internal byte[] Serialize()
  {
    MemoryStream stream = new MemoryStream();
    sprផ.ᜀ((Stream) stream, this.marker);
    sprផ.ᜀ((Stream) stream, this.version);
    sprផ.ᜀ((Stream) stream, this.flags);
    // Stands in for the slot that Parse skips before the name.
    sprផ.ᜀ((Stream) stream, (ushort) 0);
    StyleDefinitionRecord.WriteString(stream, this.name);
    StyleDefinitionRecord.WriteString(stream, this.basedOn);
    StyleDefinitionRecord.WriteString(stream, this.next);
    StyleDefinitionRecord.WriteString(stream, this.link);
    sprផ.ᜀ((Stream) stream, (ushort) 0);
    StyleDefinitionRecord.WriteString(stream, this.alias);
    StyleDefinitionRecord.WriteString(stream, this.description);
    StyleDefinitionRecord.WriteString(stream, this.comments);
    StyleDefinitionRecord.WriteString(stream, this.heading);
    for (int i = 0; i < 7; i++)
      sprផ.ᜀ((Stream) stream, (ushort) 0);
    if (!string.IsNullOrEmpty(this.identifier))
    {
      // Truncation changes the stored identifier too, not just the bytes written.
      if (this.identifier.Length > 15)
        this.identifier = this.identifier.Substring(0, 15);
      sprផ.ᜀ((Stream) stream, this.identifier);
    }
    else
    {
      sprផ.ᜀ((Stream) stream, (ushort) 0);
    }
    // GetBuffer can return more bytes than the stream holds, so only Length bytes are copied.
    byte[] result = new byte[stream.Length];
    Buffer.BlockCopy((Array) stream.GetBuffer(), 0, (Array) result, 0, (int) stream.Length);
    return result;
  }

  /// <summary>
  /// Null and empty strings both become a zero count.
  /// </summary>
  private static void WriteString(MemoryStream stream, string value)
  {
    if (!string.IsNullOrEmpty(value))
      sprផ.ᜀ((Stream) stream, value);
    else
      sprផ.ᜀ((Stream) stream, (ushort) 0);
  }
}
