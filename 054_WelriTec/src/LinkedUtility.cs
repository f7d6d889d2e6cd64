/*
 * Turns a part URI into a stream by walking a compound storage tree. The first character of the
 * path is dropped, each segment before a '/' selects a child storage, and the last segment is
 * resolved in the storage reached.
 */
using System;
using System.IO;

internal class LinkedUtility : IPartResolver
{
    private const char PathSeparator = '/';
    private readonly DocumentContext2 context;

    internal LinkedUtility(DocumentContext2 context)
    {
        this.context = context;
    }

    public Stream GetPartStream(PartUri partUri)
    {
        string text = partUri.GetPath().Substring(1);
        CompoundStorage storage = this.context.GetRootStorage();
        // For example, "a/b/c" opens child a, then child b, then resolves c; a slash at position
        // zero ends the walk early.
        while (text.IndexOf(PathSeparator) > 0)
        {
            int num = text.IndexOf(PathSeparator);
            storage = storage.GetChild(text.Substring(0, num));
            text = text.Substring(num + 1);
        }
        return storage.Resolve(text);
    }
}
