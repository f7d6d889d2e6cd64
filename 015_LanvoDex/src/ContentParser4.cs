/*
 * Reads a content source's whole stream as ASCII text, matches a shared compiled regular
 * expression against it and wraps the found name in an ActionDescriptor. The entry method stores
 * the source, runs Prepare then ReadDescriptor, and returns the descriptor field that
 * ReadDescriptor set. PassThroughException passes through unchanged, while any other exception is
 * wrapped in a DocumentException.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using LanvoDex.General.Paper;
using LanvoDex.Actions;

internal class ContentParser4 : IHandler
{
    private SizedContentSource source;
    private ActionDescriptor descriptor;
    private static Regex pattern;

    private void Prepare()
    {
    }

    static ContentParser4()
    {
        int key = 16;
        pattern = new Regex(PdfNamedAction.b("", key), RegexOptions.Compiled);
    }

    public ContentParser4()
    {
    }

    public ActionDescriptor __n5feceb66ffc86f38d952786c(SizedContentSource A_0)
    {
        int key = 13;
        try
        {
            source = A_0;
            Prepare();
            ReadDescriptor();
            return descriptor;
        }
        catch (PassThroughException)
        {
            throw;
        }
        catch (Exception exception)
        {
            throw new DocumentException(PdfNamedAction.b("", key), exception);
        }
    }

    private void ReadDescriptor()
    {
        int key = 6;
        string name = string.Empty;
        System.IO.Stream stream = source.OpenStream();
        try
        {
            stream.Position = 0L;
            byte[] buffer = new byte[stream.Length];
            stream.Read(buffer, 0, (int)stream.Length);
            string text = Encoding.ASCII.GetString(buffer);
            MatchCollection matches = pattern.Matches(text);
            if (matches.Count > 0)
            {
                // Only the first match is used; with no match the name stays empty and a
                // descriptor is still built from it.
                name = matches[0].Groups[PdfNamedAction.b("", key)].Value;
            }
            descriptor = new ActionDescriptor(name, name, (NamedEntity)DefaultPolicy.muf(), new ActionItem(source));
        }
        finally
        {
            // Runs even when reading or matching throws; when this check is false the stream is
            // left open.
            if (source != null && source.__nef2d127de37b942baad06145())
            {
                stream.Close();
            }
        }
    }
}
