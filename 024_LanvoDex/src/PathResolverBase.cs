/*
 * Keeps a collection of path-addressed entries and a root name table, and resolves names to
 * entries by combining relative targets with a source path. ResolveEntries needs Entries to be
 * filled first: it reads each entry's content and adds every "D" element to a name table, either
 * the root's or the one of the entry found under that entry's own path. ResolvePath and
 * ResolveRequired look a name up in the source's table (or the root's), combine its target with
 * the source path and fetch that entry. AddEntry creates an entry and records a relation to it in
 * the same kind of table. CombinePath and GetRelativePath convert between relative and absolute
 * slash-separated paths.
 */
using System;
using System.IO;
using System.Text;

internal abstract class PathResolverBase
{
    private const string Separator = "/";

    /// <summary>
    /// CombinePath climbs one directory for each occurrence, and GetRelativePath emits one for each
    /// directory left in the base path.
    /// </summary>
    private const string ParentSegment = "../";

    protected spr2573 Context;

    private spr2789 entries;

    /// <summary>
    /// Name table used whenever no source entry is given; it is created with "/".
    /// </summary>
    private readonly spr414 root;

    public spr2789 Entries
    {
        get
        {
            return entries;
        }
        set
        {
            entries = value;
        }
    }

    /// <summary>
    ///  Gets the names.
    /// </summary>
    /// <value>The names.</value>
    public spr414 Root
    {
        get
        {
            return root;
        }
    }

    /// <summary>
    /// GetEntry throws if an entry's table has to come from a path that no entry holds.
    /// </summary>
    internal void ResolveEntries()
    {
        string path;
        foreach (spr4079 entry in entries)
        {
            path = entry.aqfp();
            // The root path "/" is looked up as the empty string.
            if (path == "/")
            {
                path = string.Empty;
            }
            if (entry.aqfq() == "/")
            {
                RegisterNames(entry, GetEntry(path).aqfu());
            }
            else
            {
                RegisterNames(entry, root);
            }
        }
    }

    private static void RegisterNames(spr4079 entry, spr414 names)
    {
        ActionContext reader = new ActionContext(entry.aqfs());
        while (reader.oby("Right"))
        {
            // Elements other than "D" are skipped whole, with none of their attributes read.
            if (reader.obt() != "D")
            {
                reader.__n4fc82b26aecb47d2868c4efb();
                continue;
            }
            string id = null;
            string type = null;
            string target = null;
            bool isOpen = false;
            while (reader.occ())
            {
                string attribute = reader.obt();
                if (attribute == null)
                {
                    continue;
                }
                if (attribute == "D")
                {
                    id = reader.obv();
                }
                else if (attribute == "CatalogPage")
                {
                    type = reader.obv();
                }
                else if (attribute == "Document")
                {
                    target = reader.obv();
                }
                else if (attribute == "Open")
                {
                    // Only the exact value "Open" sets the flag; any other value leaves it false.
                    isOpen = (reader.obv() == "Open");
                }
            }
            // Attributes that are missing stay null and are passed on as such.
            names.Add(id, type, target, isOpen);
        }
    }

    public spr4079 FindEntry(string path)
    {
        return entries.aiyv(path);
    }

    public spr4079 GetEntry(string path)
    {
        spr4079 entry = FindEntry(path);
        if (entry == null)
        {
            throw new InvalidOperationException(string.Format("(The specified path was not found: {0}", path));
        }
        return entry;
    }

    /// <summary>
    /// Returns null when the name is unknown, but throws when the name's target combines to a path
    /// that no entry holds.
    /// </summary>
    public spr4079 ResolvePath(spr4079 source, string name)
    {
        spr414 names = null;
        string basePath = null;
        if (source != null)
        {
            names = source.aqfu();
            basePath = source.aqfp();
        }
        else
        {
            names = root;
            // With no source, relative targets are resolved against "/".
            basePath = "/";
        }
        spr824 item = names.aerr(name);
        if (item == null)
        {
            return null;
        }
        string fullPath = CombinePath(basePath, item.alcp());
        return GetEntry(fullPath);
    }

    public spr4079 ResolveRequired(spr4079 source, string name)
    {
        spr4079 entry = ResolvePath(source, name);
        if (entry == null)
        {
            throw new InvalidOperationException(string.Format("(The specified path was not found: {0}", name));
        }
        return entry;
    }

