using System;
using System.Collections;
using System.IO;
using System.Text;

#if LANVODEX_062_UNNAMED_DECLS // ListStyleDefinition, UnicodeNormalizer: named by no compiled file
internal class ListStyleDefinition
{
    private LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType listType;
    private string name;
    private System.Collections.Hashtable levels = new Hashtable();
    public ListStyleDefinition(LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType type, string styleName)
    {
        listType = type;
        name = styleName;
    }

    public LanvoDex.General.Paper.Word.ToFlowDoucment.Format.ListType GetListType()
    {
        return listType;
    }

    public string GetName()
    {
        return name;
    }

    public void AddLevel(ListLevel level)
    {
        levels[level.GetKey()] = level;
    }
}
internal class UnicodeNormalizer
{
    public static string Normalize(string text)
    {
        if (text == null || text.Length == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder(text);
        builder = Decompose(builder);
        builder = ReorderMarks(builder);
        builder = Compose(builder);
        return builder.ToString();
    }

    private static StringBuilder Decompose(StringBuilder text)
    {
        StringBuilder result = new StringBuilder();
        for (int j = 0; j < text.Length; j++)
        {
            char c = text[j];
            if (UnicodeData.HasDecomposition(c))
            {
                result.Append(UnicodeData.GetDecomposition(c));
            }
            else
            {
                result.Append(UnicodeData.MapCharacter(c));
            }
        }
        return result;
    }

    private static StringBuilder ReorderMarks(StringBuilder text)
    {
        bool sorted = false;
        while (!sorted)
        {
            int previousClass = UnicodeData.GetCombiningClass(text[0]);
            sorted = true;
            for (int k = 0; k < text.Length - 1; k++)
            {
                int currentClass = UnicodeData.GetCombiningClass(text[k + 1]);
                if (currentClass != 0 && previousClass > currentClass)
                {
                    for (int m = k + 1; m > 0 && UnicodeData.GetCombiningClass(text[m - 1]) > currentClass; m--)
                    {
                        char c = text[m];
                        text[m] = text[m - 1];
                        text[m - 1] = c;
                        sorted = false;
                    }
                    currentClass = previousClass;
                }
                previousClass = currentClass;
            }
        }
        return text;
    }

    private static StringBuilder Compose(StringBuilder text)
    {
        int lastClass = 0;
        int starter = 0;
        for (int k = 0; k < text.Length; k++)
        {
            int currentClass = UnicodeData.GetCombiningClass(text[k]);
            if (k > 0 && (lastClass == 0 || lastClass != currentClass))
            {
                char first = text[starter];
                char second = text[k];
                int composed = UnicodeData.Compose(first, second);
                if (composed == -1)
                {
                    composed = UnicodeData.ComposeFallback(first, second);
                }
                if (composed != -1)
                {
                    text[starter] = (char)composed;
                    text.Remove(k, 1);
                    k--;
                    if (k != starter)
                    {
                        lastClass = UnicodeData.GetCombiningClass(text[k - 1]);
                    }
                    else
                    {
                        lastClass = 0;
                    }
                    continue;
                }
            }
            if (currentClass == 0)
            {
                starter = k;
            }
            lastClass = currentClass;
        }
        return text;
    }
}
#endif
internal class PdfFileId : Asn1Element
{
    private string firstPath;
    private string secondPath;
    private byte[] firstValue;
    private byte[] secondValue;
    public byte[] FirstValue()
    {
        return firstValue;
    }

    public byte[] SecondValue()
    {
        return secondValue;
    }

    public PdfFileId(byte[] data)
        : base(data)
    {
        int num = 13;
        firstPath = LanvoDex.Actions.PdfNamedAction.DecryptString("", num);
        secondPath = LanvoDex.Actions.PdfNamedAction.DecryptString("", num);
        int length = FindByPath(firstPath).GetContentBytes().Length - 1;

        firstValue = new byte[length];
        System.Array.Copy(FindByPath(firstPath).GetContentBytes(), 1, firstValue, 0, length);
        secondValue = FindByPath(secondPath).GetContentBytes();
    }
}
internal class PdfLinkDestination : Asn1Element
{
    private int objectNumber;
    private string name;
    private AlgorithmIdentifier destination;
    private byte[] data;
    public int ObjectNumber()
    {
        return objectNumber;
    }

    public string Name()
    {
        return name;
    }

    public AlgorithmIdentifier Destination()
    {
        return destination;
    }

    public byte[] Data()
    {
        return data;
    }

    public PdfLinkDestination(Asn1Element element)
        : base(element)
    {
        objectNumber = element.GetChild(0).GetContentBytes()[0];
        Asn1Element child = element.GetChild(1);
        name = child.GetChild(0).GetObjectIdentifier();
        destination = new AlgorithmIdentifier(child.GetChild(1));
        data = child.GetChild(2).GetContentBytes();
    }
}
#if LANVODEX_062_UNNAMED_DECLS // PdfStreamWriter here: a stream-writer copy on IPdfWriter; the compiled PdfStreamWriter is the alias of 015 PdfContentWriter (RenamedTypes.Front.cs)
internal class PdfStreamWriter : IPdfWriter, System.IDisposable
{
    private Stream stream;
    private LanvoDex.PdfDocumentBase document;
    private bool trackPosition;
    private long position;
    private long length;

    internal PdfStreamWriter(Stream output)
    {
        int num = 7;
        if (output == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        if (!output.CanWrite)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num), LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        stream = output;
        if (!output.CanRead || !output.CanSeek)
        {
            trackPosition = true;
        }
    }

    public void Dispose()
    {
        Length();
    }

    internal void Length()
    {
        if (stream != null)
        {
            stream.Flush();
            stream = null;
        }
    }

    LanvoDex.PdfDocumentBase IPdfWriter.Document()
    {
        return Document2();
    }

    public LanvoDex.PdfDocumentBase Document2()
    {
        return document;
    }

    public void SetDocument(LanvoDex.PdfDocumentBase value)
    {
        int num = 7;
        if (value == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        document = value;
    }

    long IPdfWriter.Position()
    {
        return Position2();
    }

    public long Position2()
    {
        if (trackPosition)
        {
            return position;
        }
        return stream.Position;
    }

    void IPdfWriter.WriteInteger(long value)
    {
        Seek(value);
    }

    public void Seek(long offset)
    {
        int num = 14;
        if (offset < 0L)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", num), LanvoDex.Actions.PdfNamedAction.DecryptString("", num));
        }
        stream.Position = offset;
    }

    long IPdfWriter.Length()
    {
        return Length3();
    }

    public long Length3()
    {
        if (trackPosition)
        {
            return length;
        }
        return stream.Length;
    }

    public void WriteEncoded(PdfObject value)
    {
        value.Accept(this);
    }

    public void WriteInteger(long value)
    {
        PdfNumber number = new PdfNumber(value);
        number.Accept(this);
    }

    void IPdfWriter.Seek(long value)
    {
        WriteInteger(value);
    }

    public void WriteNumber(float value)
    {
        PdfNumber number = new PdfNumber(value);
        number.Accept(this);
    }

    public void WriteName(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteBytes(bytes);
    }

    public void WriteChars(char[] value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value);
        WriteBytes(bytes);
    }

    public void WriteBytes(byte[] data)
    {
        Stream output = Document();
        int num = data.Length;
        length += num;
        position += num;
        output.Write(data, 0, num);
    }

    internal Stream Document()
    {
        return stream;
    }
}
#endif
