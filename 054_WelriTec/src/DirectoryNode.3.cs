/*
 * Builds an in-memory tree of package entries in which each node keeps three dictionaries, keyed
 * by name, for its files, child nodes and links. Entries arrive as ZipEntry or ContentPart
 * objects, and EnsureDirectory walks down the tree along a split path, adding nodes where needed.
 * CollectFiles flattens the tree depth-first into one list, giving each part a path through lyf
 * from the accumulated parent path and setting lyb from the part's lowercased file name. Clone
 * rebuilds the whole tree recursively, calling lyb on each part and lyh on each link.
 */
using System.Collections.Generic;

using Spire.CompoundFile.Doc;

/// <summary>
/// A directory node in a package file.
/// </summary>
internal class DirectoryNode
{
    #region Fields

    /// <summary>
    /// Node name.
    /// </summary>
    protected string name;

    /// <summary>
    /// Child files.
    /// </summary>
    protected Dictionary<string, ContentPart> files;

    /// <summary>
    /// Child directories.
    /// </summary>
    protected Dictionary<string, DirectoryNode> subdirectories;

    /// <summary>
    /// Child links.
    /// </summary>
    protected Dictionary<string, LinkEntry> links;
    #endregion Fields

    /// <summary>
    /// The fields stay null until their properties are first read, so a node that holds nothing
    /// allocates no dictionaries.
    /// </summary>
    public DirectoryNode()
    {
    }

    #region Properties

    /// <summary>
    /// Gets the collection of the directory's files.
    /// </summary>
    internal Dictionary<string, ContentPart> Files
    {
        get
        {
            // CollectFiles and Clone test the fields directly rather than going through this
            // property, so they never create an empty dictionary just to find it empty.
            if (files == null)
            {
                files = new Dictionary<string, ContentPart>();
            }
            return files;
        }
    }

    /// <summary>
    /// Gets the collection of the directory's subdirectories.
    /// </summary>
    internal Dictionary<string, DirectoryNode> Subdirectories
    {
        get
        {
            if (subdirectories == null)
            {
                subdirectories = new Dictionary<string, DirectoryNode>();
            }
            return subdirectories;
        }
    }

    /// <summary>
    /// Gets the collection of the directory's links.
    /// </summary>
    internal Dictionary<string, LinkEntry> Links
    {
        get
        {
            if (links == null)
            {
                links = new Dictionary<string, LinkEntry>();
            }
            return links;
        }
    }

    /// <summary>
    /// Gets or sets node name.
    /// </summary>
    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Wraps the entry's data stream in a part and names it through lyf with only the last path
    /// segment, e.g. "a/b/c.xml" gives "c.xml", then stores it through the ContentPart overload.
    /// </summary>
    internal void AddFile(ZipEntry entry)
    {
        ContentPart part = new ContentPart(entry.DataStream);
        part.lyf(ExtractFileName(entry.FileName));
        AddFile(part);
    }

    internal void AddFile(ContentPart part)
    {
        // The key is the text after the last '/' in lyg(). Dictionary.Add throws ArgumentException
        // when a second part with the same last segment is added to one node.
        string[] array = part.lyg().Split('/');
        string key = array[array.Length - 1];
        Files.Add(key, part);
    }

    internal void AddSubdirectory(DirectoryNode directory)
    {
        // A duplicate name throws ArgumentException, and a null Name throws ArgumentNullException,
        // since it is used as the dictionary key.
        Subdirectories.Add(directory.Name, directory);
    }

    internal DirectoryNode EnsureDirectory(string[] names, int index)
    {
        // A single-element path holds only a file name, so the file belongs to this node.
        if (names.Length == 1)
        {
            return this;
        }

        string key = names[index] + ClipboardData.b("OzY+Mg\u003d\u003d", 10);
        DirectoryNode directory = null;
        // ContainsKey is checked first because the indexer would throw KeyNotFoundException for a
        // missing key.
        if (Subdirectories.ContainsKey(key))
        {
            directory = Subdirectories[key];
        }

        if (directory == null)
        {
            if (key.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 10)))
            {
                return this;
            }

