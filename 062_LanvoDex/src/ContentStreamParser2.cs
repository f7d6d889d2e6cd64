internal partial class ContentStreamParser2 : IFontLoader
{
    private ResourceFile resourceFile;

    public ContentStreamParser2()
    {
    }

    /// <summary>
    /// Builds a font face from the first entry of source.ᜅ() by creating a FontBase2 and letting
    /// ReadFont replace it with the writer's result.
    /// </summary>
    public IFontFace Load(spr᫃ source)
    {
        try
        {
            resourceFile = source.ᜅ()[0];

            dfe = new FontBase2(source);

            ReadFont();
        }
        catch (System.IO.EndOfStreamException ex)
        {
            // With Tolerant strictness a truncated stream is swallowed, and whatever dfe holds at
            // that point is returned.
            if (ParserOptions.ᜀ().ᜂ() != ParserOptions.ParsingStrictness.Tolerant)
            {
                throw new spr᷅(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), ex);
            }
        }
        catch (ParseAbortException)
        {
            // ParseAbortException passes through unwrapped, while any other exception is wrapped
            // in spr᷅.
            throw;
        }
        catch (System.Exception ex)
        {
            throw new spr᷅(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), ex);
        }
        return dfe;
    }

    public IFontFace LoadWithOptions(spr᫃ source, BigEndianReader reader)
    {
        return null;
    }

    private void ReadFont()
    {
        SubStreamReader reader = new SubStreamReader(resourceFile.Source(), resourceFile.Source().ᜄ());
        try
        {
            DocumentWriter writer = new DocumentWriter(reader, dfe);

            // The face returned by Write replaces the FontBase2 that Load created.
            dfe = writer.Write();
        }
        finally
        {
            // Disposal is in finally, so the reader is released even when Write throws.
            if (reader != null)
                ((System.IDisposable)reader).Dispose();
        }
    }
}
