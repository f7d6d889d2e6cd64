/*
 * Holds a tree of folders, each keeping case-insensitive maps of files, entries and child folders
 * that are created on first use. Records are placed by path: EnsureFolder walks the folder chain
 * from split path parts, and AddFile or AddEntry then stores an item under its key in the chosen
 * folder. MatchFiles and FlattenEntries walk the tree depth-first to gather items, and MatchFiles
 * also rewrites each item's path from the folder names along the way. Clone rebuilds the structure
 * recursively, and Dispose tears it down recursively, leaving every map null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

internal class FolderNode : IDisposable
{
  protected string name;
  /// <summary>
  /// The three maps stay null until a Get method or an Add call creates them. The getters build
  /// them with OrdinalIgnoreCase, so keys that differ only in letter case collide.
  /// </summary>
  protected Dictionary<string, FileEntry> files;
  protected Dictionary<string, FolderNode> folders;
  protected Dictionary<string, Entry> entries;

  internal Dictionary<string, FileEntry> GetFiles()
  {
    if (files == null)
      files = new Dictionary<string, FileEntry>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    return this.files;
  }

  internal Dictionary<string, FolderNode> GetFolders()
  {
    if (folders == null)
      folders = new Dictionary<string, FolderNode>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    return this.folders;
  }

  internal Dictionary<string, Entry> GetEntries()
  {
    if (entries == null)
      entries = new Dictionary<string, Entry>((IEqualityComparer<string>) StringComparer.OrdinalIgnoreCase);
    return this.entries;
  }

  internal string GetName() => name;

  internal void SetName(string value) => name = value;

  /// <summary>
  /// Disposes every non-null file, entry and child folder, which recurses down the tree, then
  /// clears and nulls each map. A later Get call returns a fresh empty map.
  /// </summary>
  public void Dispose()
  {
    if (files != null)
    {
      foreach (KeyValuePair<string, FileEntry> keyValuePair in files)
      {
        if (keyValuePair.Value != null)
          keyValuePair.Value.Dispose();
      }
      files.Clear();
      this.files = (Dictionary<string, FileEntry>) null;
    }
    if (entries != null)
    {
      foreach (KeyValuePair<string, Entry> keyValuePair in entries)
      {
        if (keyValuePair.Value != null)
          keyValuePair.Value.Dispose();
      }
      entries.Clear();
      this.entries = (Dictionary<string, Entry>) null;
    }
    if (folders == null)
      return;
    foreach (KeyValuePair<string, FolderNode> keyValuePair in folders)
    {
      if (keyValuePair.Value != null)
        keyValuePair.Value.Dispose();
    }
    folders.Clear();
    this.folders = (Dictionary<string, FolderNode>) null;
  }

  internal void AddFile(SourceRecord record)
  {
    // The file takes only the last segment of the record's path as its own path, which
    // AddFile(FileEntry) then uses as the key.
    FileEntry file = new FileEntry(record.ᜐ());
    file.ᜂ(this.GetLastSegment(record.ᜇ()));
    this.AddFile(file);
  }

  /// <summary>
  /// The key is the text after the last slash of the file's path, so "docs/readme.txt" is stored as
  /// "readme.txt". Dictionary.Add throws if that name already exists here, ignoring case.
  /// </summary>
  internal void AddFile(FileEntry file)
  {
    string[] strArray = file.ᜂ().Split('/');
    string fileName = strArray[strArray.Length - 1];
    this.GetFiles().Add(fileName, file);
  }

  /// <summary>
  /// Keyed by the folder's name as given, which in EnsureFolder includes a trailing slash; a
  /// duplicate name throws.
  /// </summary>
  internal void AddFolder(FolderNode folder) => this.GetFolders().Add(folder.GetName(), folder);

  /// <summary>
  /// A single part means the item sits in this folder. Otherwise each part plus "/" is looked up
  /// among the child folders, and the walk goes one level deeper per part, stopping before the last
  /// part, which is the item itself. For ["a","b","c"] from index 0 it finds "a/", recurses with
  /// index 1, finds "b/" there and returns it because 1 &gt;= 3 - 2.
  /// </summary>
  internal FolderNode EnsureFolder(string[] parts, int index)
  {
    if (parts.Length == 1)
      return this;
    string folderName = parts[index] + '/'.ToString(CultureInfo.CurrentCulture);
    FolderNode folder = (FolderNode) null;
    if (this.GetFolders().ContainsKey(folderName))
      folder = this.GetFolders()[folderName];
    if (folder == null)
    {
      if (folderName.EndsWith('/'.ToString(CultureInfo.CurrentCulture), StringComparison.Ordinal))
        return this;
      folder = new FolderNode();
      folder.SetName(folderName);
      this.AddFolder(folder);
    }
    return index >= parts.Length - 2 ? folder : folder.EnsureFolder(parts, ++index);
  }

  /// <summary>
  /// Unlike AddFile, both AddEntry overloads key the entry by the whole string rather than by its
  /// last "/" segment; a duplicate key throws.
  /// </summary>
  internal void AddEntry(SourceRecord record)
  {
    Entry entry = new Entry(record);
    this.GetEntries().Add(record.ᜇ(), entry);
  }

  internal void AddEntry(FileEntry file)
  {
    Entry entry = new Entry(file);
    this.GetEntries().Add(file.ᜂ(), entry);
  }

  private string GetLastSegment(string path)
  {
    // LastIndexOf gives -1 when there is no slash, so the whole string is kept. For "a/b.txt" the
    // start is 2 and the length is 7 - 2 = 5, giving "b.txt"; a trailing slash gives an empty
    // string.
    return path.Substring(path.LastIndexOf('/') + 1, path.Length - (path.LastIndexOf('/') + 1));
  }

  /// <summary>
  /// The three finders return null for a missing key instead of throwing, and they create the map
  /// if it was null.
  /// </summary>
  internal FileEntry FindFile(string key) => !GetFiles().ContainsKey(key) ? (FileEntry) null : GetFiles()[key];

  internal Entry FindEntry(string key) => !GetEntries().ContainsKey(key) ? (Entry) null : GetEntries()[key];

  internal FolderNode FindFolder(string key) => !GetFolders().ContainsKey(key) ? (FolderNode) null : GetFolders()[key];

  internal Dictionary<string, Entry> FlattenEntries() => this.CollectEntries(this);

  /// <summary>
  /// Copies this folder's entries, then each child's flattened entries, depth-first. The result
  /// uses the default case-sensitive comparer, and Add throws if the same key appears in two
  /// folders of the tree.
  /// </summary>
  internal Dictionary<string, Entry> CollectEntries(FolderNode folder)
  {
    Dictionary<string, Entry> result = new Dictionary<string, Entry>();
    foreach (KeyValuePair<string, Entry> keyValuePair in folder.GetEntries())
      result.Add(keyValuePair.Key, keyValuePair.Value);
    foreach (KeyValuePair<string, FolderNode> keyValuePair1 in folder.GetFolders())
    {
      foreach (KeyValuePair<string, Entry> keyValuePair2 in keyValuePair1.Value.FlattenEntries())
        result.Add(keyValuePair2.Key, keyValuePair2.Value);
    }
    return result;
  }

  /// <summary>
  /// Results come in this order: this folder's entries, then its files, then each child's results.
  /// Paths are written onto the stored objects themselves, so the changes persist after the call.
  /// </summary>
  internal virtual List<FileEntry> MatchFiles(string parentPath)
  {
    List<FileEntry> result = new List<FileEntry>();
    if (this.entries != null && this.entries.Count > 0)
    {
      foreach (KeyValuePair<string, Entry> pair in this.entries)
      {
        Entry entry = pair.Value;
        // Each entry gets a leading slash added to its current path on every call.
        entry.ᜂ('/'.ToString(CultureInfo.CurrentCulture) + entry.ᜂ());
        entry.ᜀ('/'.ToString(CultureInfo.CurrentCulture));
        result.Add((FileEntry) entry);
      }
    }
    // Files are gathered only in a folder with a non-empty name, so an unnamed root contributes
    // none.
    if (!string.IsNullOrEmpty(this.name) && this.files != null && this.files.Count > 0)
    {
      // Names set by EnsureFolder end with a slash, so with parentPath "a/" and name "b/" a key
      // "x.txt" becomes "a/b/x.txt". Keys are first lowercased with the current culture.
      string path = parentPath + this.name;
      foreach (KeyValuePair<string, FileEntry> pair in this.files)
      {
        string key = pair.Key.ToLower();
        FileEntry file = pair.Value;
        file.ᜂ(path + key);
        if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.StartsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.EndsWith("", StringComparison.Ordinal) || key.EndsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.EndsWith("", StringComparison.Ordinal) || key.EndsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.EndsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else if (key.EndsWith("", StringComparison.Ordinal))
          file.ᜀ("");
        else
          file.ᜀ("");
        result.Add(file);
      }
    }
    if (this.folders != null && this.folders.Count > 0)
    {
      foreach (KeyValuePair<string, FolderNode> pair in this.folders)
      {
        FolderNode folder = pair.Value;
        // An unnamed folder passes its parent path through unchanged, so children of the root
        // start from the caller's prefix.
        string childPath = string.IsNullOrEmpty(this.name) ? parentPath : parentPath + this.name;
        result.AddRange((IEnumerable<FileEntry>) folder.MatchFiles(childPath));
      }
    }
    return result;
  }

  /// <summary>
  /// Builds a new node with the same name and copies each map key by key. Files come from each
  /// file's ᜀ() result, and entries from ᜀ() cast with as, so a result that is not an Entry is
  /// stored as null. Folders are copied by recursive Clone. A source map that is null or empty
  /// leaves the copy's map null until first use.
  /// </summary>
  internal FolderNode Clone()
  {
    FolderNode copy = new FolderNode();
    copy.SetName(this.name);
    if (this.files != null)
    {
      foreach (string key in this.files.Keys)
        copy.GetFiles().Add(key, this.files[key].ᜀ());
    }
    if (this.entries != null)
    {
      foreach (string key in this.entries.Keys)
        copy.GetEntries().Add(key, this.entries[key].ᜀ() as Entry);
    }
    if (this.folders != null)
    {
      foreach (string key in this.folders.Keys)
        copy.GetFolders().Add(key, this.folders[key].Clone());
    }
    return copy;
  }
}
