/*
 * Models one folder in a tree of packaged content. Each folder holds three dictionaries, created
 * on first use: files keyed by their last path segment, child folders keyed by name, and entries.
 * Files and entries are added one at a time, and Navigate walks a split path down through
 * slash-terminated child names. AllEntries gathers entries from the whole subtree. FindFiles walks
 * the tree depth first, passing each file the accumulated folder prefix plus its lowercased key
 * through ᜂ and returning everything in one list, while Copy rebuilds the tree recursively.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;

class PackageFolder
{
	/// <summary>
	/// Navigate looks children up by segment plus "/", so a folder is found only if its name ends
	/// with "/". FindFiles joins this name directly after the base path.
	/// </summary>
	protected string NodeName;
    /// <summary>
    /// The three tables start null and are created on first use by Files, Folders and Entries.
    /// FindFiles and Copy read the fields directly and check for null, so they don't create empty
    /// tables.
    /// </summary>
    protected Dictionary<string, dz> FileTable;
    protected Dictionary<string, PackageFolder> FolderTable;
    protected Dictionary<string, ea> EntryTable;
    internal Dictionary<string, dz> Files()
    {
        if (FileTable == null)
        {
            FileTable = new Dictionary<string, dz>();

        }
        return FileTable;
    }

    internal Dictionary<string, PackageFolder> Folders()
    {
        if (FolderTable == null)
        {
            FolderTable = new Dictionary<string, PackageFolder>();
        }

        return FolderTable;
    }

    internal Dictionary<string, ea> Entries()
    {
        if (EntryTable == null)
        {
            EntryTable = new Dictionary<string, ea>();
        }
        return EntryTable;
    }

    internal string Name()
    {
        return NodeName;
    }
    internal void SetName(string name)
    {
        NodeName = name;
    }
	
	internal void ImportFile(sprᯝ source)
	{
		dz file = new dz(source.ᜐ());
		// AddFile keys the file by splitting file.ᜂ() on '/'.
		file.ᜂ(GetLastSegment(source.ᜇ()));
		AddFile(file);
	}
	
	internal void AddFile(dz file)
	{
		// Only the part after the last '/' becomes the key, e.g. "docs/readme.txt" is stored as
		// "readme.txt". A second file with the same last segment makes Dictionary.Add throw
		// ArgumentException.
		string[] parts = file.ᜂ().Split('/');
		string fileName = parts[parts.Length - 1];
		Files().Add(fileName, file);
	}
    
    internal void AddFolder(PackageFolder folder)
    {
        // Add throws ArgumentException if a folder with the same name is already present.
        Folders().Add(folder.Name(), folder);
    }

    /// <summary>
    /// A one-element path returns this folder whatever the index. Otherwise it looks up path[index]
    /// + "/" among the children and recurses until index reaches path.Length - 2, so the last
    /// element is never walked. E.g. ["a","b","f.txt"] from index 0 finds "a/", then "b/", and
    /// returns "b/". When a key is missing, the current folder is returned.
    /// </summary>
    internal PackageFolder Navigate(string[] path, int index)
    {
        if (path.Length == 1)
            return this;
        else
        {
            string key = path[index] + "/";
            PackageFolder result = null;
            if (Folders().ContainsKey(key))
            {
                result = Folders()[key];
            }
            if (result == null)
            {
                if (key.EndsWith("/"))
                    return this;
                result = new PackageFolder();
                result.SetName(key);
                this.AddFolder(result);
            }
            if (index < path.Length - 2)
                return result.Navigate(path, index + 1);
            else
                return result;
        }
    }
    
    internal void AddEntry(sprᯝ source)
    {
        ea entry = new ea(source);
        // Entries are keyed by the full source.ᜇ() value, not by its last segment as files are,
        // and a duplicate key throws.
        Entries().Add(source.ᜇ(), entry);
    }

    internal void AddEntryForFile(dz file)
    {
        ea entry = new ea(file);
        // Keyed by the full file.ᜂ() value, so two files with the same last segment in different
        // paths don't collide here.
        Entries().Add(file.ᜂ(), entry);
    }
    
    private string GetLastSegment(string path)
    {
        // LastIndexOf returns -1 when there is no '/', so start becomes 0 and the whole string is
        // returned. "a/b/c" gives start 4, length 1, "c", and a trailing '/' gives an empty
        // string.
        int start = path.LastIndexOf('/') + 1;
        int length = (path.Length - start);
        return path.Substring(start, length);
    }

    internal dz GetFile(string name)
    {
        // Returns null instead of throwing when the name is absent, as GetEntry and GetFolder also
        // do.
        if (Files().ContainsKey(name))
            return Files()[name];

        return null;
    }

    internal ea GetEntry(string name)
    {
        if (Entries().ContainsKey(name))
            return Entries()[name];

        return null;
    }

    internal PackageFolder GetFolder(string name)
    {
        if (Folders().ContainsKey(name))
            return Folders()[name];

        return null;
        
    }
    
    internal Dictionary<string, ea> AllEntries()
    {
        return CollectEntries(this);
    }
    /// <summary>
    /// Merges this folder's entries with those of every descendant, recursing through AllEntries on
    /// each child. Because one flat dictionary is built, the same key appearing in two folders
    /// makes Add throw.
    /// </summary>
    internal Dictionary<string, ea> CollectEntries(PackageFolder folder)
    {
        Dictionary<string, ea> result =
            new Dictionary<string, ea>();
        PackageFolder current = folder;
        foreach (KeyValuePair<string, ea> entry in
            current.Entries())
            result.Add(entry.Key, entry.Value);
        
        foreach (KeyValuePair<string, PackageFolder> child in
            current.Folders())
        {
            Dictionary<string, ea> childEntries =
                child.Value.AllEntries();
            foreach (KeyValuePair<string, ea> entry in
                childEntries)
                result.Add(entry.Key, entry.Value);
        }
        
        return result;
    }
    
    /// <summary>
    /// Results are ordered depth first: this folder's entries, then its files, then each child's
    /// results in dictionary order. The stored objects are changed in place rather than copied.
    /// </summary>
    internal virtual List<dz> FindFiles(string basePath)
    {
        List<dz> result;
        
        result = new List<dz>();
        
        if (EntryTable != null && EntryTable.Count > 0)
        {
            foreach (KeyValuePair<string, ea> entry in Entries())
            {
                // Because the entry itself is modified, every call to FindFiles prepends another
                // "@" to each entry's ᜂ value.
                entry.Value.ᜂ("@" + entry.Value.ᜂ());
                entry.Value.ᜀ("@");
                result.Add(entry.Value);
            }
        }
        
        // Only a named folder lists its files. A root with null or empty NodeName skips its own
        // files but still descends into its children.
        if (!string.IsNullOrEmpty(NodeName) && FileTable != null && FileTable.Count > 0)
        {
            // For example, basePath "root/", NodeName "img/" and key "Logo.PNG" give
            // "root/img/logo.png". The key is lowercased before the prefix is applied and before
            // the character checks.
            string prefix = basePath + NodeName;
            foreach (KeyValuePair<string, dz> pair in
                Files())
            {
                string fileName = pair.Key.ToLower();
                dz file = pair.Value;
                file.ᜂ(prefix + fileName);
                if (fileName.StartsWith("@"))
                    file.ᜀ("");
                else if (fileName.StartsWith("^"))
                    file.ᜀ("");
                else if (fileName.StartsWith("<"))
                    file.ᜀ("");
                else if (fileName.StartsWith("*"))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if (fileName.StartsWith(""))
                    file.ᜀ("");
                else if ((fileName.EndsWith("@")) || (fileName.EndsWith("/")))
                    file.ᜀ("");
                else if ((fileName.EndsWith(">")) || (fileName.EndsWith("+")))
                    file.ᜀ("");
                else if (fileName.EndsWith("$"))
                    file.ᜀ("");
                else if (fileName.EndsWith("~"))
                    file.ᜀ("");
                result.Add(file);
            }
        }
        
        if (FolderTable != null && FolderTable.Count > 0)
        {
            foreach (KeyValuePair<string, PackageFolder> child in
                Folders())
            {
                // An unnamed folder adds nothing to the prefix, so its children receive the same
                // basePath it was given.
                string childPath = "";
                if (!string.IsNullOrEmpty(NodeName))
                    childPath = basePath + NodeName;
                else 
                    childPath = basePath;
                result.AddRange(child.Value.FindFiles(childPath));
            }
        }
        
        return result;
    }
    /// <summary>
    /// Child folders are copied recursively, while files and entries go through ᜀ(). An entry whose
    /// ᜀ() result isn't an ea is stored as null by the as cast. The copy's tables are created only
    /// when the source table has items.
    /// </summary>
    internal PackageFolder Copy()
    {
        PackageFolder copy = new PackageFolder();
        copy.SetName(NodeName);
        
        if (FileTable != null)
        {
            if (FileTable.Count > 0)
            {
                foreach (string key
                    in FileTable.Keys)
                {
                    copy.Files().Add(key, FileTable[key].ᜀ());
                }
            }
            
        }
        
        if (EntryTable != null)
        {
            if (EntryTable.Count > 0)
            {
                foreach (string key in
                    EntryTable.Keys)
                {
                    copy.Entries().Add(key, (EntryTable[key].ᜀ() as ea));
                }
            }
        }
        
        if (FolderTable != null)
        {
            if (FolderTable.Count > 0)
            {
                foreach (string key in
                    FolderTable.Keys)
                {
                    copy.Folders().Add(key, FolderTable[key].Copy());
                }
            }
            
        }
        
        return copy;
    }
        
}
