/*
 * Computes a digest over a HashNode tree: the node's class id, then its stream entries, then its
 * child nodes, each group sorted by key with punctuation ignored. The constructor walks the whole
 * tree and finalizes the digest at once, so Digest is ready right after construction and no more
 * input can be added. Each key name is hashed as UTF-16 bytes ahead of its content, so the same
 * data stored under a different name gives a different result.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using WelriTec.Fields.Shape;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;

class ContentHasher
{
    /// <summary>
    /// Shared by every recursive Process call, so the bytes of the whole tree go into this one
    /// accumulator in traversal order.
    /// </summary>
    private readonly WelriTec.Fields.Shape.MD5 digest = new WelriTec.Fields.Shape.MD5();
    
    internal ContentHasher(HashNode properties)
    {
        Process(properties);
        digest.FinalUpdate();
    }
    
    private void Process(HashNode properties)
    {
        Guid guid = properties.GetClassId();
        AddToDigest(guid.ToByteArray());
        // Streams and child nodes are kept in separate lists so that all streams of a node are
        // hashed before any child, however their keys interleave. The comparer looks only at
        // letters, digits and underscore, so keys such as "A-b" and "Ab" compare equal and the
        // second Add throws ArgumentException.
        SortedList sortedList = new SortedList(new NormalizedKeyComparer());
        SortedList sortedList2 = new SortedList(new NormalizedKeyComparer());
        // The cast requires each HashNode to be a SortedList; the order of this first pass does
        // not matter because every entry is sorted again.
        IDictionaryEnumerator enumerator = ((SortedList)properties).GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry = (DictionaryEntry)enumerator.Current;
                string text = dictionaryEntry.Key.ToString();
                object value = dictionaryEntry.Value;
                if (value is Stream)
                {
                    if (text != BookmarkStart.b("", 4))
                    {
                        sortedList2.Add(text, value);
                    }
                }
                else
                {
                    if (!(value is HashNode))
                    {
                        // A value that is neither a Stream nor a HashNode aborts the whole hash.
                        throw new InvalidOperationException(BookmarkStart.b("", 4));
                    }
                    if (text != BookmarkStart.b("", 4))
                    {
                        sortedList.Add(text, value);
                    }
                }
            }
        }
        finally
        {
            IDisposable disposable;
            if ((disposable = enumerator as IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
        IDictionaryEnumerator enumerator2 = sortedList2.GetEnumerator();
        try
        {
            while (enumerator2.MoveNext())
            {
                DictionaryEntry dictionaryEntry2 = (DictionaryEntry)enumerator2.Current;
                this.Process((string)dictionaryEntry2.Key);
                // Only a MemoryStream passes this cast. Length is passed because GetBuffer can
                // return more than the written data, for example 256 bytes of capacity holding 10
                // bytes, and only those 10 should be hashed.
                MemoryStream memoryStream = (MemoryStream)dictionaryEntry2.Value;
                this.AddToDigest(memoryStream.GetBuffer(), (int)memoryStream.Length);
            }
        }
        finally
        {
            IDisposable disposable2;
            if ((disposable2 = enumerator2 as IDisposable) != null)
            {
                disposable2.Dispose();
            }
        }
        enumerator = sortedList.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                DictionaryEntry dictionaryEntry3 = (DictionaryEntry)enumerator.Current;
                // The child's name is hashed before recursing, so the name comes just ahead of the
                // child's class id in the digest input.
                this.Process((string)dictionaryEntry3.Key);
                this.Process((HashNode)dictionaryEntry3.Value);
            }
        }
        finally
        {
            IDisposable disposable3;
            if ((disposable3 = enumerator as IDisposable) != null)
            {
                disposable3.Dispose();
            }
        }
    }
    
    private void AddToDigest(byte[] data)
    {
        AddToDigest(data, data.Length);
    }
    
    private void AddToDigest(byte[] data, int length)
    {
        digest.Update(data, length);
    }
    
    private void Process(string text)
    {
        AddToDigest(Encoding.Unicode.GetBytes(text));
    }
    #region NormalizedKeyComparer
    private class NormalizedKeyComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            string name = ContentHasher.FormatName((string)x);
            string name2 = ContentHasher.FormatName((string)y);
            return string.CompareOrdinal(name, name2);
        }
    }
    #endregion
    #region Static
    /// <summary>
    /// Keeps only letters, digits and underscore, so "Item 1.x" becomes "Item1x". It is used only
    /// for ordering, and the hashed name keeps its original form.
    /// </summary>
    private static string FormatName(string name)
    {
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < name.Length; i++)
        {
            char c = name[i];
            if (char.IsLetterOrDigit(c) || c == '_')
            {
                stringBuilder.Append(c);
            }
        }
        return stringBuilder.ToString();
    }
    #endregion
    
    #region Properties
    /// <summary>
    /// Valid only because the constructor has already called FinalUpdate.
    /// </summary>
    internal byte[] Digest
    {
        get
        {
            return digest.Digest;
        }
    }
    #endregion
}
