using System;
using System.IO;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Bookmarks;
using WelriTec.Documents;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;


[CLSCompliant(false)]
internal class RecordHeader2
{
    int code;

    internal int GetCode()
    {
        return code;
    }

    string label;

    internal string GetLabel()
    {
        return label;
    }

    private StreamCodec codec = new StreamCodec(); // converter.

    /// <summary>
    /// Create the instance of class -- RecordHeader2
    /// </summary>
    /// <param name="code">The number</param>
    /// <param name="label">The text</param>
    internal RecordHeader2(int code, string label)
    {
        this.code = code;
        this.label = label;
    }

    /// <summary>
    /// Create the instance of class -- RecordHeader2
    /// </summary>
    /// <param name="st">The stream to read from</param>
    internal RecordHeader2(Stream st)
    {
        byte[] buffer = new byte[4];
        code = codec.ᜀ(st, buffer);
        label = codec.ᜁ(st);
    }

    /// <summary>
    /// Writes the number and the text to the stream
    /// </summary>
    /// <param name="st">The stream to write to</param>
    internal void Write(Stream st)
    {
        if (st == null)
        {
            throw new System.ArgumentNullException(BookmarkStart.b("", 3));
        }
        codec.ᜀ(st, code);
        codec.ᜀ(st, label);
    }
}
