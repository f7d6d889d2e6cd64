/*
 * Builds an in-memory folder tree in which each node keeps case-insensitive maps of AltChunkPart
 * files, LinkItem links and child FolderNode folders, each created on first access. Entries are
 * added through AddFile, AddFileItem and AddLink, and ResolveFolder walks path segments to pick
 * the node that should receive an entry. FindFiles then walks the tree depth first, assigning
 * every part a value built from its ancestors' Path strings, and returns them as one flat list.
 * Dispose tears the tree down recursively, and Clone copies it recursively.
 */
using System;
using System.Collections.Generic;

internal class FolderNode : IDisposable {
    /// <summary>
    /// Path is joined directly to its ancestors' Path values in FindFiles, so any separator has to
    /// be part of the string itself.
    /// </summary>
    protected string path = null;
    /// <summary>
    /// These three maps stay null until a property first touches them; Dispose, FindFiles and Clone
    /// read the fields directly so that empty nodes do not allocate.
    /// </summary>
    protected Dictionary<string, AltChunkPart> files = null;
    protected Dictionary<string, FolderNode> folders = null;
    protected Dictionary<string, LinkItem> links = null;

    /// <summary>
    /// Created with OrdinalIgnoreCase, so "Doc.xml" and "doc.xml" are the same key and a second Add
    /// of either throws ArgumentException.
    /// </summary>
    internal Dictionary<string, AltChunkPart> Files {
        get {
            if (files == null) {
                files = new Dictionary<string, AltChunkPart>(StringComparer.OrdinalIgnoreCase);
            }
            return files;
        }
    }

    internal Dictionary<string, FolderNode> Folders {
        get {
            if (folders == null) {
                folders = new Dictionary<string, FolderNode>(StringComparer.OrdinalIgnoreCase);
            }
            return folders;
        }
    }

    internal Dictionary<string, LinkItem> Links {
        get {
            if (links == null) {
                links = new Dictionary<string, LinkItem>(StringComparer.OrdinalIgnoreCase);
            }
            return links;
        }
    }

    internal string Path {
        get {
            return path;
        }
        set {
            path = value;
        }
    }

    /// <summary>
    /// Children are disposed before their map is cleared and nulled, so the whole subtree is
    /// released. A second call does nothing because the fields are already null, but any later
    /// property access recreates an empty map.
    /// </summary>
    public void Dispose() {
        if (files != null) {
            foreach (KeyValuePair<string, AltChunkPart> file in files) {
                if (file.Value != null) {
                    file.Value.Dispose();
                }
            }
            files.Clear();
            files = null;
        }
        if (links != null) {
            foreach (KeyValuePair<string, LinkItem> link in links) {
                if (link.Value != null) {
                    link.Value.Dispose();
                }
            }
            links.Clear();
            links = null;
        }
        if (folders != null) {
            foreach (KeyValuePair<string, FolderNode> folder in folders) {
                if (folder.Value != null) {
                    folder.Value.Dispose();
                }
            }
            folders.Clear();
            folders = null;
        }
    }

    internal void AddFile(EntrySource entry) {
        // The key comes from the text after the last '/' in entry.ᜇ(). For "word/media/a.png" that
        // is "a.png".
        AltChunkPart part = new AltChunkPart(entry.ᜐ());
        part.ᜂ(GetFileName(entry.ᜇ()));
        AddFileItem(part);
    }

    internal void AddFileItem(AltChunkPart part) {
        // Only the last '/'-separated segment of the string from part.ᜂ() becomes the key, so
        // parts in different directories with the same file name collide and Add throws. A value
        // ending in '/' gives an empty key.
        string partPath = part.ᜂ();
        string[] segments = partPath.Split('/');
        string name = segments[segments.Length - 1];
        Files.Add(name, part);
    }

    internal void AddFolder(FolderNode folder) {
        // Keyed by the child's Path, so a child whose Path is null makes Add throw
        // ArgumentNullException.
        Folders.Add(folder.Path, folder);
    }

    /// <summary>
    /// The last segment is treated as the file name and is never looked up as a folder. With
    /// segments ["a","b","c.xml"] and index 0, the lookup for "a" descends because 0 &lt; 1, and
    /// the call with index 1 returns the node for "b". A single segment means the entry belongs to
    /// this node.
    /// </summary>
    internal FolderNode ResolveFolder(string[] segments, int index) {
        if (segments.Length == 1) {
            return this;
        }
        // The lookup key is the segment plus the same suffix that folder Path values carry, so the
        // suffix has to match how those keys were stored.
        string name = segments[index] + WelriTec.BookmarkStart.b("", 0);
        FolderNode folder = null;
        if (Folders.ContainsKey(name)) {
            folder = Folders[name];
        }
        if (folder == null) {
            if (name.EndsWith(WelriTec.BookmarkStart.b("", 0))) {
                return this;
            }
            folder = new FolderNode();
            folder.Path = name;
            AddFolder(folder);
        }
        // Stops one segment before the end, which is the file name.
        if (index >= segments.Length - 2) {
            return folder;
        }
        return folder.ResolveFolder(segments, index + 1);
    }

    internal void AddLink(EntrySource entry) {
        LinkItem link = new LinkItem(entry);
        // Keyed by the full string from entry.ᜇ(), not just its last segment, unlike AddFile.
        Links.Add(entry.ᜇ(), link);
    }

