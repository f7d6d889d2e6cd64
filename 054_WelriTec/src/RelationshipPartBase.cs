/*
 * Base for package parts that keep a collection of resource files and a relationship table rooted
 * at a base URI. AddRelationshipAndGetId turns a path into an absolute one from the source file,
 * stores the new file and registers the relationship on the source's resolver, or on the base URI
 * when there is no source. Lookups send relative URIs through a resolver and CombineUri, and the
 * Required variants throw when the part is absent. LoadRelationships parses sheet entries from the
 * stored files into resolvers. The static helpers treat "/" as the separator and "../" as one step
 * up.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal abstract class RelationshipPartBase
{
    private const string PathSeparator = "/";
    private const string ParentDirectory = "../";
    protected PackageRoot OwnerPackage;
    private RelationshipCollection relationships;
    private readonly PackageUri baseUri;

    public RelationshipCollection Relationships
    {
        get { return relationships; }
        set { relationships = value; }
    }

    public PackageUri BaseUri => baseUri;

    /// <summary>
    /// Only files whose Extension is "/" are parsed. Quotes are stripped from the path, and "/"
    /// targets the base URI. Any other path must name a stored file whose resolver receives the
    /// entries, or GetRequiredRelationship throws.
    /// </summary>
    internal void LoadRelationships()
    {
        foreach (ResourceFile part in ((IEnumerable)relationships))
        {
            if (part.Extension == "/")
            {
                string input = part.FilePath.Replace("'", "").Replace("\"", "");
                if (input == "/")
                    ReadSheetEntries(part, baseUri);
                else
                    ReadSheetEntries(part, GetRequiredRelationship(input).Resolver);
            }
        }
    }

    /// <summary>
    /// Elements other than "worksheet" are skipped. Each worksheet adds one entry to target even
    /// when attributes are missing, so absent values arrive as null.
    /// </summary>
    private static void ReadSheetEntries(ResourceFile part, PackageUri target)
    {
        string sheetId = null, name = null, file = null;
        bool hidden = false;
        ContentReaderBase reader = new ContentReaderBase(part.ContentStream);
        while (reader.jht("sheet"))
        {
            string elementName = reader.jhl;
            if (elementName != "worksheet")
            {
                reader.jht();
                continue;
            }

            // Reset for each element so that an entry lacking an attribute gets null or false
            // rather than the previous sheet's value.
            sheetId = null;
            name = null;
            file = null;
            hidden = false;
            while (reader.jhw())
            {
                string attributeName = reader.jhl;
                if (attributeName == null)
                    continue;

                if (attributeName == "sheetId")
                    sheetId = reader.jhn;
                else if (attributeName == "name")
                    name = reader.jhn;
                else if (attributeName == "http://schemas.openxmlformats.org/officeDocument/2006/relationships")
                    file = reader.jhn;
                else if (attributeName == "hidden")
                    hidden = reader.jhn == "hidden";
            }

            target.Add(sheetId, name, file, hidden);
        }
    }

    public ResourceFile GetRelationship(string uri) => relationships.adge(uri);

    /// <exception cref="T:System.InvalidOperationException">Part identified by <paramref name="uri"/> is not found.</exception>
    public ResourceFile GetRequiredRelationship(string uri)
    {
        ResourceFile part = GetRelationship(uri);
        if (part != null)
            return part;
        throw new InvalidOperationException(string.Format("Part not found: {0}", uri));
    }

    /// <summary>
    /// A null source means the package root, using the base URI and "/" as the starting path. A
    /// null resolution returns null, but a resolved path that names no stored file throws.
    /// </summary>
    public ResourceFile ResolveRelatedRelationship(ResourceFile source, string relativeUri)
    {
        PackageUri resolver;
        string sourcePath;
        if (source != null)
        {
            resolver = source.Resolver;
            sourcePath = source.FilePath;
        }
        else
        {
            resolver = baseUri;
            sourcePath = "/";
        }

        PartUriResolver result = resolver.puq(relativeUri);
        return result == null ? null : GetRequiredRelationship(CombineUri(sourcePath, result.aeyk));
    }

    public ResourceFile GetRequiredRelatedRelationship(ResourceFile source, string relativeUri)
    {
        return ResolveRelatedRelationship(source, relativeUri) ?? throw new InvalidOperationException(string.Format("Part not found: {0}", relativeUri));
    }

    public ResourceFile AddRelationship(
        ResourceFile source,
        string path,
        string contentType,
        string relationshipType)
    {
        string id;
        return AddRelationshipAndGetId(source, path, contentType, relationshipType, out id);
    }

    /// <summary>
    /// With a source, path is taken as relative to the source's FilePath. Without one, it is used
    /// unchanged.
    /// </summary>
    public ResourceFile AddRelationshipAndGetId(
        ResourceFile source,
        string path,
        string contentType,
        string relationshipType,
        out string id)
    {
        string fullPath = path;
        if (source != null)
            fullPath = CombineUri(source.FilePath, path);
        ResourceFile part = new ResourceFile(fullPath, contentType);
        relationships.Add(part);
        id = (source != null ? source.Resolver : baseUri).Add(relationshipType, part.FilePath, false);
        return part;
    }

    public virtual void SaveContent(Stream stream)
    {
    }

    /// <summary>
    /// Gets the path of a URI relative to a base URI.
    /// </summary>
    /// <param name="basePath">Base URI/path.</param>
    /// <param name="path">Full URI or path.</param>
    /// <returns>Resulting relative path.</returns>
    public static string GetRelativeUri(string basePath, string path)
    {
        // Paths not starting with "/" come back unchanged. For example, base
        // "/xl/worksheets/sheet1.xml" and path "/xl/media/image1.png" first differ at index 4,
        // with the last shared '/' at 3. One '/' remains in the base after that point, so the
        // result is "../media/image1.png".
        if (!path.StartsWith("/"))
            return path;

        int lastSeparator = 0;
        int length = Math.Min(basePath.Length, path.Length);
        for (int index = 0; index < length; ++index)
        {
            // The separator is recorded before the mismatch test, so a '/' at the first differing
            // index still counts.
            if (basePath[index] == '/')
                lastSeparator = index;
            if (basePath[index] != path[index])
                break;
        }

        int startIndex = lastSeparator + 1;
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = startIndex; index < basePath.Length; ++index)
        {
            if (basePath[index] == '/')
                stringBuilder.Append("../");
        }

        stringBuilder.Append(path, startIndex, path.Length - startIndex);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Resolves a URI relative to another URI into a full absolute URI.
    /// </summary>
    /// <param name="fullUri">Base URI/path.</param>
    /// <param name="localUri">URI or path relative to base URI.</param>
    /// <returns>Resulting full path.</returns>
    public static string CombineUri(string fullUri, string localUri)
    {
        if (localUri.StartsWith("/"))
            return localUri;
        if (Utilities.IsSameValue(localUri, "/"))
            return "";

        string result = GetParentPath(fullUri);
        int startIndex = 0;
        while (true)
        {
            int index = localUri.IndexOf("../", startIndex);
            // IndexOf returns -1 when no further "../" exists, which ends the loop by appending
            // the remainder.
            if (index < startIndex)
            {
                result += localUri.Substring(startIndex, localUri.Length - startIndex);
                return result;
            }

            if (index > startIndex)
                result += localUri.Substring(startIndex, index - startIndex);
            result = GetParentPath(result);
            startIndex = index + "../".Length;
        }
    }

    /// <summary>
    /// Returns the prefix through the last '/' that is not the final character, so a trailing slash
    /// climbs one level: "/xl/" gives "/". A path with no such slash gives "".
    /// </summary>
    private static string GetParentPath(string path)
    {
        if (!Utilities.IsNonEmptyString(path))
            return path;
        if (path == "/")
            return path;

        int last = path.Length - 1;
        for (int index = last; index >= 0; --index)
        {
            if (path[index] == '/' && index < last)
                return path.Substring(0, index + 1);
        }

        return "";
    }

    /// <summary>
    /// Starts with an empty collection and a base URI built from an empty string. OwnerPackage is
    /// not set here.
    /// </summary>
    protected RelationshipPartBase()
    {
        relationships = new RelationshipCollection();
        baseUri = new PackageUri("");
    }
}
