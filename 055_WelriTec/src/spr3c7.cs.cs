using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Represents one folder of a package tree, holding files, links and subfolders.
/// </summary>
internal class FolderEntry : IDisposable
{
    #region Protected Definition
    /// <summary>
    /// The name of this folder.
    /// </summary>
    protected string folderName;
    /// <summary>
    /// The files of this folder, keyed by file name.
    /// </summary>
    protected Dictionary<string, FileEntry> files;
    /// <summary>
    /// The subfolders of this folder, keyed by folder name.
    /// </summary>
    protected Dictionary<string, FolderEntry> subfolders;
    /// <summary>
    /// The links of this folder, keyed by path.
    /// </summary>
    protected Dictionary<string, LinkEntry> links;
    #endregion

    #region Property
    /// <summary>
    /// Gets the files of this folder; the collection is created on first use.
    /// </summary>
    internal Dictionary<string, FileEntry> GetFiles()
    {
        if (this.files == null)
        {
            this.files = new Dictionary<string, FileEntry>(StringComparer.OrdinalIgnoreCase);
        }
        return this.files;
    }

    /// <summary>
    /// Gets the subfolders of this folder; the collection is created on first use.
    /// </summary>
    internal Dictionary<string, FolderEntry> GetSubfolders()
    {
        if (this.subfolders == null)
        {
            this.subfolders = new Dictionary<string, FolderEntry>(StringComparer.OrdinalIgnoreCase);
        }
        return this.subfolders;
    }

    /// <summary>
    /// Gets the links of this folder; the collection is created on first use.
    /// </summary>
    internal Dictionary<string, LinkEntry> GetLinks()
    {
        if (this.links == null)
        {
            this.links = new Dictionary<string, LinkEntry>(StringComparer.OrdinalIgnoreCase);
        }
        return this.links;
    }

    /// <summary>
    /// Gets the folder name.
    /// </summary>
    internal string GetName()
    {
        return this.folderName;
    }

    /// <summary>
    /// Sets the folder name.
    /// </summary>
    internal void SetName(string value)
    {
        this.folderName = value;
    }
    #endregion

    #region Method

