/*
 * Resolves a part URI to a stream in a document part's storage by walking slash-separated folders
 * down from the part's root container.
 */
using System.IO;

internal class DocumentPartStreamAction : IStreamAction
{
    private const char PathSeparator = '/';
    private readonly DocumentPart part;

    internal DocumentPartStreamAction(DocumentPart part)
    {
        this.part = part;
    }

    public Stream GetStream(PartUri uri)
    {
        string path = uri.ᜁ().Substring(1);
        StreamContainer container = this.part.ᜃ();
        // Drops the URI's first character, then descends one sub-collection per segment: "a/b/c"
        // opens a, then b, and requires stream c; a slash at position zero ends the loop.
        while (path.IndexOf(PathSeparator) > 0)
        {
            int index = path.IndexOf(PathSeparator);
            container = container.GetSubCollection(path.Substring(0, index));
            path = path.Substring(index + 1);
        }
        return container.RequireStream(path);
    }
}
