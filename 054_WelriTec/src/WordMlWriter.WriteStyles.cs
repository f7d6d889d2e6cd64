// Written from its callers (the WordML writer WordMlWriter): WriteDocument writes the styles part
// between the lists and the OLE data (WriteStyles in both twins WordMlWriter.2/.3, ᜄ() in this rendering); the element
// writers it runs are this rendering's WriteLatentStyles and WriteStyle, which nothing else calls.
using WelriTec;
using WelriTec.Documents;

internal partial class WordMlWriter
{
    /// <summary>
    /// Writes the styles element: the latent styles, then every style of the document.
    /// </summary>
    private void WriteStyles()
    {
        writer.ᜊ(BookmarkStart.b("", 15));
        WriteLatentStyles();
        foreach (Style style in document.Styles)
        {
            WriteStyle(style);
        }
        writer.ᜐ();
    }
}
