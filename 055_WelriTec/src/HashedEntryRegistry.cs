/*
 * Keeps the image entries of one document under integer keys and reuses freed keys before
 * allocating new ones. Incoming image bytes are matched against existing entries by length and
 * HMAC-SHA1 signature, so identical images share one entry. Metafiles are compressed before
 * matching and stored compressed. Other images are matched and stored as given. Every lookup that
 * returns an entry increments its PageNumber.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;

internal class HashedEntryRegistry
{
    /// <summary>
    /// Holds keys released by Unregister. Register takes from this list, oldest first, before
    /// growing m_currKey.
    /// </summary>
    private Dictionary<int, ImageEntry> m_keyValuePairs = new Dictionary<int, ImageEntry>();

    private List<int> m_freeKeyValues = new List<int>();

    private int m_currKey;

    private WelriTec.Document m_document;

    internal HashedEntryRegistry(WelriTec.Document document)
    {
        this.m_document = document;
    }

    /// <summary>
    /// Returns null for an unknown key instead of throwing.
    /// </summary>
    internal ImageEntry this[int key]
    {
        get
        {
            if (this.m_keyValuePairs.ContainsKey(key))
            {
                return this.m_keyValuePairs[key];
            }
            return null;
        }
    }

    internal WelriTec.Document Document
    {
        get
        {
            return this.m_document;
        }
    }

    /// <summary>
    /// For example: register A gets 1, B gets 2, unregistering 1 queues it, and registering C gets
    /// 1 again while m_currKey stays 2. The key is also written into entry.ImageIndex.
    /// </summary>
    internal void Register(ImageEntry entry)
    {
        int currKey = 1;
        if (this.m_freeKeyValues.Count > 0)
        {
            currKey = this.m_freeKeyValues[0];
            this.m_freeKeyValues.RemoveAt(0);
        }
        else if (this.m_keyValuePairs.Count > 0)
        {
            this.m_currKey = this.m_currKey + 1;
            currKey = this.m_currKey;
        }
        else
        {
            this.m_currKey++;
        }
        entry.ImageIndex = currKey;
        this.m_keyValuePairs.Add(currKey, entry);
    }

    internal bool Unregister(int key)
    {
        if (this.m_keyValuePairs.ContainsKey(key))
        {
            this.m_keyValuePairs.Remove(key);
            this.m_freeKeyValues.Add(key);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Resets each entry before dropping it and sets the counter to 0, so numbering starts again at
    /// 1.
    /// </summary>
    internal void Clear()
    {
        foreach (ImageEntry entry in this.m_keyValuePairs.Values)
        {
            entry.Reset();
        }
        this.m_keyValuePairs.Clear();
        this.m_freeKeyValues.Clear();
        this.m_currKey = 0;
    }

    /// <summary>
    /// Considers only non-metafile entries. The cheap length comparison runs before the signature
    /// comparison.
    /// </summary>
    internal ImageEntry FindOrAddByHash(byte[] data)
    {
        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = ImageEntry.HashKey;
        BinaryHelper comparer = new BinaryHelper();
        ImageEntry result = null;
        foreach (ImageEntry entry in this.m_keyValuePairs.Values)
        {
            if (entry.IsMetafile)
            {
                continue;
            }
            if (entry.ImageData != null && entry.ImageData.Length == data.Length && comparer.AreEqual(entry.ComputeSignature(), hmac.ComputeHash(data)))
            {
                result = entry;
                break;
            }
        }
        if (result == null)
        {
            result = new ImageEntry(this.m_document, data);
            this.Register(result);
        }
        data = null;
        result.PageNumber = result.PageNumber + 1;
        return result;
    }

    /// <summary>
    /// Compresses uncompressed input first, so the comparison runs against the stored compressed
    /// bytes of metafile entries.
    /// </summary>
    internal ImageEntry GetOrCreate(byte[] data, bool isCompressed)
    {
        int length = data.Length;
        if (!isCompressed)
        {
            data = this.CompressBytes(data);
        }
        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = ImageEntry.HashKey;
        BinaryHelper comparer = new BinaryHelper();
        ImageEntry result = null;
        foreach (ImageEntry entry in this.m_keyValuePairs.Values)
        {
            if (!entry.IsMetafile)
            {
                continue;
            }
            if (entry.ImageData.Length == data.Length && comparer.AreEqual(entry.ComputeSignature(), hmac.ComputeHash(data)))
            {
                result = entry;
                break;
            }
        }
        if (result == null)
        {
            result = new ImageEntry(this.m_document, data);
            this.Register(result);
            // ByteLength records the original size only when this method did the compression.
            if (!isCompressed)
            {
                result.ByteLength = length;
            }
        }
        data = null;
        result.PageNumber = result.PageNumber + 1;
        // Set even on a match, so the returned entry is always flagged as a metafile.
        result.IsMetafile = true;
        return result;
    }

    /// <summary>
    /// Loads the bytes as an image to choose the path: metafiles are stored compressed, and
    /// everything else goes through the plain hash match.
    /// </summary>
    internal ImageEntry LoadImageEntry(byte[] data)
    {
        Image image = ImageEntry.TryLoadImage(data);
        ImageEntry result = null;
        if (image is Metafile)
        {
            result = this.GetOrCreate(data, false);
        }
        else
        {
            result = this.FindOrAddByHash(data);
        }
        return result;
    }

    /// <summary>
    /// Tries the deflate writer and falls back to GZip on any exception, so the output format
    /// depends on which path succeeded.
    /// </summary>
    private byte[] CompressBytes(byte[] data)
    {
        byte[] result;
        try
        {
            MemoryStream stream = new MemoryStream();
            DeflateWriter writer = new DeflateWriter(stream, true);
            writer.Write(data, 0, data.Length, true);
            stream.Close();
            result = stream.ToArray();
        }
        catch
        {
            MemoryStream stream = new MemoryStream();
            GZipStream gzip = new GZipStream(stream, CompressionMode.Compress, true);
            gzip.Write(data, 0, data.Length);
            // The GZip stream is closed before ToArray so its remaining output is flushed.
            // leaveOpen keeps the memory stream usable.
            gzip.Close();
            result = stream.ToArray();
            stream.Close();
        }
        return result;
    }

    /// <summary>
    /// Mirrors CompressBytes: it tries the deflate reader and falls back to GZip if reading throws,
    /// copying in 4096-byte chunks until Read returns 0.
    /// </summary>
    internal byte[] DecompressBytes(byte[] data)
    {
        byte[] result = null;
        try
        {
            MemoryStream input = new MemoryStream(data);
            DeflateReader reader = new DeflateReader(input);
            MemoryStream output = new MemoryStream();
            byte[] buffer = new byte[4096];
            int read;
            while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
            input.Close();
            result = output.ToArray();
            output.Close();
        }
        catch
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress, true))
            {
                byte[] buffer = new byte[4096];
                using (MemoryStream output = new MemoryStream())
                {
                    int read = 0;
                    do
                    {
                        read = gzip.Read(buffer, 0, buffer.Length);
                        if (read > 0)
                        {
                            output.Write(buffer, 0, read);
                        }
                    }
                    while (read > 0);
                    result = output.ToArray();
                }
            }
        }
        return result;
    }
}
