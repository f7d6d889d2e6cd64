/*
 * Picks a concrete writer from the runtime type of a font object through Create, which stores the
 * font and target stream in protected fields that each Process implementation reads when writing
 * output.
 */
using System.IO;

internal abstract class FontSubsetWriter
{
    protected Brush2 Context;

    protected Stream Stream;

    public abstract void Process();

    public static FontSubsetWriter Create(Brush2 font, Stream stream)
    {
        FontSubsetWriter writer;
        // Checks run in order, so the first matching type wins; a font matching none of them
        // throws FontParseException.
        if (font is CmapTable3)
        {
            writer = new TableDirectory();
        }
        else if (font is sprᜳ)
        {
            writer = new TrueTypeFontWriter();
        }
        else if (font is FontCore)
        {
            writer = new sprẮ();
        }
        else if (font is FontInstance)
        {
            writer = new ArchiveEntryReader();
        }
        else
        {
            throw new FontParseException(LanvoDex.Actions.PdfNamedAction.DecodeString("attACVAT5\u007fЁԇ؉܋܍AD䌏兑嘓\u061b༕ᄗሙኛጝ᤟ᨡᬣᰥHJK仯ⴱ⸳㼵㜷㴹㌻㰽㴿㄁䌃䘅M愇䀉氋ᨍए", 6));
        }
        writer.Context = font;
        writer.Stream = stream;
        return writer;
    }

    protected FontSubsetWriter()
    {
    }
}