            directory = new DirectoryNode();
            directory.Name = key;
            AddSubdirectory(directory);
        }

        // Recursion stops at index names.Length - 2, so the last element is never made into a
        // node. With three names and index 0, the call recurses once with index 1 and returns the
        // child found there.
        if (index >= names.Length - 2)
        {
            return directory;
        }

        return directory.EnsureDirectory(names, index + 1);
    }

    internal void AddLink(ZipEntry entry)
    {
        LinkEntry link = new LinkEntry(entry);
        // Links are keyed by the entry's full FileName, not by its last segment as files are.
        Links.Add(entry.FileName, link);
    }

    internal void AddLink(ContentPart part)
    {
        LinkEntry link = new LinkEntry(part);
        Links.Add(part.lyg(), link);
    }

    private string ExtractFileName(string path)
    {
        // When there is no '/', LastIndexOf returns -1, start becomes 0 and the whole string is
        // returned. For "x/y.bin", start is 2 and length is 5, giving "y.bin". A trailing '/'
        // yields an empty string.
        int start = path.LastIndexOf('/') + 1;
        int length = path.Length - start;
        return path.Substring(start, length);
    }

    /// <summary>
    /// Collects the files of this directory and of all its subdirectories.
    /// </summary>
    /// <param name="parentPath">Path of the owning directory.</param>
    internal virtual List<ContentPart> CollectFiles(string parentPath)
    {
        // The result lists this node's links first, then its own files, then the files of each
        // subdirectory in dictionary order.
        List<ContentPart> result = new List<ContentPart>();

        if (links != null && links.Count > 0)
        {
            foreach (KeyValuePair<string, LinkEntry> item in links)
            {
                item.Value.lyf(ClipboardData.b("OzY+Mg\u003d\u003d", 6) + item.Value.lyg());
                item.Value.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                result.Add((ContentPart)item.Value);
            }
        }

        // Files of a node whose name is null or empty are left out of the result. Its links and
        // subdirectories are still collected.
        if (!string.IsNullOrEmpty(name) && files != null && files.Count > 0)
        {
            // Names are joined with no separator inserted, so any separator must already be part
            // of parentPath or name.
            string path = parentPath + name;
            foreach (KeyValuePair<string, ContentPart> item in files)
            {
                // The name is lowercased for both the new path and the matching below, while the
                // dictionary key keeps its original case.
                string fileName = item.Key.ToLower();
                ContentPart part = item.Value;
                part.lyf(path + fileName);

                // The first test that matches sets lyb and ends the chain. A name that matches no
                // test keeps whatever lyb value it already had.
                if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.StartsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }
                else if (fileName.EndsWith(ClipboardData.b("OzY+Mg\u003d\u003d", 6)))
                {
                    part.lyb(ClipboardData.b("OzY+Mg\u003d\u003d", 6));
                }

                // Each file is added whether or not any test matched.
                result.Add(part);
            }
        }

        if (subdirectories != null && subdirectories.Count > 0)
        {
            foreach (KeyValuePair<string, DirectoryNode> item in subdirectories)
            {
                DirectoryNode directory = item.Value;
                // An unnamed node passes parentPath on unchanged. With parentPath "p" and name
                // "d", children receive "pd".
                string path = !string.IsNullOrEmpty(name) ? parentPath + name : parentPath;
                result.AddRange(directory.CollectFiles(path));
            }
        }

        return result;
    }

    /// <summary>
    /// Creates a deep copy of the directory.
    /// </summary>
    internal DirectoryNode Clone()
    {
        DirectoryNode directory = new DirectoryNode();
        // Only the name and the non-empty collections are carried over, so empty or null
        // collections leave the clone's fields null.
        directory.Name = name;

        if (files != null && files.Count > 0)
        {
            foreach (string key in files.Keys)
            {
                // Each part is replaced by the result of its lyb() under the same key.
                directory.Files.Add(key, files[key].lyb());
            }
        }

        if (links != null && links.Count > 0)
        {
            foreach (string key in links.Keys)
            {
                // Because of the as cast, a null is stored under the key when lyh() returns
                // something that is not a LinkEntry.
                directory.Links.Add(key, (object)links[key].lyh() as LinkEntry);
            }
        }

        if (subdirectories != null && subdirectories.Count > 0)
        {
            foreach (string key in subdirectories.Keys)
            {
                // Each child is cloned recursively, so the whole subtree is rebuilt under the same
                // keys.
                directory.Subdirectories.Add(key, subdirectories[key].Clone());
            }
        }

        return directory;
    }

    #endregion Methods
}
