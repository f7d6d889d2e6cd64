/*
 * Models one folder in an in-memory tree of files, links and child folders, each held in its own
 * name-keyed table that ignores case. Callers add entries with AddEntry, AddFile and AddLink, and
 * use ResolveDirectory to walk a split path down to the folder that should receive an item.
 * FindFiles walks the tree depth first and returns a flat list, rewriting each item's label into a
 * full path and giving it a content type. AllLinks gathers every link in the subtree, Clone copies
 * the tree, and Dispose releases it from the top down.
 */
using WelriTec;
using System;
using System.Collections.Generic;

internal class DirectoryNode : IDisposable
{
    /// <summary>
    /// Folder name. It is joined directly onto path prefixes in FindFiles with no separator added,
    /// and a null or empty name makes FindFiles skip this folder's own files.
    /// </summary>
    protected string NodeName;
    /// <summary>
    /// Files keyed by the last '/' segment of their label. Like the other two tables, it stays null
    /// until its accessor or an add first needs it.
    /// </summary>
    protected Dictionary<string, FileEntry> FileTable;
    protected Dictionary<string, DirectoryNode> DirectoryTable;
    protected Dictionary<string, LeafNode> LinkTable;

    // Methods
    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<string, FileEntry> Files()
    {
        // Created lazily with an ordinal, case-insensitive comparer, so "A.xml" and "a.xml" count
        // as one key. A second Add under either spelling throws.
        if (FileTable == null)
        {
            FileTable = new Dictionary<string, FileEntry>(StringComparer.OrdinalIgnoreCase);
        }
        return FileTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<string, DirectoryNode> Subdirectories()
    {
        if (DirectoryTable == null)
        {
            DirectoryTable = new Dictionary<string, DirectoryNode>(StringComparer.OrdinalIgnoreCase);
        }
        return DirectoryTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal Dictionary<string, LeafNode> Links()
    {
        if (LinkTable == null)
        {
            LinkTable = new Dictionary<string, LeafNode>(StringComparer.OrdinalIgnoreCase);
        }
        return LinkTable;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Name()
    {
        return NodeName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void Name(string value)
    {
        NodeName = value;
    }

    /// <summary>
    /// Disposes files first, then links, then child folders, each of which recurses. Null values
    /// are skipped. Each table is then cleared and set to null, so a later accessor call gives back
    /// a fresh empty table rather than the old entries.
    /// </summary>
    public void Dispose()
    {
        if (FileTable != null)
        {
            foreach (KeyValuePair<string, FileEntry> pair in FileTable)
            {
                if (pair.Value != null)
                {
                    pair.Value.Dispose();
                }
            }
            FileTable.Clear();
            FileTable = null;
        }
        if (LinkTable != null)
        {
            foreach (KeyValuePair<string, LeafNode> pair2 in LinkTable)
            {
                if (pair2.Value != null)
                {
                    pair2.Value.Dispose();
                }
            }
            LinkTable.Clear();
            LinkTable = null;
        }
        if (DirectoryTable != null)
        {
            foreach (KeyValuePair<string, DirectoryNode> pair3 in DirectoryTable)
            {
                if (pair3.Value != null)
                {
                    pair3.Value.Dispose();
                }
            }
            DirectoryTable.Clear();
            DirectoryTable = null;
        }
    }

    /// <summary>
    /// Wraps the entry's data stream in a new FileEntry and labels it with only the text after the
    /// last '/'. For example, "a/b/c.xml" becomes "c.xml".
    /// </summary>
    internal void AddEntry(FileSystemEntry ooo)
    {
        FileEntry value = new FileEntry(ooo.DataStream);
        value.Label(GetLastSegment(ooo.FileName));
        AddFile(value);
    }

    internal void AddFile(FileEntry sdt)
    {
        // The key is taken again from the label's last '/' segment, so a full-path label and a
        // bare name file under the same key. A duplicate key throws from Dictionary.Add.
        string[] strArray = sdt.Label().Split(new char[] { '/' });
        string key = strArray[strArray.Length - 1];
        Files().Add(key, sdt);
    }

    /// <summary>
    /// The child is keyed by its current Name. A name that is already present, in any letter case,
    /// throws.
    /// </summary>
    internal void AddDirectory(DirectoryNode node)
    {
        Subdirectories().Add(node.Name(), node);
    }

    /// <summary>
    /// Walks the path segments in aaa, starting at index bbb. Each lookup key is the segment with a
    /// fixed suffix appended. Descent stops at index aaa.Length - 2, so the last element, normally
    /// the file name, is never used as a folder. For example, with {"a","b","f"} and bbb = 0, it
    /// looks up "a"+suffix, recurses with bbb = 1, and returns the node found for "b"+suffix. A
    /// single-element path returns this at once.
    /// </summary>
    internal DirectoryNode ResolveDirectory(string[] aaa, int bbb)
    {
        string key;
        DirectoryNode node;
        if (aaa.Length == 1)
        {
            return this;
        }
        key = aaa[bbb] + BookmarkStart.b("ݰݒۯܲݰ⁰", 4);
        node = null;
        if (Subdirectories().ContainsKey(key))
        {
            node = Subdirectories()[key];
        }
        if (node == null)
        {
            // The key always ends with the suffix appended above, so on a miss this test decides
            // the result. When it holds, the item stays in the current folder.
            if (key.EndsWith(BookmarkStart.b("ݰݒۯܲݰ⁰", 4)))
            {
                return this;
            }
            node = new DirectoryNode();
            node.Name(key);
            AddDirectory(node);
        }
        if (bbb >= aaa.Length - 2)
        {
            return node;
        }
        // Recursion moves one segment deeper in the child, keeping the same array.
        return node.ResolveDirectory(aaa, bbb + 1);
    }

    internal void AddLink(FileSystemEntry moo)
    {
        LeafNode value = new LeafNode(moo);
        // Links from a FileSystemEntry are keyed by the entry's full FileName. Links from a
        // FileEntry are keyed by its Label. Neither is cut down to its last segment, unlike files.
        Links().Add(moo.FileName, value);
    }

    internal void AddLink(FileEntry sdt)
    {
        LeafNode value = new LeafNode(sdt);
        Links().Add(sdt.Label(), value);
    }

    private string GetLastSegment(string iaa)
    {
        // With no '/', LastIndexOf gives -1 and startIndex becomes 0, so the whole string comes
        // back. A trailing '/' gives an empty string.
        int startIndex = iaa.LastIndexOf('/') + 1;
        int length = iaa.Length - startIndex;
        return iaa.Substring(startIndex, length);
    }

    /// <summary>
    /// Lookup is a single level and ignores case. These finders return null on a miss instead of
    /// throwing and never search child folders.
    /// </summary>
    internal FileEntry FindFile(string iaa)
    {
        if (Files().ContainsKey(iaa))
        {
            return Files()[iaa];
        }
        return null;
    }

    internal LeafNode FindLink(string iaa)
    {
        if (Links().ContainsKey(iaa))
        {
            return Links()[iaa];
        }
        return null;
    }

    internal DirectoryNode FindDirectory(string iaa)
    {
        if (Subdirectories().ContainsKey(iaa))
        {
            return Subdirectories()[iaa];
        }
        return null;
    }

    internal Dictionary<string, LeafNode> AllLinks()
    {
        return CollectLinks(this);
    }

    /// <summary>
    /// Copies this folder's links, then adds the result of AllLinks for each child, which recurses
    /// through the whole subtree. The result dictionary uses the default case-sensitive comparer.
    /// Because keys are not qualified by folder, the same link key appearing in two folders makes
    /// Add throw ArgumentException.
    /// </summary>
    internal Dictionary<string, LeafNode> CollectLinks(DirectoryNode root)
    {
        Dictionary<string, LeafNode> ls = new Dictionary<string, LeafNode>();
        DirectoryNode node = root;
        foreach (KeyValuePair<string, LeafNode> pair in node.Links())
        {
            ls.Add(pair.Key, pair.Value);
        }
        foreach (KeyValuePair<string, DirectoryNode> pair2 in node.Subdirectories())
        {
            foreach (KeyValuePair<string, LeafNode> pair3 in pair2.Value.AllLinks())
            {
                ls.Add(pair3.Key, pair3.Value);
            }
        }
        return ls;
    }

    /// <summary>
    /// fff is the path prefix built up by the parents. Links, files and then child folders are
    /// added in that order, so each folder's items come before those of its descendants. Labels and
    /// content types are set on the stored objects themselves, so the changes remain after the
    /// call.
    /// </summary>
    internal virtual List<FileEntry> FindFiles(string fff)
    {
        List<FileEntry> list = new List<FileEntry>();
        if ((LinkTable != null) && (LinkTable.Count > 0))
        {
            foreach (KeyValuePair<string, LeafNode> pair4 in LinkTable)
            {
                // Prepends a fixed prefix to each link's current label and gives every link the
                // same fixed content type. A second call prepends the prefix again.
                pair4.Value.Label(BookmarkStart.b("楰樲బ籴", 1) + pair4.Value.Label());
                pair4.Value.SetContentType(BookmarkStart.b("景ቻ składቺ", 1));
                list.Add(pair4.Value);
            }
        }
        if (!string.IsNullOrEmpty(NodeName) && (FileTable != null) && (FileTable.Count > 0))
        {
            // The full label is the parent prefix, this folder's name and the lowercased key,
            // concatenated with nothing in between.
            string prefix = fff + NodeName;
            foreach (KeyValuePair<string, FileEntry> pair in FileTable)
            {
                // Matching is done on the lowercased key, so every prefix and suffix test below is
                // effectively case-insensitive. The tests run in order and the first match wins,
                // so a broader test placed earlier would hide a later, more specific one.
                string str2 = pair.Key.ToLower();
                FileEntry value = pair.Value;
                value.Label(prefix + str2);
                if (str2.StartsWith(BookmarkStart.b("ݱ঱ܹ⁹র", 1)))
                {
                    value.SetContentType(BookmarkStart.b("䩲딲", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("౱᬴ܹ⅝ڙ⁞Ⴐ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ؐఢᴲҲЯê", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("൱᬴ܹ⅝࿏⁀Ⴐ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("겲놲ࠐᦐࠐꠐꠐ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("龱髹骭骩骳鼾饰", 1)))
                {
                    value.SetContentType(BookmarkStart.b("૱କఽएඳઽ࣍එඑ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("ੲăĻ⌍īıŢĭį", 1)))
                {
                    value.SetContentType(BookmarkStart.b("৲უറ浼ౕขಙ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("ੲ⌧ĺĶĬĶ⌀ā", 1)))
                {
                    value.SetContentType(BookmarkStart.b("β΃Ж΄ͥ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("㨲Ȳ〰ଯଶ᷂", 1)))
                {
                    value.SetContentType(BookmarkStart.b("LLྻमज⁷४ऱ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("쬱ꔽ魵鬹髿輽", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ೱप⁂ไৠඝ൫", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("쬱ঽꀭ髿鱱輳", 1)))
                {
                    value.SetContentType(BookmarkStart.b("咲⃩⅟䌃ڤड⌻ॱ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("昰면歳欵歹屻攱", 1)))
                {
                    value.SetContentType(BookmarkStart.b("しபத書ယȈ৸", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("ᤱ쬭㠭욹⌻⤷ྍ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ᨐerrorᨑޱū", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("蜱鈹舿襭艽覻輱", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ᨐerrorᨑൖʸΒ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("躱釽訿蘭訹蜻؁", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ীைௌ࡭㯝ಋ৾", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("爱砳硵砹珽礿춱ꊳ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ੳ⛴ሶጸᬺ⅀⅀", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("轱虹骭○起; ؁Ṳ ~,", 1)))
                {
                    value.SetContentType(BookmarkStart.b("┳ॼ⌿Ⰽ⌽⅑ⅅ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("ጱ쬭㠭욹⌻⤷ྍ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("ੳ኷⬽ἿЁὁ῍ͣύ]ῑ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("爱砳硵Խ璵砹珽礿춱ꊳ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("︱굽䢽ౙ뒹烻", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("↱쬭㠭욹⌻ጷℍ눑", 1)))
                {
                    value.SetContentType(BookmarkStart.b("못ⅼᅾ疐亜甎䛖්ಒ৘", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("躱釽訿蜻؁", 1)))
                {
                    value.SetContentType(BookmarkStart.b("⓱ⅼᅾذ肐꘲䚔平篖ꢘ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("वमऴहब⁗ढग", 1)))
                {
                    value.SetContentType(BookmarkStart.b("못ⅼᅾذ甎䛖", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("૱୽ବᘻཱྀୖඳඑ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("못ⅼᅾƀƏĹ疐亜", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("咲ࡩऻॱ卢ण⌻ॱ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("못ⅼᅾذ肐꘲䚔平篖ꢘ", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("伱ᖳṭẵ₸Ↄ⁍", 1)))
                {
                    value.SetContentType(BookmarkStart.b("못ⅼᅾ靐쨒靔靖둘䫼࿳", 1));
                }
                else if (str2.StartsWith(BookmarkStart.b("૱७࣋ებᘻཱྀୖඳඑ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("景ሻቺዺ፨ᔸ豛", 1));
                }
                else if (str2.EndsWith(BookmarkStart.b("ݰবߢݳݰ⁰", 1)) || str2.EndsWith(BookmarkStart.b("౰ᰞݸقݯ群⁞Ⴐ", 1)))
                {
                    value.SetContentType(BookmarkStart.b("봰፴ᒲᤴንᰶὸῺ欼৾", 1));
                }
                else if (str2.EndsWith(BookmarkStart.b("౰ᰞܾ৾⁃⁂Ⴐܳ", 1)) || str2.EndsWith(BookmarkStart.b("㨲䀲ଗଢ᷀", 1)))
                {
                    value.SetContentType(BookmarkStart.b("舰海", 1));
                }
                else if (str2.EndsWith(BookmarkStart.b("䀲଍", 1)))
                {
                    value.SetContentType(BookmarkStart.b("㳰佲", 1));
                }
                else if (str2.EndsWith(BookmarkStart.b("Ⰲ଍", 1)))
                {
                    value.SetContentType(BookmarkStart.b("못ⅼᅾذ", 1));
                }
                else
                {
                    // Fallback content type for any file that no earlier test matched.
                    value.SetContentType(BookmarkStart.b("褰浯", 1));
                }
                list.Add(value);
            }
        }
        if ((DirectoryTable != null) && (DirectoryTable.Count > 0))
        {
            foreach (KeyValuePair<string, DirectoryNode> pair2 in DirectoryTable)
            {
                DirectoryNode node = pair2.Value;
                // An unnamed folder adds nothing to the prefix, so children of an unnamed root get
                // the caller's prefix unchanged.
                string path = string.IsNullOrEmpty(NodeName) ? fff : fff + NodeName;
                list.AddRange(node.FindFiles(path));
            }
        }
        return list;
    }

    /// <summary>
    /// Builds a new node with the same name. It copies each file with Clone, each link with
    /// Duplicate and each child folder by a recursive Clone, keeping the original keys. The 'as'
    /// casts give null if those calls return another type. The copy's tables come from the lazy
    /// accessors and so also ignore case.
    /// </summary>
    internal DirectoryNode Clone()
    {
        DirectoryNode node = new DirectoryNode();
        node.Name(NodeName);
        if (FileTable != null)
        {
            foreach (string str in FileTable.Keys)
            {
                node.Files().Add(str, FileTable[str].Clone() as FileEntry);
            }
        }
        if (LinkTable != null)
        {
            foreach (string str2 in LinkTable.Keys)
            {
                node.Links().Add(str2, LinkTable[str2].Duplicate() as LeafNode);
            }
        }
        if (DirectoryTable != null)
        {
            foreach (string str3 in DirectoryTable.Keys)
            {
                node.Subdirectories().Add(str3, DirectoryTable[str3].Clone());
            }
        }
        return node;
    }
}
