/*
 * Reads and writes a list of strings that follows two leading values: a header size and then a
 * string count. The header size that was read is kept, so Save writes that same value back, and a
 * new table uses 8.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using System.Collections.Generic;
using System.IO;
using System;
using WelriTec.Formatting;

[CLSCompliant(false)]
class StringTable
{
  private const int HeaderSize = 8;

  internal List<string> Strings
  {
    get
    {
      return this.strings;
    }
  }

  private int headerSize = 8;
  private List<string> strings = new List<string>();
  private spr⃮ binaryHelper = new spr⃮();

  internal StringTable()
  {
  }

  internal StringTable(Stream stream)
  {
    byte[] a = new byte[4];
    this.headerSize = this.binaryHelper.ᜀ(stream, a);
    int num = this.binaryHelper.ᜀ(stream, a);
    // A header size above 8 is skipped past, so a header size of 12 moves the position forward 4
    // bytes before the first string.
    if (this.headerSize != 8)
      stream.Position += (long) (this.headerSize - 8);
    for (int index = 0; index < num; ++index)
    {
      string text = this.binaryHelper.ᜁ(stream);
      this.strings.Add(text);
    }
  }

  internal void Save(Stream stream)
  {
    this.binaryHelper.ᜀ(stream, this.headerSize);
    // The count is written before the strings so that the reading constructor knows how many to
    // read.
    int count = this.strings.Count;
    this.binaryHelper.ᜀ(stream, count);
    for (int index = 0; index < count; ++index)
    {
      string s = this.strings[index];
      this.binaryHelper.ᜀ(stream, s);
    }
  }
}
