/*
 * Builds an in-memory folder tree from archive entries, with each node holding named streams, link
 * entries and child nodes. Three case-insensitive tables are created lazily and share one disposal
 * path. Callers use ResolvePath to reach or create the node for a slash-separated path, then add
 * files or links to that node. GetEntries walks the tree depth-first and returns a flat list,
 * rewriting each file's label into a full path as it goes. Duplicate makes a deep copy, and
 * Dispose tears the tree down recursively.
 */
using System;
using System.Collections.Generic;

using System.Runtime;
using System.Security.Principal;
using System.Diagnostics.CodeAnalysis;


/// <summary>
/// A single node of the tree. The node owns every stream and child it holds, so disposing the root
/// releases the whole tree.
/// </summary>
internal class VirtualFolder : IDisposable
{
    #region properties

    /// <summary>
    /// Stored with its trailing slash, as ResolvePath builds it (for example "docs/"). GetEntries
    /// prepends it to child paths as-is.
    /// </summary>
    protected string NodeName;
    protected Dictionary<string, StreamHolder> FileTable;
    protected Dictionary<string, VirtualFolder> FolderTable;
    protected Dictionary<string, LabeledStream> LinkTable;

    /// <summary>
    /// Lazily creates a table that ignores case, so "A.txt" and "a.txt" are the same key.
    /// </summary>
    internal Dictionary<string, StreamHolder> Files
    {
        get
        {
            if (FileTable == null)
                FileTable = new Dictionary<string, StreamHolder>(StringComparer.OrdinalIgnoreCase);

            return FileTable;
        }
    }
    internal Dictionary<string, VirtualFolder> Folders
    {
        get
        {
            if (FolderTable == null)
                FolderTable = new Dictionary<string, VirtualFolder>(StringComparer.OrdinalIgnoreCase);

            return FolderTable;
        }
    }
    internal Dictionary<string, LabeledStream> Links
    {
        get
        {
            if (LinkTable == null)
                LinkTable = new Dictionary<string, LabeledStream>(StringComparer.OrdinalIgnoreCase);

            return LinkTable;
        }
    }
    internal string Name
    {
        get
        {
            return NodeName;
        }
        set
        {
            NodeName = value;
        }
    }
    #endregion
    #region Disposable
    /// <summary>
    /// Disposes files, links and child folders in turn, recursing into each child. Each table is
    /// then set to null, so a later property access yields a fresh empty table rather than a
    /// disposed one.
    /// </summary>
    public void Dispose()
    {
        if (FileTable != null)
        {
            foreach (var kvpFile in FileTable)
                if (kvpFile.Value != null)
                    kvpFile.Value.Dispose();

            FileTable.Clear();
            FileTable = null;
        }

        if (LinkTable != null)
        {
            foreach (var kvpLink in LinkTable)
                if (kvpLink.Value != null)
                    kvpLink.Value.Dispose();

            LinkTable.Clear();
            LinkTable = null;
        }

        if (FolderTable != null)
        {
            foreach (var kvpDirectory in FolderTable)
                if (kvpDirectory.Value != null)
                    kvpDirectory.Value.Dispose();

            FolderTable.Clear();
            FolderTable = null;
        }
    }
    #endregion

    #region methods
    /// <summary>
    /// Labels the stream with only the last path segment. For example, "docs/a.txt" becomes
    /// "a.txt".
    /// </summary>
    internal void AddArchiveEntry(ZipEntry entry)
    {
        StreamHolder file = new StreamHolder(entry.DataStream);
        file.Label(GetFileName(entry.FileName));
        AddFile(file);
    }
    internal void AddFile(StreamHolder file)
    {
        // Keys on the text after the last '/', so two labels with the same final name in one node
        // collide. Add then throws ArgumentException.
        string[] parts = file.Label().Split('/');
        string key = parts[parts.Length - 1];
        Files.Add(key, file);
    }

