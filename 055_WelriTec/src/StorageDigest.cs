using WelriTec;
using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Computes an MD5 digest over a storage, its streams and its sub-storages
/// </summary>
internal class StorageDigest
{
    private readonly WelriTec.Fields.Shape.MD5 impl = new WelriTec.Fields.Shape.MD5();

    internal StorageDigest(Storage storage)
    {
        CalculateMd5(storage);
        impl.FinalUpdate();
    }

    private void CalculateMd5(Storage storage)
    {
        Guid class_id = storage.GetClassId();

        UpdateMd5(class_id.ToByteArray());

        SortedList streamProps = new SortedList(new NameComparer());
        SortedList storageProps = new SortedList(new NameComparer());

        //Split streams and sub-storages, sort them by name 
        foreach (DictionaryEntry entry in (SortedList)storage)
        {
            string name = entry.Key.ToString();
            object value = entry.Value;

            if (value is Stream)
            {
                if (name != BookmarkStart.b("", 16) && name != BookmarkStart.b("", 16))
                    streamProps.Add(name, value);
            }
            else if (value is Storage)
            {
                if (name != BookmarkStart.b("", 16) && name != BookmarkStart.b("", 16))
                    storageProps.Add(name, value);
            }
            else
            {
                throw new InvalidOperationException(BookmarkStart.b("WelriTec.PropertyCore.YieldToBookmark.cs", 16));
            }
        }

        //MD5 all streams first
        foreach (DictionaryEntry entry in streamProps)
        {
            UpdateWithStringValue((string)entry.Key);

            MemoryStream memory_stream = (MemoryStream)entry.Value;
            UpdateMd5(memory_stream.GetBuffer(), (int)memory_stream.Length);
        }

        //then all sub-storages, recursively
        foreach (DictionaryEntry entry in storageProps)
        {
            UpdateWithStringValue((string)entry.Key);

            CalculateMd5((Storage)entry.Value);
        }
    }

    private void UpdateMd5(byte[] buffer)
    {
        UpdateMd5(buffer, buffer.Length);
    }

    private void UpdateMd5(byte[] buffer, int length)
    {
        impl.Update(buffer, length);
    }

    private void UpdateWithStringValue(string value)
    {
        UpdateMd5(Encoding.Unicode.GetBytes(value));
    }

    /// <returns>The name with every character removed that is neither a letter, a digit nor an underscore.</returns>
    private static string TrimPropertyName(string name)
    {
        StringBuilder result = new StringBuilder();
        for (int i = 0; i < name.Length; ++i)
        {
            char c = name[i];
            if (char.IsLetterOrDigit(c) || c == '_')
                result.Append(c);
        }

        return result.ToString();
    }

    /// <summary>
    /// Comparer used to sort entries by name and make MD5 stable
    /// </summary>
    private class NameComparer : IComparer
    {
        #region IComparer Members

        public int Compare(object entry1, object entry2)
        {
            string name1 = TrimPropertyName((string)entry1);
            string name2 = TrimPropertyName((string)entry2);

            return string.CompareOrdinal(name1, name2);
        }


        #endregion
    }

    /// <summary>
    /// Gets the md5 checksum of all the data passed to this instance
    /// </summary>
    internal byte[] GetDigest()
    {
        return impl.Digest;
    }
}
