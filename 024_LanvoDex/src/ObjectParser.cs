/*
 * Builds a FontBase2 parser over a TokenReader with four registered handlers. As each handler
 * object reaches WriteObject, its results are recorded in Document.Config as ParsedItem entries.
 * Reset swaps in a fresh ConfigHolder and clears Payload before resetting the base state.
 * ReadEntries locates the first section from position 0 and then its start delimiter.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects;

using LanvoDex.Actions;

internal class ObjectParser : FontBase2
{
    public ObjectParser(TokenReader reader) : base(reader, null)
    {
        int num = 6;
        // Each handler shares the same reader and this parser instance.
        Register( new ObjectHandler []
        {
            new ReferenceHandler(reader, this),
            new DictionaryHandler(reader, this),
            new ContentHandler(reader, this),
            new ValueHandler(reader, this)
        });
        // Both delimiter lists hold one entry, the ASCII bytes of a string from PdfNamedAction.b.
        startSectionDelimiters = new byte[][]
        {
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
        };
        endSectionDelimiters = new byte[][]
        {
            Encoding.ASCII.GetBytes(PdfNamedAction.b("", num))
        };
    }

    public byte[] Payload
    {
        get
        {
            return _temp;
        }
        set
        {
            _temp = value;
        }
    }

    public ConfigHolder Document
    {
        get
        {
            return _result;
        }
        set
        {
            _result = value;
        }
    }

    public void ReadEntries()
    {
        byte[] section;
        int position;
        int start;
        // With no section from position 0, nothing further is searched.
        if (!FindNextSection(0, out section, out position))
        {
            return;
        }
        // The start delimiter search begins at the position where the section was found.
        base.FindStartSectionDelimiter(position, out start);
    }

    public override void Reset()
    {
        // Replace the holder before base.Reset, so later writes go into the new Config.
        Document = new ConfigHolder();
        Payload = null;
        base.Reset();
    }

    protected override void ProcessState(int count)
    {
        base.ProcessState(count);
    }

    public override void WriteObject(object value)
    {
        // Every item added below gets its Name from this same call.
        int num = 18;
        ValueHandler valueHandler;
        ReferenceHandler referenceHandler;
        ContentHandler contentHandler;
        DictionaryHandler dictionaryHandler;
        // The type checks run in order and only the first match adds items. A value that matches
        // no handler adds nothing, but it still reaches base.WriteObject.
        if ((valueHandler = value as ValueHandler) != null)
        {
            // A ValueHandler's value is added as is, while the other handlers are wrapped in a
            // ParsedItem of kind Dictionary.
            Document.Config.Add(valueHandler.GetValue());
        }
        else if ((referenceHandler = value as ReferenceHandler) != null)
        {
            var a = new ParsedItem();
            a.Name = PdfNamedAction.b("", num);
            a.Value = referenceHandler.GetReference();
            a.Kind = ObjectTypeEnum.Dictionary;
            Document.Config.Add(a);
        }
        else if ((contentHandler = value as ContentHandler) != null)
        {
            var b = new ParsedItem();
            b.Name = PdfNamedAction.b("", num);
            b.Value = contentHandler.GetContent();
            b.Kind = ObjectTypeEnum.Dictionary;
            Document.Config.Add(b);
        }
        else if ((dictionaryHandler = value as DictionaryHandler) != null)
        {
            // A dictionary handler adds two items, first its key and then its value, so they stay
            // adjacent in Config.
            var a3 = new ParsedItem();
            a3.Name = PdfNamedAction.b("", num);
            a3.Value = dictionaryHandler.GetKey();
            a3.Kind = ObjectTypeEnum.Dictionary;
            Document.Config.Add(a3);
            var a4 = new ParsedItem();
            a4.Name = PdfNamedAction.b("", num);
            a4.Value = dictionaryHandler.GetValue();
            a4.Kind = ObjectTypeEnum.Dictionary;
            Document.Config.Add(a4);
        }
        base.WriteObject(value);
    }

    private byte[] _temp;
    private ConfigHolder _result;
}
