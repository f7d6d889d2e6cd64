using System;
using System.IO;
using System.Text;

/// <summary>
/// Base class for a container of entries that are linked to each other by path.
/// </summary>
internal abstract class ResourceContainerBase
{
    private const string separator = "/";
    private const string pathtoparent = "../";
    private const string NoPath = "";
    private const string LinkEntryType = "link-table";
    private const string LinkFolder = "links/";
    private const string LinkExtension = ".links";
    private const string ListElement = "LinkTable";
    private const string ItemElement = "Link";
    private const string IdAttribute = "id";
    private const string TypeAttribute = "type";
    private const string TargetAttribute = "target";
    private const string ModeAttribute = "mode";
    private const string ExternalMode = "external";

    protected ZipWriter ParentContext;
    private EntryList _entries;
    private readonly NamedDestinationCollection _root;

    /// <summary>
    /// Gets the entries.
    /// </summary>
    /// <returns>The entries.</returns>
    public EntryList GetEntries()
    {
        return _entries;
    }

    /// <summary>
    /// Sets the entries.
    /// </summary>
    /// <param name="value">The entries.</param>
    public void SetEntries(EntryList value)
    {
        _entries = value;
    }

    /// <summary>
    /// Gets the links of the container itself.
    /// </summary>
    /// <returns>The root links.</returns>
    public NamedDestinationCollection GetRoot()
    {
        return _root;
    }

    /// <summary>
    /// Reads the link tables of all entries into their owners.
    /// </summary>
    internal void RebaseEntries()
    {
        foreach (ArchiveEntry entry in _entries)
        {
            if (entry.GetContentType() == LinkEntryType)
            {
                string owner = entry.GetPath().Replace(LinkFolder, "").Replace(LinkExtension, "");
                if (owner == separator)
                    ReadDestinations(entry, _root);
                else
                    ReadDestinations(entry, GetEntry(owner).GetDestinations());
            }
        }
    }

    /// <summary>
    /// Reads the links stored in the entry.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <param name="destinations">The collection to fill.</param>
    private static void ReadDestinations(ArchiveEntry entry, NamedDestinationCollection destinations)
    {
        XmlContentReader reader = new XmlContentReader(entry.GetStream());
        while (reader.IsStartElement(ListElement))
        {
            string element = reader.LocalName();
            if (element == ItemElement)
            {
                string id = null;
                string type = null;
                string target = null;
                bool external = false;
                while (reader.MoveToFirstNamespaceDeclaration())
                {
                    switch (reader.LocalName())
                    {
                        case IdAttribute:
                            id = reader.Value();
                            break;
                        case TypeAttribute:
                            type = reader.Value();
                            break;
                        case TargetAttribute:
                            target = reader.Value();
                            break;
                        case ModeAttribute:
                            external = reader.Value() == ExternalMode;
                            break;
                    }
                }
                destinations.Add(id, type, target, external);
            }
            else
            {
                reader.SkipElement();
            }
        }
    }

    /// <summary>
    /// Finds the entry.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>The entry, or null.</returns>
    public ArchiveEntry FindEntry(string path)
    {
        return _entries.FindByPath(path);
    }

    /// <summary>
    /// Gets the entry.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns>The entry.</returns>
    public ArchiveEntry GetEntry(string path)
    {
        ArchiveEntry result = FindEntry(path);
        if (result == null)
            throw new InvalidOperationException(string.Format("Invalid path: {0}", path));
        return result;
    }

    /// <summary>
    /// Resolves the entry linked from the given entry.
    /// </summary>
    /// <param name="parent">The parent, or null for the container.</param>
    /// <param name="target">The link target.</param>
    /// <returns>The entry, or null.</returns>
    public ArchiveEntry ResolveEntry(ArchiveEntry parent, string target)
    {
        NamedDestinationCollection destinations;
        string basePath;
        if (parent == null)
        {
            destinations = _root;
            basePath = separator;
        }
        else
        {
            destinations = parent.GetDestinations();
            basePath = parent.GetPath();
        }
        ResourceDescriptor descriptor = destinations.FindByTarget(target);
        if (descriptor == null)
            return null;
        return GetEntry(CombinePath(basePath, descriptor.Location));
    }

