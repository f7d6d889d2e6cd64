/*
 * Keeps a list of path entries together with relation tables that link them: one root table in
 * baseLocation and one per entry. AddEntry stores an entry and records a relation to it in its
 * parent's table, or in the root table when there is no parent. FindChildEntry and GetChildEntry
 * go the other way, turning a relation id into a target path resolved against the parent's path.
 * RebaseEntries fills relation tables by parsing the content of selected entries. Static helpers
 * combine and relativise '/'-separated paths, and WriteTo is an empty hook that subclasses can
 * override.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal abstract class PathContainer
{
    #region Field
    protected ParentContainer Parent;
    /// <summary>
    /// Holds every entry added through AddEntry; the setter swaps the whole list, so entries held
    /// in the old list are no longer found.
    /// </summary>
    private EntryList entries;
    /// <summary>
    /// Root relation table, used whenever a parent entry is null; it is readonly, so it is filled
    /// in place and never replaced.
    /// </summary>
    private readonly ResourcePath baseLocation;
    #endregion

    #region コンストラクター
    protected PathContainer()
    {
        entries = new EntryList();
        baseLocation = new ResourcePath(PdfNamedAction.b("", 18));
    }
    #endregion

    #region プロパティ
    public EntryList Entries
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

    public ResourcePath BaseLocation
    {
        get
        {
            return baseLocation;
        }
    }
    #endregion

    #region メソッド
    /// <summary>
    /// Only entries whose ContentType matches the key-3 string are parsed. A derived path equal to
    /// that string fills the root table; any other path fills the Relations of the entry at that
    /// path, and GetEntry throws if no such entry exists.
    /// </summary>
    internal void RebaseEntries()
    {
        foreach (PathEntry entry in entries)
        {
            if (entry.ContentType != PdfNamedAction.b("", 3))
            {
                continue;
            }
            string path = entry.Path.Replace(PdfNamedAction.b("", 3), "").Replace(PdfNamedAction.b("", 3), "");
            if (path == PdfNamedAction.b("", 3))
            {
                LoadRelations(entry, baseLocation);
            }
            else
            {
                LoadRelations(entry, GetEntry(path).Relations);
            }
        }
    }

    private static void LoadRelations(PathEntry entry, ResourcePath relations)
    {
        // Each matching element adds one relation, even when some attributes are absent and id,
        // target or type stay null.
        XmlReaderBase reader = new XmlReaderBase(entry.Content);
        while (reader.ReadToElement(PdfNamedAction.b("", 16)))
        {
            string elementName = reader.CurrentLocalName();
            if (elementName != PdfNamedAction.b("", 16))
            {
                reader.SkipToEnd();
                continue;
            }
            string id = null;
            string target = null;
            string type = null;
            bool isExternal = false;
            // Attributes are read by stepping with MoveToNextSibling, and those with a null local
            // name are skipped.
            while (reader.MoveToNextSibling())
            {
                string attributeName = reader.CurrentLocalName();
                if (attributeName == null)
                {
                    continue;
                }
                if (attributeName == PdfNamedAction.b("", 16))
                {
                    id = reader.CurrentValue();
                }
                else if (attributeName == PdfNamedAction.b("", 16))
                {
                    target = reader.CurrentValue();
                }
                else if (attributeName == PdfNamedAction.b("", 16))
                {
                    type = reader.CurrentValue();
                }
                else if (attributeName == PdfNamedAction.b("", 16))
                {
                    isExternal = reader.CurrentValue() == PdfNamedAction.b("", 16);
                }
            }
            relations.Add(id, target, type, isExternal);
        }
    }

    public PathEntry FindEntry(string path)
    {
        return entries.Find(path);
    }

    public PathEntry GetEntry(string path)
    {
        PathEntry entry = FindEntry(path);
        if (entry == null)
        {
            // Lookup failures throw here rather than returning null, so callers that can tolerate
            // a missing path should use FindEntry.
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 1), path));
        }
        return entry;
    }

    public PathEntry FindChildEntry(PathEntry parent, string id)
    {
        ResourcePath relations;
        string basePath;
        if (parent != null)
        {
            relations = parent.Relations;
            basePath = parent.Path;
        }
        else
        {
            relations = baseLocation;
            basePath = PdfNamedAction.b("", 3);
        }
        // An unknown id gives null, but a known id whose target path has no entry still throws
        // through GetEntry.
        EntryMatch match = relations.Find(id);
        if (match == null)
        {
            return null;
        }
        return GetEntry(CombinePath(basePath, match.Target));
    }

    public PathEntry GetChildEntry(PathEntry parent, string id)
    {
        PathEntry entry = FindChildEntry(parent, id);
        if (entry == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("", 5), id));
        }
        return entry;
    }

    public PathEntry AddEntry(PathEntry parent, string path, string contentType, string relationType)
    {
        string id;
        return AddEntry(parent, path, contentType, relationType, out id);
    }

    public PathEntry AddEntry(PathEntry parent, string path, string contentType, string relationType, out string id)
    {
        if (parent != null)
        {
            // A relative path is resolved against the parent's path before storing, so the entry
            // and its relation record the combined path.
            path = CombinePath(parent.Path, path);
        }
        PathEntry entry = new PathEntry(path, contentType);
        entries.Add(entry);
        ResourcePath relations = parent != null ? parent.Relations : baseLocation;
        // The id comes from the relation table and is returned through the out parameter; new
        // relations are always marked as not external.
        id = relations.Add(relationType, entry.Path, false);
        return entry;
    }

    public virtual void WriteTo(Stream stream)
    {
    }

    /// <summary>
    /// Targets not starting with the key-17 string are returned unchanged.
    /// </summary>
    public static string MakeRelativePath(string basePath, string targetPath)
    {
        if (!targetPath.StartsWith(PdfNamedAction.b("", 17)))
        {
            return targetPath;
        }
        int lastSeparator = 0;
        int length = Math.Min(basePath.Length, targetPath.Length);
        for (int i = 0; i < length; i++)
        {
            // A separator is recorded before the mismatch test, so a '/' at the first differing
            // index still counts as shared.
            if (basePath[i] == '/')
            {
                lastSeparator = i;
            }
            if (basePath[i] != targetPath[i])
            {
                break;
            }
        }
        int start = lastSeparator + 1;
        StringBuilder stringBuilder = new StringBuilder();
        // One key-17 segment is emitted for each '/' left in basePath after the shared part, then
        // the rest of targetPath is appended from that same index.
        for (int i = start; i < basePath.Length; i++)
        {
            if (basePath[i] == '/')
            {
                stringBuilder.Append(PdfNamedAction.b("", 17));
            }
        }
        stringBuilder.Append(targetPath, start, targetPath.Length - start);
        return stringBuilder.ToString();
    }

    public static string CombinePath(string basePath, string path)
    {
        if (path.StartsWith(PdfNamedAction.b("", 17)))
        {
            return path;
        }
        if (Guard.AreEqual(path, PdfNamedAction.b("", 17)))
        {
            return "";
        }
        string text = GetDirectory(basePath);
        int start = 0;
        while (true)
        {
            // Each occurrence of the key-17 string appends the text before it and then trims text
            // back one directory with GetDirectory. When IndexOf returns -1, the remainder is
            // appended.
            int index = path.IndexOf(PdfNamedAction.b("", 17), start);
            if (index < start)
            {
                text += path.Substring(start, path.Length - start);
                return text;
            }
            if (index > start)
            {
                text += path.Substring(start, index - start);
            }
            text = GetDirectory(text);
            start = index + PdfNamedAction.b("", 17).Length;
        }
    }

    /// <summary>
    /// Returns the prefix up to and including the last '/' that is not the final character: "x/y/z"
    /// gives "x/y/", "x/y/" gives "x/", and "abc" gives "".
    /// </summary>
    private static string GetDirectory(string path)
    {
        // Values rejected by Guard.HasText, and the key-2 string, are returned as they are.
        if (!Guard.HasText(path))
        {
            return path;
        }
        if (path == PdfNamedAction.b("", 2))
        {
            return path;
        }
        int last = path.Length - 1;
        for (int i = last; i >= 0; i--)
        {
            if (path[i] == '/' && i < last)
            {
                return path.Substring(0, i + 1);
            }
        }
        return "";
    }
    #endregion
}
