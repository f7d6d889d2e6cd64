internal partial class PartContainer : System.IDisposable
{
#region 字段

    /// <summary>
    /// Name of this container; the parent uses it as the key in its folders map, and GetParts puts
    /// it in front of the path of every file here and passes it down to subfolders.
    /// </summary>
    protected string name;

    /// <summary>
    /// Files keyed by their short name, the text after the last '/'. Like the two maps below, it
    /// stays null until an Ensure method creates it, so code that reads the field directly must
    /// check for null.
    /// </summary>
    protected System.Collections.Generic.Dictionary<string, DocumentPart> files;

    /// <summary>
    /// Child containers keyed by their names; together they form a tree that the recursive methods
    /// below walk.
    /// </summary>
    protected System.Collections.Generic.Dictionary<string, PartContainer> folders;

    /// <summary>
    /// Links keyed by the string given when each one is added; their values are disposed together
    /// with this container.
    /// </summary>
    protected System.Collections.Generic.Dictionary<string, ContentPart> links;

#endregion

#region 属性

    /// <summary>
    /// Creates the map on first use with OrdinalIgnoreCase, as the other two Ensure methods do, so
    /// "A.xml" and "a.xml" count as one key and adding both throws ArgumentException.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, DocumentPart> EnsureFiles()
    {
        if (files == null)
            files = new System.Collections.Generic.Dictionary<string, DocumentPart>(System.StringComparer.OrdinalIgnoreCase);
        return files;
    }

    internal System.Collections.Generic.Dictionary<string, PartContainer> EnsureFolders()
    {
        if (folders == null)
            folders = new System.Collections.Generic.Dictionary<string, PartContainer>(System.StringComparer.OrdinalIgnoreCase);
        return folders;
    }

    internal System.Collections.Generic.Dictionary<string, ContentPart> EnsureLinks()
    {
        if (links == null)
            links = new System.Collections.Generic.Dictionary<string, ContentPart>(System.StringComparer.OrdinalIgnoreCase);
        return links;
    }

    internal string GetName() { return name; }
    internal void SetName(string value) { name = value; }

#endregion

#region 方法

    /// <summary>
    /// Disposes every file, then every link, then each subfolder recursively, skipping null values.
    /// Each map is then cleared and set to null, so a second Dispose does nothing and later Ensure
    /// calls start from empty maps.
    /// </summary>
    public void Dispose()
    {
        if (files != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, DocumentPart> item in files)
            {
                if (item.Value != null)
                    item.Value.Dispose();
            }
            files.Clear();
            files = null;
        }
        if (links != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, ContentPart> item in links)
            {
                if (item.Value != null)
                    item.Value.Dispose();
            }
            links.Clear();
            links = null;
        }
        if (folders != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, PartContainer> item in folders)
            {
                if (item.Value != null)
                    item.Value.Dispose();
            }
            folders.Clear();
            folders = null;
        }
    }

    /// <summary>
    /// Builds the part from entry.urs() and passes the text after the last '/' of entry.urm() to it
    /// through fbs before adding it.
    /// </summary>
    internal void AddFileFromResource(ArchiveEntry entry)
    {
        DocumentPart VarItem = new DocumentPart(entry.urs());
        VarItem.fbs(GetShortName(entry.urm()));
        AddFile(VarItem);
    }

    /// <summary>
    /// The key is the last '/'-separated segment of fbt(): "x/y/z.bin" gives "z.bin", a trailing
    /// '/' gives an empty key, and a name already present throws.
    /// </summary>
    internal void AddFile(DocumentPart part)
    {
        string Varname = part.fbt();
        string[] VarnameParts = Varname.Split('/');
        string VarshortName = VarnameParts[VarnameParts.Length - 1];
        EnsureFiles().Add(VarshortName, part);
    }
    /// <summary>
    /// Throws ArgumentException if a folder with the same name, ignoring case, is already present.
    /// </summary>
    internal void AddFolder(PartContainer folder) { EnsureFolders().Add(folder.GetName(), folder); }
    /// <summary>
    /// Walks pathParts from index, finding or creating one folder per segment, and returns the
    /// folder that should hold the last segment, which is treated as the file and never made into a
    /// folder. For ["x","y","f"] from index 0, folder x is found or made and 0 &lt; 1, so it
    /// recurses with index 1. Folder y is then found or made, 1 &lt; 1 fails, and y is returned. A
    /// one-element path returns this container whatever index is.
    /// </summary>
    internal PartContainer ResolvePath(string[] pathParts, int index)
    {
        if (pathParts.Length == 1)
            return this;
        // The lookup key is the segment with this marker appended, which matches the name given to
        // folders created below.
        string folderName = pathParts[index] + "__dot__";
        PartContainer folder = null;
        if (EnsureFolders().ContainsKey(folderName))
            folder = EnsureFolders()[folderName];
        if (folder == null)
        {
            // When no folder exists and the built name ends with this suffix, no folder is created
            // and the walk stops at this container.
            if (folderName.EndsWith("__suffix__"))
                return this;
            folder = new PartContainer();
            folder.SetName(folderName);
            AddFolder(folder);
        }
        if (index < pathParts.Length - 2)
            return folder.ResolvePath(pathParts, index + 1);
        return folder;
    }
    /// <summary>
    /// Both link adders throw on a duplicate key, compared ignoring case.
    /// </summary>
    internal void AddLink(ArchiveEntry entry) { EnsureLinks().Add(entry.urm(), new ContentPart(entry)); }
    internal void AddLinkForFile(DocumentPart part) { EnsureLinks().Add(part.fbt(), new ContentPart(part)); }
    /// <summary>
    /// LastIndexOf gives -1 when there is no '/', so the start becomes 0 and the whole string is
    /// returned. For "a/b/c.xml" the start is 4 and the length 5, giving "c.xml".
    /// </summary>
    private string GetShortName(string path)
    {
        int VarstripIndex = path.LastIndexOf('/') + 1;
        int VarstripLen = path.Length - VarstripIndex;
        return path.Substring(VarstripIndex, VarstripLen);
    }

    /// <summary>
    /// Returns null for a missing key instead of throwing, but a null key still throws, and the
    /// lookup creates the empty map if needed. The two lookups below behave the same way.
    /// </summary>
    internal DocumentPart GetFile(string key)
    {
        if (EnsureFiles().ContainsKey(key))
            return EnsureFiles()[key];
        return null;
    }
    internal ContentPart GetLink(string key)
    {
        if (EnsureLinks().ContainsKey(key))
            return EnsureLinks()[key];
        return null;
    }
    internal PartContainer GetFolder(string key)
    {
        if (EnsureFolders().ContainsKey(key))
            return EnsureFolders()[key];
        return null;
    }
    internal System.Collections.Generic.Dictionary<string, ContentPart> GetAllLinks() { return CollectLinks(this); }

    /// <summary>
    /// Merges this container's links with those of every subfolder, recursively, into a new
    /// case-sensitive map. A key that appears at two levels, or in two subfolders, throws
    /// ArgumentException.
    /// </summary>
    internal System.Collections.Generic.Dictionary<string, ContentPart> CollectLinks(PartContainer container)
    {
        System.Collections.Generic.Dictionary<string, ContentPart> VarresDic = new System.Collections.Generic.Dictionary<string, ContentPart>();
        PartContainer VarpackEntry = container;
        foreach (System.Collections.Generic.KeyValuePair<string, ContentPart> item in VarpackEntry.EnsureLinks())
            VarresDic.Add(item.Key, item.Value);

        foreach (System.Collections.Generic.KeyValuePair<string, PartContainer> subDirs in VarpackEntry.EnsureFolders())
        {
            foreach (System.Collections.Generic.KeyValuePair<string, ContentPart> sub in subDirs.Value.GetAllLinks())
                VarresDic.Add(sub.Key, sub.Value);
        }
        return VarresDic;
    }

    /// <summary>
    /// Flattens the tree into one list: first this container's links, then its files, then the
    /// parts of each subfolder in map order. It also sets values on each part as it goes.
    /// </summary>
    internal virtual System.Collections.Generic.List<DocumentPart> GetParts(string basePath)
    {
        var res = new System.Collections.Generic.List<DocumentPart>();
        if (links != null && links.Count > 0)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, ContentPart> dirEntry in links)
            {
                // Each link gets '/' plus its current fbt() value through fbs, and '/' through
                // fbo, before it is listed.
                dirEntry.Value.fbs("/" + dirEntry.Value.fbt());
                dirEntry.Value.fbo("/");
                res.Add(dirEntry.Value);
            }
        }
        // Files are emitted only when this container has a name. An unnamed container contributes
        // only its links and its subfolders.
        if (!string.IsNullOrEmpty(name) && files != null && files.Count > 0)
        {
            // basePath and name are joined with no separator added, so basePath "a" and name "b"
            // give "ab"; any '/' must already be in one of them.
            string partBasePath = basePath + name;
            foreach (System.Collections.Generic.KeyValuePair<string, DocumentPart> part in files)
            {
                // The key is lower-cased both for the path set on the part and for the tests
                // below. The tests run in order and stop at the first match: every prefix test
                // comes before any suffix test, and a key that matches none gets the last value.
                string valStartLower = part.Key.ToLower();
                DocumentPart VarPart = part.Value;
                VarPart.fbs(partBasePath + valStartLower);

                if (valStartLower.StartsWith("__prefix_01__"))
                    VarPart.fbo("__type_01__");
                else if (valStartLower.StartsWith("__prefix_02__"))
                    VarPart.fbo("__type_02__");
                else if (valStartLower.StartsWith("__prefix_03__"))
                    VarPart.fbo("__type_03__");
                else if (valStartLower.StartsWith("__prefix_04__"))
                    VarPart.fbo("__type_04__");
                else if (valStartLower.StartsWith("__prefix_05__"))
                    VarPart.fbo("__type_05__");
                else if (valStartLower.StartsWith("__prefix_06__"))
                    VarPart.fbo("__type_06__");
                else if (valStartLower.StartsWith("__prefix_07__"))
                    VarPart.fbo("__type_07__");
                else if (valStartLower.StartsWith("__prefix_08__"))
                    VarPart.fbo("__type_08__");
                else if (valStartLower.StartsWith("__prefix_09__"))
                    VarPart.fbo("__type_09__");
                else if (valStartLower.StartsWith("__prefix_10__"))
                    VarPart.fbo("__type_10__");
                else if (valStartLower.StartsWith("__prefix_11__"))
                    VarPart.fbo("__type_11__");
                else if (valStartLower.StartsWith("__prefix_12__"))
                    VarPart.fbo("__type_12__");
                else if (valStartLower.StartsWith("__prefix_13__"))
                    VarPart.fbo("__type_13__");
                else if (valStartLower.StartsWith("__prefix_14__"))
                    VarPart.fbo("__type_14__");
                else if (valStartLower.StartsWith("__prefix_15__"))
                    VarPart.fbo("__type_15__");
                else if (valStartLower.StartsWith("__prefix_16__"))
                    VarPart.fbo("__type_16__");
                else if (valStartLower.StartsWith("__prefix_17__"))
                    VarPart.fbo("__type_17__");
                else if (valStartLower.StartsWith("__prefix_18__"))
                    VarPart.fbo("__type_18__");
                else if (valStartLower.StartsWith("__prefix_19__"))
                    VarPart.fbo("__type_19__");
                else if (valStartLower.StartsWith("__prefix_20__"))
                    VarPart.fbo("__type_20__");
                else if (valStartLower.StartsWith("__prefix_21__"))
                    VarPart.fbo("__type_21__");
                else if (valStartLower.StartsWith("__prefix_22__"))
                    VarPart.fbo("__type_22__");
                else if (valStartLower.StartsWith("__prefix_23__"))
                    VarPart.fbo("__type_23__");
                else if (valStartLower.StartsWith("__prefix_24__"))
                    VarPart.fbo("__type_24__");
                else if (valStartLower.EndsWith("__suffix_01__") || valStartLower.EndsWith("__suffix_02__"))
                    VarPart.fbo("__type_25__");
                else if (valStartLower.EndsWith("__suffix_03__") || valStartLower.EndsWith("__suffix_04__"))
                    VarPart.fbo("__type_26__");
                else if (valStartLower.EndsWith("__suffix_05__"))
                    VarPart.fbo("__type_27__");
                else if (valStartLower.EndsWith("__suffix_06__"))
                    VarPart.fbo("__type_28__");
                else
                    VarPart.fbo("__type_29__");

                res.Add(VarPart);
            }
        }
        if (folders != null && folders.Count > 0)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, PartContainer> dir in folders)
            {
                // Subfolders of an unnamed container receive basePath unchanged; otherwise they
                // get basePath followed by this name.
                string VarrootDir = string.IsNullOrEmpty(name)
                    ? basePath
                    : basePath + name;
                res.AddRange(dir.Value.GetParts(VarrootDir));
            }
        }
        return res;
    }

    /// <summary>
    /// Builds a new tree with the same name and keys, taking each file from fbo() and each link
    /// from fbu(). A link whose fbu() result is not a ContentPart is stored as null because of the
    /// as cast. Subfolders are cloned recursively.
    /// </summary>
    internal PartContainer Clone()
    {
        var res = new PartContainer();
        res.SetName(name);
        if (files != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, DocumentPart> part in files)
                res.EnsureFiles().Add(part.Key, part.Value.fbo());
        }

        if (links != null)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, ContentPart> stream in links)
                res.EnsureLinks().Add(stream.Key, stream.Value.fbu() as ContentPart);
        }

        //copy subdirectories
        if (folders != null)
        {
            foreach (string dirName in folders.Keys)
                res.EnsureFolders().Add(dirName, folders[dirName].Clone());
        }
        return res;
    }

#endregion
}
