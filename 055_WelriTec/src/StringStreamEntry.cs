/*
 * Holds one string that is read from and written to a binary entry as two-byte characters ending
 * in zero.
 */
using WelriTec;
using System.IO;
using System.Text;
using WelriTec.Formatting;
class StringStreamEntry : IBinaryWritable
{
  private readonly string text;

  internal StringStreamEntry(string value)
  {
    this.text = value;
  }

  internal StringStreamEntry(BinaryInput input)
  {
    // A missing stream gives an empty string rather than null.
    MemoryStream memoryStream = input.ᜃ(BookmarkStart.b("", 14));
    if (memoryStream == null)
    {
      this.text = "";
    }
    else
    {
      BinaryReader binaryReader = new BinaryReader((Stream) memoryStream, Encoding.Unicode);
      StringBuilder stringBuilder = new StringBuilder();
      // Reading stops at the first zero character or when the loop check fails, so an unterminated
      // stream still yields the characters read so far.
      while (ArgumentValidator.ᜀ(binaryReader, 2))
      {
        char ch = binaryReader.ReadChar();
        if ((int) ch == 0)
          break;
        stringBuilder.Append(ch);
      }
      this.text = stringBuilder.ToString();
    }
  }

  void IBinaryWritable.Write(BinaryWriter writer)
  {
    // Each character is written as its low byte followed by a zero byte, so 'A' (0x41) becomes the
    // bytes 41 00.
    if (ArgumentValidator.ᜋ(this.text))
    {
      int index1 = 0;
      while (index1 < this.text.Length)
      {
        char ch = this.text[index1];
        writer.Write((byte) ch);
        writer.Write((byte) 0);
        ++index1;
      }
    }
    // Write(int) emits four zero bytes, which the reading constructor takes as the terminating
    // zero character.
    writer.Write(0);
  }

  string IBinaryWritable.Name
  {
    get
    {
      return BookmarkStart.b("", 13);
    }
  }

  internal string Text
  {
    get
    {
      return this.text;
    }
  }
}