    /// <summary>
    /// Resolves the entry linked from the given entry.
    /// </summary>
    /// <param name="parent">The parent, or null for the container.</param>
    /// <param name="target">The link target.</param>
    /// <returns>The entry.</returns>
    public ArchiveEntry RequireEntry(ArchiveEntry parent, string target)
    {
        ArchiveEntry result = ResolveEntry(parent, target);
        if (result == null)
            throw new InvalidOperationException(string.Format("Invalid path: {0}", target));
        return result;
    }

    /// <summary>
    /// Adds an entry and links it from the parent.
    /// </summary>
    /// <param name="parent">The parent, or null for the container.</param>
    /// <param name="path">The path.</param>
    /// <param name="contentType">The content type.</param>
    /// <param name="linkType">The link type.</param>
    /// <returns>The new entry.</returns>
    public ArchiveEntry AddEntry(ArchiveEntry parent, string path, string contentType, string linkType)
    {
        string id;
        ArchiveEntry result = AddNamedEntry(parent, path, contentType, linkType, out id);
        return result;
    }

    /// <summary>
    /// Adds an entry and links it from the parent.
    /// </summary>
    /// <param name="parent">The parent, or null for the container.</param>
    /// <param name="path">The path.</param>
    /// <param name="contentType">The content type.</param>
    /// <param name="linkType">The link type.</param>
    /// <param name="id">The id of the new link.</param>
    /// <returns>The new entry.</returns>
    public ArchiveEntry AddNamedEntry(ArchiveEntry parent, string path, string contentType, string linkType, out string id)
    {
        if (parent != null)
            path = CombinePath(parent.GetPath(), path);
        ArchiveEntry entry = new ArchiveEntry(path, contentType);
        _entries.Add(entry);
        NamedDestinationCollection destinations = parent == null ? _root : parent.GetDestinations();
        id = destinations.Add(linkType, entry.GetPath(), false);
        return entry;
    }

    /// <summary>
    /// Saves the specified stream.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public virtual void WriteTo(Stream stream)
    {
        return;
    }

    /// <summary>
    /// Makes a path relative to the base path.
    /// </summary>
    /// <param name="relative">The base path.</param>
    /// <param name="path">The path.</param>
    /// <returns>The relative path.</returns>
    public static string MakeRelativePath(string relative, string path)
    {
        if (!path.StartsWith(separator))
            return path;
        int lastslash = 0;
        int len = Math.Min(relative.Length, path.Length);
        int current;
        for (current = 0; current < len; current++)
        {
            if (relative[current] == '/')
            {
                lastslash = current;
            }
            if (relative[current] != path[current])
            {
                break;
            }
        }
        int start = lastslash + 1;
        StringBuilder sb = new StringBuilder();

        for (current = start; current < relative.Length; current++)
        {
            if (relative[current] == '/')
            {
                sb.Append(pathtoparent);
            }
        }
        sb.Append(path, start, path.Length - start);
        return sb.ToString();
    }

    /// <summary>
    /// Combines the base path with a relative path.
    /// </summary>
    /// <param name="actualpath">The base path.</param>
    /// <param name="path">The path.</param>
    /// <returns>The absolute path.</returns>
    public static string CombinePath(string actualpath, string path)
    {
        if (path.StartsWith(separator))
            return path;
        if (DataUtilities.AreEqual(path, NoPath))
            return "";
        string result = GetParentPath(actualpath);
        int start = 0;
        int index;
        while ((index = path.IndexOf(pathtoparent, start)) >= start)
        {
            if (index > start)
            {
                result += path.Substring(start, index - start);
            }
            result = GetParentPath(result);
            start = index + pathtoparent.Length;
        }
        result += path.Substring(start, path.Length - start);
        return result;
    }

    /// <summary>
    /// Removes the last part of the path, keeping the slash before it.
    /// </summary>
    /// <param name="src">The source.</param>
    /// <returns>The parent path.</returns>
    private static string GetParentPath(string src)
    {
        if (!DataUtilities.IsNonEmpty(src))
            return src;
        if (src == separator)
            return src;
        int last = src.Length - 1;
        for (int i = last; i >= 0; i--)
        {
            if (src[i] == '/' && i < last)
            {
                return src.Substring(0, i + 1);
            }
        }
        return "";
    }

    protected ResourceContainerBase()
    {
        _entries = new EntryList();
        _root = new NamedDestinationCollection(separator);
    }
}