    internal void AddLink(AltChunkPart part) {
        LinkItem link = new LinkItem(part);
        Links.Add(part.ᜂ(), link);
    }

    private string GetFileName(string fullPath) {
        // When there is no '/', LastIndexOf returns -1, start becomes 0 and the whole string is
        // returned. A trailing '/' gives an empty string.
        int start = fullPath.LastIndexOf('/') + 1;
        int length = fullPath.Length - start;
        return fullPath.Substring(start, length);
    }

    /// <summary>
    /// Returns null rather than throwing when the name is absent. The match ignores case.
    /// </summary>
    internal AltChunkPart GetFile(string name) {
        if (Files.ContainsKey(name)) {
            return Files[name];
        }
        return null;
    }

    internal LinkItem GetLink(string name) {
        if (Links.ContainsKey(name)) {
            return Links[name];
        }
        return null;
    }

    internal FolderNode GetFolder(string name) {
        if (Folders.ContainsKey(name)) {
            return Folders[name];
        }
        return null;
    }

    internal Dictionary<string, LinkItem> AllLinks() {
        return CollectLinks(this);
    }

    /// <summary>
    /// The result uses the default case-sensitive comparer, unlike Links, and merges keys from
    /// every level. The same key appearing in two subtrees makes Add throw ArgumentException.
    /// Reading node.Links and node.Folders creates empty maps on nodes that had none.
    /// </summary>
    internal Dictionary<string, LinkItem> CollectLinks(FolderNode node) {
        Dictionary<string, LinkItem> result = new Dictionary<string, LinkItem>();
        foreach (KeyValuePair<string, LinkItem> link in node.Links) {
            result.Add(link.Key, link.Value);
        }
        foreach (KeyValuePair<string, FolderNode> folder in node.Folders) {
            // Each child gathers its own subtree through AllLinks, which starts CollectLinks on
            // that child.
            foreach (KeyValuePair<string, LinkItem> link in folder.Value.AllLinks()) {
                result.Add(link.Key, link.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// Mutates every part it returns, so the tree's parts carry the values from the latest call.
    /// Links are collected at every level, but files only on nodes with a non-empty Path, so files
    /// held directly on a root with no Path are left out.
    /// </summary>
    internal virtual List<AltChunkPart> FindFiles(string prefix) {
        List<AltChunkPart> result = new List<AltChunkPart>();
        if (links != null && links.Count > 0) {
            foreach (KeyValuePair<string, LinkItem> link in links) {
                // The new value is built from the link's current value, so each call to FindFiles
                // prepends it once more.
                link.Value.ᜂ(WelriTec.BookmarkStart.b("", 16) + link.Value.ᜂ());
                link.Value.ᜀ(WelriTec.BookmarkStart.b("", 16));
                result.Add(link.Value);
            }
        }
        if (!string.IsNullOrEmpty(path) && files != null && files.Count > 0) {
            // Ancestors' Paths are concatenated with no separator added. With Path values "a" and
            // "b" under a root with no Path, a file "x.xml" in "b" gets "ab" + "x.xml".
            string folderPath = prefix + path;
            foreach (KeyValuePair<string, AltChunkPart> file in files) {
                // The key is lower-cased first, so the later prefix and suffix tests see the name
                // in lower case whatever case it was added with.
                string name = file.Key.ToLower();
                AltChunkPart part = file.Value;
                part.ᜂ(folderPath + name);
                // Tests run in order and the first match decides the value passed to ᜀ. All the
                // StartsWith tests come before the EndsWith tests, so reordering them changes
                // which value a name gets.
                if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.StartsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.EndsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.EndsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.EndsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.EndsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.EndsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else if (name.EndsWith(WelriTec.BookmarkStart.b("", 16))) {
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                else {
                    // A name that matches none of the tests still gets a value here, so every
                    // returned part has ᜀ called exactly once.
                    part.ᜀ(WelriTec.BookmarkStart.b("", 16));
                }
                result.Add(part);
            }
        }
        if (folders != null && folders.Count > 0) {
            foreach (KeyValuePair<string, FolderNode> folder in folders) {
                FolderNode child = folder.Value;
                string childPrefix;
                // A node with no Path passes its prefix through unchanged, so a Path-less root
                // adds nothing to its descendants.
                if (string.IsNullOrEmpty(path)) {
                    childPrefix = prefix;
                }
                else {
                    childPrefix = prefix + path;
                }
                result.AddRange(child.FindFiles(childPrefix));
            }
        }
        return result;
    }

    internal FolderNode Clone() {
        // Copies through the properties, so the new maps get the same case-insensitive comparer as
        // the original's.
        FolderNode copy = new FolderNode();
        copy.Path = path;
        if (files != null && files.Count > 0) {
            foreach (string key in files.Keys) {
                // Each copied entry is the result of the part's ᜀ(), not the same instance.
                copy.Files.Add(key, files[key].ᜀ());
            }
        }
        if (links != null && links.Count > 0) {
            foreach (string key in links.Keys) {
                // The 'as' cast stores null for any copied item that is not a LinkItem instead of
                // throwing.
                copy.Links.Add(key, links[key].ᜀ() as LinkItem);
            }
        }
        if (folders != null && folders.Count > 0) {
            foreach (string key in folders.Keys) {
                // Recursing gives each child folder its own copied subtree under the same key.
                copy.Folders.Add(key, folders[key].Clone());
            }
        }
        return copy;
    }

    public FolderNode() {
    }
}