    /// <summary>
    /// Releases the files, links and subfolders of this folder.
    /// </summary>
    public void Dispose()
    {
        if (files != null)
        {
            foreach (KeyValuePair<string, FileEntry> kvp in files)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose();
                }
            }
            files.Clear();
            files = null;
        }
        if (links != null)
        {
            foreach (KeyValuePair<string, LinkEntry> kvp in links)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose();
                }
            }
            links.Clear();
            links = null;
        }
        if (subfolders != null)
        {
            foreach (KeyValuePair<string, FolderEntry> kvp in subfolders)
            {
                if (kvp.Value != null)
                {
                    kvp.Value.Dispose();
                }
            }
            subfolders.Clear();
            subfolders = null;
        }
    }

    /// <summary>
    /// Adds a file made from the specified item.
    /// </summary>
    /// <param name="node">The item.</param>
    internal void Add(PackageItem node)
    {
        FileEntry newFile = new FileEntry(node.GetContent());
        newFile.SetPath(RemovePerfix(node.GetPath()));
        Add(newFile);
    }

    /// <summary>
    /// Adds the specified file, keyed by the last part of its path.
    /// </summary>
    /// <param name="node">The file.</param>
    internal void Add(FileEntry node)
    {
        string[] list = node.GetPath().Split('/');
        string closename = list[list.Length - 1];
        GetFiles().Add(closename, node);
    }

    /// <summary>
    /// Adds the specified subfolder.
    /// </summary>
    /// <param name="node">The subfolder.</param>
    internal void Add(FolderEntry node)
    {
        GetSubfolders().Add(node.GetName(), node);
    }

    /// <summary>
    /// Gets or creates the folder for the specified path parts.
    /// </summary>
    /// <param name="names">The path parts.</param>
    /// <param name="i">The index of the current part; the default value should be 0.</param>
    /// <returns>The folder for the path, or this folder if the path has a single part.</returns>
    internal FolderEntry GetOrCreateFolder(string[] names, int i)
    {
        if (names.Length == 1)
        {
            return this;
        }
        string prefix = names[i] + "/";
        FolderEntry node = null;
        if (GetSubfolders().ContainsKey(prefix))
        {
            node = GetSubfolders()[prefix];
        }
        if (node == null)
        {
            if (prefix.EndsWith(WelriTec.BookmarkStart.b("", 18)))
            {
                return this;
            }
            node = new FolderEntry();
            node.SetName(prefix);
            Add(node);
        }
        if (i >= names.Length - 2)
        {
            return node;
        }
        return node.GetOrCreateFolder(names, ++i);
    }

    /// <summary>
    /// Adds a link made from the specified item.
    /// </summary>
    /// <param name="node">The item.</param>
    internal void AddLink(PackageItem node)
    {
        LinkEntry link = new LinkEntry(node);
        GetLinks().Add(node.GetPath(), link);
    }

    /// <summary>
    /// Adds a link made from the specified file.
    /// </summary>
    /// <param name="node">The file.</param>
    internal void AddLink(FileEntry node)
    {
        LinkEntry link = new LinkEntry(node);
        GetLinks().Add(node.GetPath(), link);
    }

    /// <summary>
    /// Removes the folder part of the specified path.
    /// </summary>
    /// <param name="Key">The path.</param>
    /// <returns>The part after the last separator.</returns>
    private string RemovePerfix(string Key)
    {
        int index = Key.LastIndexOf('/') + 1;
        int length = Key.Length - index;
        return Key.Substring(index, length);
    }

    /// <summary>
    /// Finds a file of this folder.
    /// </summary>
    /// <param name="keyString">The file name.</param>
    /// <returns>The file, or null.</returns>
    internal FileEntry FindFile(string keyString)
    {
        if (GetFiles().ContainsKey(keyString))
        {
            return GetFiles()[keyString];
        }
        return null;
    }

    /// <summary>
    /// Finds a link of this folder.
    /// </summary>
    /// <param name="keyString">The link path.</param>
    /// <returns>The link, or null.</returns>
    internal LinkEntry FindLink(string keyString)
    {
        if (GetLinks().ContainsKey(keyString))
        {
            return GetLinks()[keyString];
        }
        return null;
    }

    /// <summary>
    /// Finds a subfolder of this folder.
    /// </summary>
    /// <param name="keyString">The folder name.</param>
    /// <returns>The subfolder, or null.</returns>
    internal FolderEntry FindSubfolder(string keyString)
    {
        if (GetSubfolders().ContainsKey(keyString))
        {
            return GetSubfolders()[keyString];
        }
        return null;
    }

    /// <summary>
    /// Gets the links of this folder and all of its subfolders.
    /// </summary>
    /// <returns>The links.</returns>
    internal Dictionary<string, LinkEntry> GetAllLinks()
    {
        return CollectLinks(this);
    }

    /// <summary>
    /// Combines the links of the specified folder and all of its subfolders.
    /// </summary>
    /// <param name="node">The folder.</param>
    /// <returns>The links.</returns>
    internal Dictionary<string, LinkEntry> CollectLinks(FolderEntry node)
    {
        Dictionary<string, LinkEntry> keys = new Dictionary<string, LinkEntry>();
        FolderEntry n = node;
        foreach (KeyValuePair<string, LinkEntry> kvp in n.GetLinks())
        {
            keys.Add(kvp.Key, kvp.Value);
        }
        foreach (KeyValuePair<string, FolderEntry> kvp in n.GetSubfolders())
        {
            foreach (KeyValuePair<string, LinkEntry> me in kvp.Value.GetAllLinks())
            {
                keys.Add(me.Key, me.Value);
            }
        }
        return keys;
    }

    /// <summary>
    /// Gives each link and file of this folder and its subfolders its full path and type, and returns them.
    /// </summary>
    /// <param name="parentPath">The path of the parent folder.</param>
    /// <returns>The links and files.</returns>
    internal virtual List<FileEntry> FindFiles(string parentPath)
    {
        List<FileEntry> keys = new List<FileEntry>();
        if (links != null && links.Count > 0)
        {
            foreach (KeyValuePair<string, LinkEntry> kvp in links)
            {
                kvp.Value.SetPath(WelriTec.BookmarkStart.b("", 15) + kvp.Value.GetPath());
                kvp.Value.SetContentType(WelriTec.BookmarkStart.b("", 15));
                keys.Add(kvp.Value);
            }
        }

        if (!string.IsNullOrEmpty(folderName) && files != null && files.Count > 0)
        {
            string keyString = parentPath + folderName;
            foreach (KeyValuePair<string, FileEntry> kvp in files)
            {
                string newKey = kvp.Key.ToLower();
                FileEntry node = kvp.Value;
                node.SetPath(keyString + newKey);
                if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.StartsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.EndsWith(WelriTec.BookmarkStart.b("", 15))
                    || newKey.EndsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.EndsWith(WelriTec.BookmarkStart.b("", 15))
                    || newKey.EndsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.EndsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                else if (newKey.EndsWith(WelriTec.BookmarkStart.b("", 15)))
                {
                    node.SetContentType(WelriTec.BookmarkStart.b("", 15));
                }
                keys.Add(node);
            }
        }

        if (subfolders != null && subfolders.Count > 0)
        {
            foreach (KeyValuePair<string, FolderEntry> kvp in subfolders)
            {
                FolderEntry node = kvp.Value;
                string searchSuffix = !string.IsNullOrEmpty(folderName) ? parentPath + folderName : parentPath;
                keys.AddRange(node.FindFiles(searchSuffix));
            }
        }

        return keys;
    }

    /// <summary>
    /// Creates a deep copy of this folder.
    /// </summary>
    /// <returns>The copy.</returns>
    internal FolderEntry Clone()
    {
        FolderEntry newNode = new FolderEntry();
        newNode.SetName(folderName);
        if (files != null && files.Count > 0)
        {
            foreach (string key in files.Keys)
            {
                newNode.GetFiles().Add(key, files[key].Clone());
            }
        }
        if (links != null && links.Count > 0)
        {
            foreach (string key in links.Keys)
            {
                newNode.GetLinks().Add(key, links[key].Clone() as LinkEntry);
            }
        }
        if (subfolders != null && subfolders.Count > 0)
        {
            foreach (string key in subfolders.Keys)
            {
                newNode.GetSubfolders().Add(key, subfolders[key].Clone());
            }
        }

        return newNode;
    }
    #endregion
}
