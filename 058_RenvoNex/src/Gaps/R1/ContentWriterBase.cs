// The .msg embedded-object formatter base (the handler that turns an OLE object's storage into the object's data bytes, its
// document format and its name), declared in no copy under this name; written from its subclasses ContentsWriter and
// ContentsReader (GetFormat, GetContents, Prepare(entry, items, storage) -> name, Prepare(name)) and its caller KeyedSegment
// (INamed: Serialize, Header, Label), with the body of its twin OleObjectEmbedder (the same base on the ArchiveEntry/
// StreamStorage rendering: PathPattern, FindEmbeddedName = Prepare, BuildStorage = GetContents, Options = GetFormat,
// DisplayName = Label, LastResult = Prepare(name)). The twin's generic format DocumentFormat.Ole() is in no copy; this
// rendering's DocumentFormat has None for an object of no known document format.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;

internal class ContentWriterBase : INamed
{
    private static readonly char[] separators = new char[1] { '\\' };

    private string displayName;

    public virtual string PathPattern()
    {
        return "\\\\(.*?)\\.(ppt|pptx|doc|docx|xls|xlsx)";
    }

    private string RemoveNullChars(string text)
    {
        StringBuilder stringBuilder = new StringBuilder(100);
        for (int i = 0; i < text.Length; i++)
        {
            char value = text[i];
            if (value != '\0')
            {
                stringBuilder.Append(value);
            }
        }
        return stringBuilder.ToString();
    }

    // The object's name: the last path part of the linked file named in the "\u0002OlePres000" presentation stream, or
    // the current name when there is no such stream.
    public virtual string Prepare(EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
    {
        IEnumerator enumerator = items.GetEnumerator();
        while (enumerator.MoveNext())
        {
            EntryDescriptor item = (EntryDescriptor)enumerator.Current;
            if (string.Compare(item.GetName(), "\u0002OlePres000", true) != 0)
            {
                continue;
            }
            byte[] buffer = new byte[item.Size()];
            Stream stream = storage.GetStream(item.GetName());
            stream.Seek(0L, SeekOrigin.Begin);
            stream.Read(buffer, 0, (int)item.Size());
            string text = Encoding.Unicode.GetString(buffer);
            if (text != null && text.Length > 0)
            {
                text = RemoveNullChars(text);
            }
            MatchCollection matchCollection = Regex.Matches(text, PathPattern());
            if (matchCollection.Count <= 0 || matchCollection[0].Value == null || matchCollection[0].Value.Length <= 0)
            {
                return null;
            }
            string[] parts = matchCollection[0].Value.Split(separators);
            if (parts == null || parts.Length <= 0)
            {
                return null;
            }
            return parts[parts.Length - 1];
        }
        return Label;
    }

    // The object's data: its whole storage saved as a compound document.
    public virtual byte[] GetContents(EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
    {
        Prepare(Prepare(entry, items, storage));
        CompoundDocument document = new CompoundDocument(storage);
        using (MemoryStream memoryStream = new MemoryStream())
        {
            document.Save(memoryStream);
            return memoryStream.ToArray();
        }
    }

    public virtual DocumentFormat GetFormat()
    {
        return DocumentFormat.None;
    }

    public virtual string Label
    {
        get { return displayName; }
    }

    public virtual void Prepare(string value)
    {
        displayName = value;
    }

    byte[] INamed.Serialize(EntryDescriptor entry, ItemCollection items, CompoundStorage storage)
    {
        return GetContents(entry, items, storage);
    }

    DocumentFormat INamed.Header()
    {
        return GetFormat();
    }
}
