using System;
using WelriTec;
using System.Collections;

internal class ArchiveTreeWriter
{
    private ArchiveTreeWriter() { }
    public static void CollectEntries(ArchiveFolder folder, bool flag)
    {
        WriteEntryList(folder, folder.jkn(), "", flag);
        // Matching files are copied into a separate list first because WriteEntryList adds to jkl,
        // so the second loop never enumerates jkl while it grows, and list files added in that
        // loop are not revisited.
        ArrayList filesWithEntries = new ArrayList();
        IEnumerator enumerator = folder.jkl().GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ResourceFile file = (ResourceFile)enumerator.Current;

                // A file with an empty Resolver gets no list.
                if (file.Resolver.Count <= 0)
                {
                    continue;
                }

                filesWithEntries.Add(file);
            }
        }

        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        IEnumerator enumerator2 = filesWithEntries.GetEnumerator();

        try
        {
            while (enumerator2.MoveNext())
            {
                ResourceFile file = (ResourceFile)enumerator2.Current;

                // Each list is written at the path of the file whose entries it holds.
                WriteEntryList(folder, file.Resolver, file.Path, flag);
            }
        }
        finally
        {
            IDisposable disposable2 = enumerator2 as IDisposable;

            if (disposable2 != null)
            {
                disposable2.Dispose();
            }
        }
    }
    /// <summary>
    /// Writes the given entries as one list file, placed at path, and adds that file to the
    /// folder's jkl collection.
    /// </summary>
    private static void WriteEntryList(ArchiveFolder folder, BookmarkCollection entries, string path, bool flag)
    {
        // Splitting and rejoining gives back path with a leading slash ensured: "a/b.txt" yields
        // directory "a/" and name "b.txt", so "/a/b.txt"; "/x" stays "/x"; an empty path becomes
        // "/".
        int slashIndex = path.LastIndexOf('/');
        string directory = path.Substring(0, slashIndex + 1);
        string fileName = path.Substring(slashIndex + 1);

        string listPath = String.Format("{0}{1}{2}", directory.StartsWith("/") ? "" : "/", directory, fileName);
        ResourceFile listFile = new ResourceFile(listPath, "");
        ArchiveStreamWriter writer = new ArchiveStreamWriter(listFile.Content, flag);
        writer.jhl("");
        writer.jhs("", "");
        IEnumerator enumerator = entries.GetEnumerator();

        try
        {
            while (enumerator.MoveNext())
            {
                ArchiveItem item = (ArchiveItem)enumerator.Current;
                // Each item is written as one group between jhn and jho, with a fourth value only
                // when aexo returns true.
                writer.jhn("");
                writer.jhs("", item.aexl());
                writer.jhs("", item.aexm());
                writer.jhs("", item.aexn());

                if (item.aexo())
                {
                    writer.jhs("", "");
                }

                writer.jho();
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;

            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        // The list file is added to the folder only after the writer finishes.
        writer.jhm();
        folder.jkl().Add(listFile);
    }
}
