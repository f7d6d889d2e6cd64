/*
 * Writes a PDF dictionary object describing an EmbeddedTrueTypeFont, then has an EncodingWriter
 * built from the same context and font serialize its own output. The dictionary takes the font's
 * base name through a format string, the encoding name that the EncodingWriter reports, the number
 * 1000 and the font's family name. It ends with a nested dictionary holding a single key.
 */
using LanvoDex;

internal class NavigationActionWriter : PdfObject
{
    private EmbeddedTrueTypeFont source;
    private EncodingWriter writer;

    internal NavigationActionWriter(PdfWriterContext args0, EmbeddedTrueTypeFont args1)
        : base(args0)
    {
        source = args1;
        writer = new EncodingWriter(args0, args1);
    }

    public override void Serialize(ContentWriter value)
    {
        WriteDictionary(value);
        // The encoding output is written only after this object's dictionary is closed, so it
        // follows the object instead of sitting inside it.
        writer.Serialize(value);
    }

    private void WriteDictionary(ContentWriter value)
    {
        value.BeginObject(this);
        value.BeginDictionary();
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 13), source.GetBaseName()));
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), LanvoDex.Actions.PdfNamedAction.b("", 13));
        // The name is taken from the same writer that emits the encoding data, so this entry and
        // that output come from one source.
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), writer.GetEncodingName());
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), 1000);
        value.WriteEntry(LanvoDex.Actions.PdfNamedAction.b("", 13), source.FamilyName());
        value.WriteKey(LanvoDex.Actions.PdfNamedAction.b("", 13));
        value.BeginDictionary();
        value.WriteKey(LanvoDex.Actions.PdfNamedAction.b("", 13));
        value.EndDictionary();
        value.EndDictionary();
        value.EndObject();
    }
}