    internal void AddFolder(VirtualFolder folder)
    {
        Folders.Add(folder.Name, folder);
    }
    /// <summary>
    /// Walks or creates child folders for every segment except the last, which is taken to be the
    /// file name. With ["a","b","f.txt"] and index 0, an existing "a/" is looked up and the call
    /// recurses with index 1. Index 1 meets the stop check (1 &gt;= 3-2), so node "b/" is returned.
    /// A single-element path means the file belongs in this node.
    /// </summary>
    internal VirtualFolder ResolvePath(string[] seperatedDirs, int seperatedDirsIndex)
    {
        if (seperatedDirs.Length == 1)
            return this;

        string dirName = seperatedDirs[seperatedDirsIndex] + "/";
        VirtualFolder node = null;

        if (Folders.ContainsKey(dirName))
        {
            node = Folders[dirName];
        }

        if (node == null)
        {
            if (dirName.EndsWith(""))
                return this;

            node = new VirtualFolder();
            node.Name = dirName;
            AddFolder(node);
        }

        // Stops one short of the end, so the file-name segment never becomes a folder.
        if (seperatedDirsIndex >= seperatedDirs.Length - 2)
            return node;

        return node.ResolvePath(seperatedDirs, seperatedDirsIndex + 1);
    }
    internal void AddLink(ZipEntry entry)
    {
        LabeledStream link = new LabeledStream(entry);
        // Uses the full entry path as the key, unlike AddFile, which keys on the last segment.
        Links.Add(entry.FileName, link);
    }
    internal void AddFileLink(StreamHolder file)
    {
        LabeledStream link = new LabeledStream(file);
        Links.Add(file.Label(), link);
    }
    private string GetFileName(string path)
    {
        // If there is no '/', LastIndexOf returns -1, start becomes 0 and the whole string is
        // returned.
        int start = path.LastIndexOf('/') + 1;
        int length = path.Length - start;
        return path.Substring(start, length);
    }
    internal StreamHolder FindFile(string path)
    {
        if (Files.ContainsKey(path))
            return Files[path];

        return null;
    }
    internal LabeledStream FindLink(string name)
    {
        if (Links.ContainsKey(name))
            return Links[name];

        return null;
    }
    internal VirtualFolder FindFolder(string path)
    {
        if (Folders.ContainsKey(path))
            return Folders[path];

        return null;
    }
    internal Dictionary<string, LabeledStream> AllLinks()
    {
        return FlattenLinks(this);
    }

    /// <summary>
    /// Collects links from this node and then from every descendant, recursing through AllLinks.
    /// The result uses the default case-sensitive comparer. A key that appears in two nodes throws
    /// ArgumentException.
    /// </summary>
    internal Dictionary<string, LabeledStream> FlattenLinks(VirtualFolder folder)
    {
        Dictionary<string, LabeledStream> links = new Dictionary<string, LabeledStream>();

        foreach (var kvpLink in folder.Links)
        {
            links.Add(kvpLink.Key, kvpLink.Value);
        }

        foreach (var kvpFolder in folder.Folders)
        {
            foreach (var kvpLink in kvpFolder.Value.AllLinks())
            {
                links.Add(kvpLink.Key, kvpLink.Value);
            }
        }
        return links;
    }
    /// <summary>
    /// Returns links first, then this node's files, then the entries of each subfolder in turn. It
    /// also changes the held objects' labels and file names, so every call rewrites them.
    /// </summary>
    internal virtual List<StreamHolder> GetEntries(string path)
    {
        List<StreamHolder> entries = new List<StreamHolder>();

        if (LinkTable != null && LinkTable.Count > 0)
        {
            foreach (var kvpLink in LinkTable)
            {
                kvpLink.Value.Label("" + kvpLink.Value.Label());
                kvpLink.Value.FileName("");
                entries.Add(kvpLink.Value);
            }
        }

        // Files in an unnamed node, such as a root created without a Name, are left out of the
        // result.
        if (!string.IsNullOrEmpty(NodeName) && FileTable != null && FileTable.Count > 0)
        {
            // Builds a full path label. For example, path "" plus NodeName "docs/" plus key
            // "Readme.TXT" gives "docs/readme.txt".
            string prefix = path + NodeName;

            foreach (var kvpFile in FileTable)
            {
                string name = kvpFile.Key.ToLower();
                StreamHolder file = kvpFile.Value;
                file.Label(prefix + name);

                if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.StartsWith(""))
                    file.FileName("");
                else if (name.EndsWith("") || name.EndsWith(""))
                    file.FileName("");
                else if (name.EndsWith("") || name.EndsWith(""))
                    file.FileName("");
                else if (name.EndsWith(""))
                    file.FileName("");
                else if (name.EndsWith(""))
                    file.FileName("");
                else
                    file.FileName("");

                entries.Add(file);
            }
        }

        if (FolderTable != null && FolderTable.Count > 0)
        {
            foreach (var kvpFolder in FolderTable)
            {
                VirtualFolder folder = kvpFolder.Value;
                string folderPath;

                // A named node adds its name to the path passed down, while an unnamed node passes
                // the path through unchanged.
                if (!string.IsNullOrEmpty(NodeName))
                    folderPath = path + NodeName;
                else
                    folderPath = path;

                entries.AddRange(folder.GetEntries(folderPath));
            }
        }
        return entries;
    }
    /// <summary>
    /// Makes a deep copy: files through Clone, links through their own Duplicate, and folders
    /// recursively. The copy fills its tables through the properties, so it also ignores case.
    /// </summary>
    internal VirtualFolder Duplicate()
    {
        VirtualFolder copy = new VirtualFolder();
        copy.Name = NodeName;

        if (FileTable != null && FileTable.Count > 0)
        {
            foreach (string key in FileTable.Keys)
                copy.Files.Add(key, FileTable[key].Clone());
        }

        if (LinkTable != null && LinkTable.Count > 0)
        {
            foreach (string key in LinkTable.Keys)
                copy.Links.Add(key, LinkTable[key].Duplicate() as LabeledStream);
        }

        if (FolderTable != null && FolderTable.Count > 0)
        {
            foreach (string key in FolderTable.Keys)
                copy.Folders.Add(key, FolderTable[key].Duplicate());
        }
        return copy;
    }
    #endregion
}
