using System ;
using System. Collections;
using System . IO;

using LanvoDex.Actions;

internal class SourceFactory : IBookmarkFinder
{
    public SourceFactory() : base()
    {
    }

    public Bookmark __n5feceb66ffc86f38d952786c(string path)
    {
        if (Directory.Exists(path))
        {
            return new DirectoryStore(path);
        }
        if (File.Exists(path))
        {
            string extension = Path.GetExtension(path)
                .ToLower()
                .TrimStart(new char[]
                {
                    '.'
                });
            if (extension == SharedServices.TrueTypeKind().Extension())
            {
                return new TableEntryLoader(new FileSource(path));
            }
        }
        throw new ParseException(string.Format(PdfNamedAction.b("", 9), path));
    }
}