    public spr4079 AddEntry(spr4079 source, string path, string contentType, string relationType)
    {
        return AddEntryWithKey(source, path, contentType, relationType, out var _);
    }

    /// <summary>
    /// The key is whatever the name table's Add returns for the new relation.
    /// </summary>
    public spr4079 AddEntryWithKey(spr4079 source, string path, string contentType, string relationType, out string key)
    {
        if (source != null)
        {
            // The path is combined before the entry is created, so the entry and its relation
            // store the combined path.
            path = CombinePath(source.aqfp(), path);
        }
        spr4079 entry = new spr4079(path, contentType);
        entries.Add(entry);
        spr414 names;
        if (source != null)
        {
            names = source.aqfu();
        }
        else
        {
            names = root;
        }
        key = names.Add(relationType, entry.aqfp(), false);
        return entry;
    }

    public virtual void LoadStream(Stream stream)
    {
    }

    /// <summary>
    ///  Gets the relative.
    /// </summary>
    /// <param name="basePath">The base path.</param>
    /// <param name="path">The path.</param>
    /// <returns />
    public static string GetRelativePath(string basePath, string path)
    {
        // A relative path is returned unchanged.
        if (!path.StartsWith("/"))
        {
            return path;
        }
        int lastSeparator = 0;
        int length = Math.Min(basePath.Length, path.Length);
        int index = 0;
        while (index < length)
        {
            if (basePath[index] == '/')
            {
                lastSeparator = index;
            }
            if (basePath[index] != path[index])
            {
                break;
            }
            index++;
        }
        // For "/a/b/c.xml" and "/a/d/e.xml" the last shared '/' is at index 2, so start is 3.
        // "b/c.xml" holds one '/', which gives "../", and with "d/e.xml" appended the result is
        // "../d/e.xml".
        int start = lastSeparator + 1;
        StringBuilder stringBuilder = new StringBuilder();
        for (int position = start; position < basePath.Length; position++)
        {
            if (basePath[position] == '/')
            {
                stringBuilder.Append(ParentSegment);
            }
        }
        stringBuilder.Append(path, start, path.Length - start);
        return stringBuilder.ToString();
    }

    public static string CombinePath(string basePath, string path)
    {
        if (path.StartsWith("/"))
        {
            return path;
        }
        if (StringUtil.aaxl(path, "../"))
        {
            return string.Empty;
        }
        // For base "/a/b/c.xml" and "../d/e.xml" the result starts as "/a/b/". The "../" trims it
        // to "/a/", and appending "d/e.xml" gives "/a/d/e.xml".
        string result = RemoveLastSegment(basePath);
        int start = 0;
        int index = path.IndexOf(ParentSegment, start);
        // IndexOf returns -1 when no further "../" follows, which ends the loop because any match
        // is at or after start.
        while (index >= start)
        {
            if (index > start)
            {
                result += path.Substring(start, index - start);
            }
            // Text before a "../" is appended first, so "x/../" adds "x/" and then removes it.
            result = RemoveLastSegment(result);
            start = index + "../".Length;
            index = path.IndexOf(ParentSegment, start);
        }
        result += path.Substring(start, path.Length - start);
        return result;
    }

    /// <summary>
    ///  Removes the last path.
    /// </summary>
    /// <param name="path">The path.</param>
    /// <returns />
    private static string RemoveLastSegment(string path)
    {
        if (!StringUtil.aaxq(path))
        {
            return path;
        }
        if (path == "/")
        {
            return path;
        }
        int last = path.Length - 1;
        for (int index = last; index >= 0; index--)
        {
            // The check index < last ignores a trailing slash, so "/a/b/" gives "/a/" and
            // "/a/c.xml" also gives "/a/".
            if (path[index] == '/' && index < last)
            {
                return path.Substring(0, index + 1);
            }
        }
        // A path with no slash before its last character has no directory part, so the empty
        // string is returned.
        return string.Empty;
    }

    /// <summary>
    ///  Initializes a new instance of the <see cref="T:PathResolverBase" /> class.
    /// </summary>
    protected PathResolverBase()
    {
        entries = new spr2789();
        root = new spr414("/");
    }
}
