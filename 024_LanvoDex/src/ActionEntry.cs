/*
 * Holds an archive path, a free comment, a replaceable content stream and a ZipArchiveReader
 * opened on that path, and resolves named entries of the archive to target strings.
 * ResolveEntryName looks a name up through the reader. It returns external targets as they are, or
 * with one prefix removed and then normalized. It returns rooted targets unchanged and passes the
 * rest to ResolveEntryPath, which resolves them against the archive path. Save copies the content
 * into a file and then closes the stream, so ContentStream must be given a new stream before the
 * content is used again.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ActionEntry
{
    private readonly String _archivePath;
    private readonly ZipArchiveReader _reader;
    private Stream _contentStream;
    private String _comment;

    public ActionEntry(String archivePath, String comment)
    {
        // Rejects a null or empty path before the reader is built from it.
        CommonHelper.CheckNotNullOrEmpty(archivePath, PdfNamedAction.b("", 8));
        _archivePath = archivePath;
        Comment = comment;
        // Content starts as an empty memory stream; callers replace or fill it through
        // ContentStream.
        _contentStream = new MemoryStream();
        _reader = new ZipArchiveReader(archivePath);
    }


    /// <summary>
    ///   The path of the archive this entry belongs to.
    /// </summary>
    public String ArchivePath
    {
        get { return _archivePath; }
    }


    /// <summary>
    ///   The extension of the archive path, without the leading dot.
    /// </summary>
    public String Extension
    {
        // For example "book.zip" gives ".zip", which trims to "zip"; a path without an extension
        // gives an empty string.
        get { return Path.GetExtension(_archivePath).TrimStart(new char[] { '.' }); }
    }


    public String Comment
    {
        get { return _comment; }
        set { _comment = value; }
    }


    public Stream ContentStream
    {
        get { return _contentStream; }
        set { _contentStream = value; }
    }


    public ZipArchiveReader Reader
    {
        get { return _reader; }
    }


    /// <summary>
    ///   Writes the content to the given file and closes the content stream.
    /// </summary>
    public void Save(String fileName)
    {
        using (Stream file = File.Create(fileName))
        {
            try
            {
                // Rewinds first so the whole content is written, whatever position earlier reads
                // left behind.
                _contentStream.Position = 0L;
                CommonHelper.CopyStream(_contentStream, file);
                _contentStream.Position = 0L;
            }
            finally
            {
                // Runs even when the copy fails, so after any Save this stream is closed and later
                // reads or CopyContent calls need a new stream.
                _contentStream.Close();
            }
        }
    }


    public String ResolveEntryName(String name)
    {
        // A missing name and an unknown entry both yield an empty string rather than null.
        if (!CommonHelper.HasValue(name))
        {
            return "";
        }

        FontDataReader2 entry = _reader.GetEntry(name);
        if (entry == null)
        {
            return "";
        }

        if (entry.IsExternal)
        {
            String target = entry.Target;
            if (target.StartsWith(PdfNamedAction.b("", 7)))
            {
                // Replace removes every occurrence of the prefix, not only the leading one.
                target = target.Replace(PdfNamedAction.b("", 7), "");
                target = DestinationHelper.Normalize(target);
            }
            return target;
        }

        if (DestinationHelper.IsRooted(entry.Target))
        {
            return entry.Target;
        }

        // Only internal, non-rooted targets get here, so the external check in ResolveEntryPath
        // does not throw on this path.
        return ResolveEntryPath(entry);
    }


    public String ResolveEntryPath(FontDataReader2 entry)
    {
        if (entry.IsExternal)
        {
            // External targets have no path relative to the archive, so resolving one is refused.
            throw new InvalidOperationException(PdfNamedAction.b("", 4));
        }
        return PackageBase.ResolvePath(_archivePath, entry.Target);
    }


    /// <summary>
    ///   Returns a copy of the content in a new memory stream.
    /// </summary>
    public MemoryStream CopyContent()
    {
        return CommonHelper.ToMemoryStream(_contentStream);
    }
}
