/*
 * Holds one folder of a case-insensitive tree that maps names to file parts, link entries and
 * child folders, with each map created only when first used. Zip entries are placed into the tree
 * through GetOrCreateFolder and AddSource or AddLink. GetParts later walks the tree depth-first,
 * giving each part its full lowercased path and a type tag taken from its name. CopyTree rebuilds
 * the same shape, and Dispose releases every file, link and subfolder beneath this node.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// Folder names are stored with a trailing "/" so that GetParts can build a path by plain
/// concatenation.
/// </summary>
internal class FolderNode : IDisposable
{
    protected string Name;
    protected Dictionary<string, ContentPart> FileMap;
    protected Dictionary<string, FolderNode> FolderMap;
    protected Dictionary<string, EntryLink> LinkMap;

    [SpecialName]
    internal Dictionary<string, ContentPart> Files()
    {
      // Creating the map lazily means Dispose can null it and a later call still gets a fresh,
      // empty map; keys compare ordinal and ignore case.
      if (this.FileMap == null)
        this.FileMap = new Dictionary<string, ContentPart>(StringComparer.OrdinalIgnoreCase);
      return this.FileMap;
    }

    [SpecialName]
    internal Dictionary<string, FolderNode> Folders()
    {
      if (this.FolderMap == null)
        this.FolderMap = new Dictionary<string, FolderNode>(StringComparer.OrdinalIgnoreCase);
      return this.FolderMap;
    }

    [SpecialName]
    internal Dictionary<string, EntryLink> Links()
    {
      if (this.LinkMap == null)
        this.LinkMap = new Dictionary<string, EntryLink>(StringComparer.OrdinalIgnoreCase);
      return this.LinkMap;
    }

    [SpecialName]
    internal string GetName()
    {
      return this.Name;
    }

    [SpecialName]
    internal void SetName(string name)
    {
      this.Name = name;
    }

    public void Dispose()
    {
      // Children are disposed before their map is cleared and nulled, and subfolders recurse, so
      // one call frees the whole subtree below this node.
      if (this.FileMap != null)
      {
        foreach (KeyValuePair<string, ContentPart> keyValuePair in this.FileMap)
        {
          if (keyValuePair.Value != null)
            keyValuePair.Value.Dispose();
        }
        this.FileMap.Clear();
        this.FileMap = null;
      }
      if (this.LinkMap != null)
      {
        foreach (KeyValuePair<string, EntryLink> keyValuePair in this.LinkMap)
        {
          if (keyValuePair.Value != null)
            keyValuePair.Value.Dispose();
        }
        this.LinkMap.Clear();
        this.LinkMap = null;
      }
      if (this.FolderMap == null)
        return;
      foreach (KeyValuePair<string, FolderNode> keyValuePair in this.FolderMap)
      {
        if (keyValuePair.Value != null)
          keyValuePair.Value.Dispose();
      }
      this.FolderMap.Clear();
      this.FolderMap = null;
    }

    internal void AddSource(ZipEntry entry)
    {
      // The file is keyed only by the text after the last '/', so the caller must already have
      // chosen this node as the entry's folder.
      ContentPart part = new ContentPart(entry.DataStream());
      part.fci(this.GetFileName(entry.FileName()));
      this.AddFile(part);
    }

    internal void AddFile(ContentPart part)
    {
      // The key is the last '/'-separated segment of fcj(); Add throws if a file with that name,
      // ignoring case, already exists here.
      this.Files().Add(part.fcj().Split('/')[part.fcj().Split('/').Length - 1], part);
    }

    internal void AddFolder(FolderNode folder)
    {
      this.Folders().Add(folder.GetName(), folder);
    }

    /// <summary>
    /// Walks or builds the folders named by path[index..Length-2], treating the last element as a
    /// file name. For {"word","media","image1.png"} at index 0 it finds or creates "word/",
    /// recurses at index 1 to "media/", and returns that node because 1 is not below Length-2. A
    /// single-element path returns this node.
    /// </summary>
    internal FolderNode GetOrCreateFolder(string[] path, int index)
    {
      if (path.Length == 1)
        return this;
      string key = path[index] + "/";
      FolderNode folder = null;
      if (this.Folders().ContainsKey(key))
        folder = this.Folders()[key];
      if (folder == null)
      {
        if (key.EndsWith("<unreadable>"))
          return this;
        folder = new FolderNode();
        folder.SetName(key);
        this.AddFolder(folder);
      }
      // Stopping at Length-2 keeps the final element from ever becoming a folder.
      if (index < path.Length - 2)
        return folder.GetOrCreateFolder(path, index + 1);
      return folder;
    }

    internal void AddLink(ZipEntry entry)
    {
      EntryLink link = new EntryLink(entry);
      // Links are keyed by the entry's full FileName rather than a trimmed name, unlike files.
      this.Links().Add(entry.FileName(), link);
    }

    internal void AddFileLink(ContentPart part)
    {
      EntryLink link = new EntryLink(part);
      this.Links().Add(part.fcj(), link);
    }

    private string GetFileName(string path)
    {
      // With no '/', LastIndexOf gives -1, so num is 0 and the whole string is returned; a
      // trailing '/' yields an empty string.
      int num = path.LastIndexOf('/') + 1;
      int length = path.Length - num;
      return path.Substring(num, length);
    }

    internal ContentPart FindFile(string name)
    {
      if (this.Files().ContainsKey(name))
        return this.Files()[name];
      return null;
    }

    internal EntryLink FindLink(string name)
    {
      if (this.Links().ContainsKey(name))
        return this.Links()[name];
      return null;
    }

    internal FolderNode FindFolder(string name)
    {
      if (this.Folders().ContainsKey(name))
        return this.Folders()[name];
      return null;
    }

    internal Dictionary<string, EntryLink> AllLinks()
    {
      return this.CollectLinks(this);
    }

    /// <summary>
    /// Merges this node's links with every descendant's links through AllLinks on each child. The
    /// result uses the default case-sensitive comparer, and Add throws if two nodes share a link
    /// key.
    /// </summary>
    internal Dictionary<string, EntryLink> CollectLinks(FolderNode root)
    {
      Dictionary<string, EntryLink> dictionary = new Dictionary<string, EntryLink>();
      FolderNode folderNode = root;
      foreach (KeyValuePair<string, EntryLink> keyValuePair in folderNode.Links())
        dictionary.Add(keyValuePair.Key, keyValuePair.Value);
      foreach (KeyValuePair<string, FolderNode> keyValuePair in folderNode.Folders())
      {
        foreach (KeyValuePair<string, EntryLink> keyValuePair2 in keyValuePair.Value.AllLinks())
          dictionary.Add(keyValuePair2.Key, keyValuePair2.Value);
      }
      return dictionary;
    }

    internal virtual List<ContentPart> GetParts(string prefix)
    {
      List<ContentPart> partList = new List<ContentPart>();
      // Links are listed first and tagged "rels" whatever this node's name is, so they are kept
      // even from an unnamed root.
      if (this.LinkMap != null && this.LinkMap.Count > 0)
      {
        using (Dictionary<string, EntryLink>.Enumerator enumerator = this.LinkMap.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            KeyValuePair<string, EntryLink> current = enumerator.Current;
            current.Value.fci("" + current.Value.fcj());
            current.Value.fce("rels");
            partList.Add(current.Value);
          }
        }
      }
      // Files of a node with an empty name, such as a root, are skipped; only named folders give
      // out file parts.
      if (!string.IsNullOrEmpty(this.Name) && this.FileMap != null && this.FileMap.Count > 0)
      {
        string str1 = prefix + this.Name;
        foreach (KeyValuePair<string, ContentPart> keyValuePair in this.FileMap)
        {
          // The key is lowercased before it is matched and appended, so the final path is
          // lowercase as well. Example: prefix "" and Name "word/" with key "Document.xml" give
          // "word/document.xml" tagged "document".
          string lower = keyValuePair.Key.ToLower();
          ContentPart part = keyValuePair.Value;
          part.fci(str1 + lower);
          // Tests run in order and the first match wins, so "thememanager" must come before
          // "theme" to be tagged apart. Extension checks only apply when no name prefix matched;
          // for instance "image1.png" under media falls through to ".png" and is tagged "image".
          if (lower.StartsWith("header"))
            part.fce("header");
          else if (lower.StartsWith("footer"))
            part.fce("footer");
          else if (lower.StartsWith("media"))
            part.fce("image");
          else if (lower.StartsWith("numbering"))
            part.fce("numbering");
          else if (lower.StartsWith("settings"))
            part.fce("settings");
          else if (lower.StartsWith("styles"))
            part.fce("styles");
          else if (lower.StartsWith("comments"))
            part.fce("comments");
          else if (lower.StartsWith("document"))
            part.fce("document");
          else if (lower.StartsWith("endnotes"))
            part.fce("endnotes");
          else if (lower.StartsWith("footnotes"))
            part.fce("footnotes");
          else if (lower.StartsWith("microsoft"))
            part.fce("embedded");
          else if (lower.StartsWith("fonttable"))
            part.fce("fonttable");
          else if (lower.StartsWith("thememanager"))
            part.fce("thememanager");
          else if (lower.StartsWith("theme"))
            part.fce("theme");
          else if (lower.StartsWith("people"))
            part.fce("people");
          else if (lower.StartsWith("chart"))
            part.fce("chart");
          else if (lower.StartsWith("diagrams"))
            part.fce("diagrams");
          else if (lower.StartsWith("diagram"))
            part.fce("diagrams");
          else if (lower.StartsWith("<prefix-1>"))
            part.fce("<type-1>");
          else if (lower.StartsWith("<prefix-2>"))
            part.fce("<type-2>");
          else if (lower.StartsWith("<prefix-3>"))
            part.fce("<type-3>");
          else if (lower.StartsWith("<prefix-4>"))
            part.fce("<type-4>");
          else if (lower.StartsWith("<prefix-5>"))
            part.fce("<type-5>");
          else if (lower.StartsWith("<prefix-6>"))
            part.fce("<type-6>");
          else if (lower.EndsWith(".gif") || lower.EndsWith(".png"))
            part.fce("image");
          else if (lower.EndsWith(".jpeg") || lower.EndsWith(".jpg"))
            part.fce("image");
          else if (lower.EndsWith(".bin"))
            part.fce("bin");
          else if (lower.EndsWith(".emf"))
            part.fce("image");
          else
            part.fce("unknown");
          partList.Add(part);
        }
      }
      if (this.FolderMap != null && this.FolderMap.Count > 0)
      {
        foreach (FolderNode folderNode in this.FolderMap.Values)
        {
          // An unnamed node adds nothing to the prefix, so the children of a root with no name
          // start from the same prefix the root got.
          string childPrefix = string.IsNullOrEmpty(this.Name) ? prefix : prefix + this.Name;
          List<ContentPart> collection = folderNode.GetParts(childPrefix);
          partList.AddRange(collection);
        }
      }
      return partList;
    }

    internal FolderNode CopyTree()
    {
      // The copy's maps come from the accessors, so they keep the case-insensitive comparer. Files
      // take the value of fce(), links take fck() cast to EntryLink, and folders recurse through
      // CopyTree.
      FolderNode folderNode = new FolderNode();
      folderNode.SetName(this.Name);
      if (this.FileMap != null)
      {
        foreach (string key in this.FileMap.Keys)
          folderNode.Files().Add(key, this.FileMap[key].fce());
      }
      if (this.LinkMap != null)
      {
        foreach (string key in this.LinkMap.Keys)
          folderNode.Links().Add(key, this.LinkMap[key].fck() as EntryLink);
      }
      if (this.FolderMap != null && this.FolderMap.Count > 0)
      {
        foreach (string key in this.FolderMap.Keys)
          folderNode.Folders().Add(key, this.FolderMap[key].CopyTree());
      }
      return folderNode;
    }
}
