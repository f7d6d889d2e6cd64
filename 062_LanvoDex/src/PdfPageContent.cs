/*
 * Writes a font dictionary object followed by the embedded font data from an EmbeddedFontWriter
 * built from the same font in the constructor. Write emits the dictionary, which includes that
 * writer's resource key, before the writer's own output.
 */
using LanvoDex.Actions;

internal class PdfPageContent : PdfObject2
{
	private sprᶄ font;

	private EmbeddedFontWriter fontWriter;

	internal PdfPageContent(FontContext2 context, sprᶄ font) : base(context)
	{
		this.font = font;
		this.fontWriter = new EmbeddedFontWriter(context, font);
	}

	public override void Write(CrossReferenceWriter writer)
	{
		this.WriteDictionary(writer);
		this.fontWriter.Write(writer);
	}

	private void WriteDictionary(CrossReferenceWriter writer)
	{
		int num = 5;
		writer.RecordObjectOffset(this);
		writer.WriteDelimiter();
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		// The font's DisplayName passes through a format string before being written as the value.
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), string.Format(PdfNamedAction.DecryptString("", num), this.font.DisplayName));
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), PdfNamedAction.DecryptString("", num));
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), this.fontWriter.get_ResourceKey());
		// The fixed value 1000 is written for every font, while the subtype comes straight from
		// the font.
		writer.WriteInteger(PdfNamedAction.DecryptString("", num), 1000);
		writer.WriteKeyValue(PdfNamedAction.DecryptString("", num), this.font.FontSubtype);
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteDelimiter();
		writer.WriteRaw(PdfNamedAction.DecryptString("", num));
		writer.WriteSeparator();
		writer.WriteSeparator();
		writer.WriteXrefHeader();
	}
}
