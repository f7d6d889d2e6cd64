/*
 * Initializes the base metadata, then looks among the child entries for one named "contents",
 * compared case-insensitively, and copies that many bytes from the storage stream of the same
 * name; null comes back when no child matches.
 */
using System.IO;

/// <summary>
/// Returns the raw data of the "contents" stream of a storage.
/// </summary>
internal class ContentsExtractor : NodeFactory
{
    public override byte[] GetBytes(DirectoryEntry2 entry, AttachmentSet entries, StreamStorage storage)
    {
        base.Initialize(CreateMetadata(entry, entries, storage));
        foreach (DirectoryEntry2 child in entries)
        {
            if (string.Compare(child.GetName(), "contents", true) == 0)
            {
                byte[] data = new byte[child.Size()];
                Stream stream = storage.GetStream(child.GetName());
                // The stream is rewound first, so the copy starts at its beginning whatever
                // position an earlier reader left.
                stream.Seek(0L, SeekOrigin.Begin);
                stream.Read(data, 0, (int)child.Size());
                return data;
            }
        }
        return null;
    }

    public override ClockSource Kind
    {
        get { return ClockSource.ForContents(); }
    }

    public ContentsExtractor()
    {
    }
}
