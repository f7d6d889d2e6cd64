/*
 * Opens a stream for a request path by dropping its first character and walking storages from the
 * compound file's storage, one slash-separated segment at a time. For example, "/a/b/c" opens
 * storage a, then b, then stream c.
 */
using System;
using System.IO;

class CompoundStoragePartResolver : IPartResolver
{
    private const char PathSeparator = '/';
    private readonly CompoundFile2 compoundFile;

    internal CompoundStoragePartResolver(CompoundFile2 compoundFile)
    {
        this.compoundFile = compoundFile;
    }

    public Stream OpenStream(PathRequest request)
    {
        string path = request.ᜁ().Substring(1);
        CompoundStorage storage = compoundFile.ᜃ();

        // The test is "> 0", so a remainder that starts with a separator ends the walk and is
        // passed whole to ᜂ.
        while (path.IndexOf(PathSeparator) > 0)
        {
            int index = path.IndexOf(PathSeparator);
            storage = storage.ᜀ(path.Substring(0, index));
            path = path.Substring(index + 1);
        }

        return storage.ᜂ(path);
    }
}
