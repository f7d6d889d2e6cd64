/*
 * Holds one string that is read from a resource stream as NUL-terminated UTF-16 and written back
 * in the same two-bytes-per-character layout.
 */
using System.IO;
using System.Text;

using Spire.CompoundFile.Doc;

internal class TextValue : IShapePersistence
{
    private readonly string name;

    internal TextValue(string A_0)
    {
        name = A_0;
    }

    internal TextValue(IResourceSource A_0)
    {
        MemoryStream stream;
        BinaryReader breader;
        StringBuilder sb;
        char code;
        // When the resource has no such stream, name stays null.
        stream = A_0.GetStream(ClipboardData.b("Bookmark", 10));
        if (stream == null)
            return;
        breader = new BinaryReader(stream, Encoding.Unicode);
        sb = new StringBuilder();
        // Reading stops at the first NUL character or when StringUtil.CanRead no longer reports
        // two bytes left.
        while (StringUtil.CanRead(breader, 2))
        {
            code = breader.ReadChar();
            if (code == (char)0)
                break;
            sb.Append(code);
        }
        name = sb.ToString();
    }

    void IShapePersistence.Save(BinaryWriter A_0)
    {
        int i;
        char ch;
        if (StringUtil.HasValue(name))
        {
            for (i = 0; i < name.Length; ++i)
            {
                ch = name[i];
                // Only the low byte of each char is written, followed by a zero byte, so
                // characters above 0xFF lose their high byte.
                A_0.Write((byte)ch);
                A_0.Write((byte)0);
            }
        }
        // The literal 0 is an int, so four zero bytes end the data.
        A_0.Write(0);
    }

    string IShapePersistence.StringRepresent
    {
        get
        {
            return ClipboardData.b("Bookmark", 14);
        }
    }

    internal string Text
    {
        get
        {
            return name;
        }
    }
}
