/*
 * Represents one file inside a package, holding its path, an optional content type, a content
 * stream and a PackageUri built from the path. The content stream starts as an empty MemoryStream
 * and can be replaced; SaveToFile and ToMemoryStream work on whichever stream is current.
 * ResolvePath turns a reference into a path using the PackageUri, and it hands some cases to
 * ResolveResult, which combines them with this file's path.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;

internal class ResourceFile
{
    readonly private string filePath;
    readonly private PackageUri packageUri;
    private Stream contentStream;
    private string contentType = null;

    /// <summary>
    /// A_0 is checked by Utilities.ValidateNotEmpty before being stored; A_1 may be null.
    /// </summary>
    public ResourceFile(string A_0, string A_1)
    {
        int key = 3;
        Utilities.ValidateNotEmpty(A_0, BookmarkStart.b("", key));
        filePath = A_0;
        SetContentType(A_1);
        contentStream = new MemoryStream();
        packageUri = new PackageUri(A_0);
    }

    public string FilePath()
    {
        return (this.filePath);
    }

    public string Extension()
    {
        return (System.IO.Path.GetExtension(filePath).TrimStart('.'));
    }

    public string ContentType()
    {
        return (this.contentType);
    }

    public void SetContentType(string A_0)
    {
        this.contentType = A_0;
    }

    public Stream ContentStream()
    {
        return (this.contentStream);
    }

    public void SetContentStream(Stream A_0)
    {
        this.contentStream = A_0;
    }

    public PackageUri Resolver()
    {
        return (this.packageUri);
    }

    /// <summary>
    /// The content stream is rewound before copying, so the whole content is written, and again
    /// afterwards for later readers. File.Create overwrites an existing file, and the finally
    /// closes it even if the copy throws.
    /// </summary>
    public void SaveToFile(string A_0)
    {
        Stream file = System.IO.File.Create(A_0);
        try
        {
            contentStream.Position = 0;
            Utilities.CopyStream(contentStream, file);
            contentStream.Position = 0;
        }
        finally
        {
            file.Close();
        }
    }

    /// <summary>
    /// Input failing Utilities.IsNonEmptyString, or a null resolver, gives an empty string. When
    /// aeyl() is true, aeyk() is returned, and if it starts with the BookmarkStart.b string, every
    /// occurrence of that string is removed and the result passed through PathUtil.rzp. Otherwise a
    /// path accepted by PathUtil.sac is returned as it is, and any other goes to ResolveResult.
    /// </summary>
    public string ResolvePath(string A_0)
    {
        int key = 3;
        if (!Utilities.IsNonEmptyString(A_0))
        {
            return ("");
        }

        PartUriResolver resolved = packageUri.pup(A_0);
        if (resolved == null)
        {
            return (string.Empty);
        }

        if (resolved.aeyl())
        {
            string path = resolved.aeyk();
            if (path.StartsWith(BookmarkStart.b("", key)))
            {
                path = path.Replace(BookmarkStart.b("", key), "");
                path = PathUtil.rzp(path);
            }
            return (path);
        }

        if (PathUtil.sac(resolved.aeyk()))
        {
            return (resolved.aeyk());
        }
        return (ResolveResult(resolved));
    }

    /// <summary>
    /// Throws InvalidOperationException when aeyl() is true, the case ResolvePath handles itself.
    /// Otherwise it combines this file's path with aeyk() through RelationshipPartBase.CombineUri.
    /// </summary>
    public string ResolveResult(PartUriResolver A_0)
    {
        int key = 5;
        if (A_0.aeyl())
        {
            throw new InvalidOperationException(BookmarkStart.b("", key));
        }
        return (RelationshipPartBase.CombineUri(this.filePath, A_0.aeyk()));
    }

    public MemoryStream ToMemoryStream()
    {
        return (Utilities.ToMemoryStream(this.contentStream));
    }
}
