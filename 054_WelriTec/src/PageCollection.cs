/*
 * Keeps the images embedded in a document under integer indexes and hands back an existing entry
 * instead of a new one when incoming bytes match it. LoadImage sends metafiles to GetOrCreate,
 * which compresses the bytes and searches stored entries. Other images go to GetOrCreateByHash,
 * which searches unstored entries using the raw bytes. Both fall back to Add, which assigns the
 * index. Remove frees an index for a later Add to reuse, and Clear resets every entry and restarts
 * numbering.
 */
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using System.IO.Compression;

/// <summary>
/// 文档中嵌入图片的集合，相同内容只保存一份
/// </summary>
internal partial class ImageCollection
{
    /// <summary>
    /// Entries keyed by their assigned index; Add never gives two live entries the same key.
    /// </summary>
    private Dictionary<int, ImageData> images = new Dictionary<int, ImageData>();
    /// <summary>
    /// Indexes released by Remove; Add takes them oldest first before issuing any new index.
    /// </summary>
    private List<int> freeIndexes = new List<int>();

    /// <summary>
    /// Highest index issued so far; it is zero only before the first Add or after Clear.
    /// </summary>
    private int lastIndex = 0;
    private WelriTec.Document document;

    internal ImageCollection(WelriTec.Document document)
    {
        this.document = document;
    }

    internal ImageData this[int index]
    {
        get
        {
            if (images.ContainsKey(index))
            {
                return images[index];
            }
            return null;
        }
    }

    internal WelriTec.Document Document
    {
        get
        {
            return document;
        }
    }

    internal void Add(ImageData image)
    {
        // Index choice: a freed index first, otherwise the one after lastIndex. From empty, the
        // first Add gives 1 and sets lastIndex to 1, and the second gives 2; after removing 1 from
        // {1, 2}, the next Add reuses 1.
        int index = 1;
        if (freeIndexes.Count > 0)
        {
            index = freeIndexes[0];
            freeIndexes.RemoveAt(0);
        }
        else if (images.Count > 0)
        {
            index = ++(this.lastIndex);
        }
        else
        {
            this.lastIndex++;
        }

        // The entry is told its index before it is stored, so the table key and the entry agree.
        image.SetImageIndex(index);
        images.Add(index, image);
    }

    internal bool Remove(int index)
    {
        if (images.ContainsKey(index))
        {
            // lastIndex is left as is; the freed index waits in freeIndexes for the next Add.
            images.Remove(index);
            freeIndexes.Add(index);
            return true;
        }
        return false;
    }

    internal void Clear()
    {
        foreach (ImageData image in images.Values)
        {
            // Each entry is reset before the table drops it, and numbering then starts again at 1.
            image.Reset();
        }

        images.Clear();
        freeIndexes.Clear();
        lastIndex = 0;
    }

    internal ImageData GetOrCreateByHash(byte[] data)
    {
        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = ImageData.HashKey;
        CipherUtility codec = new CipherUtility();
        ImageData found = null;
        // A candidate must be unstored and hold bytes of the same length, and its ComputeHash
        // result must equal the keyed HMAC-SHA1 of the new data; the first such entry wins.
        foreach (ImageData image in images.Values)
        {
            if (!image.IsStored()
                && image.imageBytes != null
                && image.imageBytes.Length == data.Length
                && codec.AreEqual(image.ComputeHash(), hmac.ComputeHash(data)))
            {
                found = image;
                break;
            }
        }

        if (found == null)
        {
            found = new ImageData(document, data);
            Add(found);
        }

        hmac.Clear();
        // Whether reused or new, the entry's revision rises by one on every call.
        found.SetRevision(found.GetRevision() + 1);
        return found;
    }

    internal ImageData GetOrCreate(byte[] data, bool compressed)
    {
        // Taken before compressing so that a new entry can record the uncompressed size.
        int originalLength = data.Length;

        if (!compressed)
        {
            data = Compress(data);
        }

        HMACSHA1 hmac = new HMACSHA1();
        hmac.Key = ImageData.HashKey;
        CipherUtility codec = new CipherUtility();
        ImageData found = null;
        foreach (ImageData image in images.Values)
        {
            // Only stored entries are candidates here, the opposite of GetOrCreateByHash, so
            // lengths and hashes are compared on the compressed form.
            if (image.IsStored()
                && image.imageBytes.Length == data.Length
                && codec.AreEqual(image.ComputeHash(), hmac.ComputeHash(data)))
            {
                found = image;
                break;
            }
        }

        if (found == null)
        {
            found = new ImageData(document, data);
            Add(found);
            if (!compressed)
            {
                // Set only when this call did the compressing, since with compressed input the
                // original size is not known here.
                found.SetByteLength(originalLength);
            }
        }

        hmac.Clear();
        found.SetRevision(found.GetRevision() + 1);
        // Marking the entry stored makes it a candidate for later GetOrCreate calls and excludes
        // it from GetOrCreateByHash.
        found.SetStored(true);
        return found;
    }

    internal ImageData LoadImage(byte[] data)
    {
        // The decoded image is only tested for being a metafile and then disposed; when decoding
        // yields null, the data takes the hash path.
        Image image = ImageData.TryDecodeImage(data);
        ImageData result = null;
        bool isMetafile = image is Metafile;
        if (image != null)
        {
            image.Dispose();
        }

        if (isMetafile)
        {
            result = GetOrCreate(data, false);
        }
        else
        {
            result = GetOrCreateByHash(data);
        }

        return result;
    }

    private byte[] Compress(byte[] data)
    {
        byte[] result;
        try
        {
            MemoryStream stream = new MemoryStream();
            // The last argument leaves the memory stream open, so closing the writer flushes the
            // compressed bytes into it; ToArray still returns them after the stream is closed.
            ZlibDataStream writer = new ZlibDataStream(stream, CompressionMode.Compress, true);
            writer.Write(data, 0, data.Length);
            writer.Close();
            stream.Close();
            result = stream.ToArray();
        }
        catch
        {
            MemoryStream stream = new MemoryStream();
            GZipStream gzip = new GZipStream(stream, CompressionMode.Compress, true);
            gzip.Write(data, 0, data.Length);
            gzip.Close();
            result = stream.ToArray();
            stream.Close();
        }

        return result;
    }

    internal byte[] Decompress(byte[] data)
    {
        byte[] result;
        try
        {
            MemoryStream input = new MemoryStream(data);
            ZlibDataStream reader = new ZlibDataStream(input, CompressionMode.Decompress);
            MemoryStream output = new MemoryStream();
            byte[] buffer = new byte[4096];
            int read = 0;
            // Reads 4096-byte chunks until Read returns zero, appending each chunk to the output.
            do
            {
                read = reader.Read(buffer, 0, buffer.Length);
                if (read > 0)
                {
                    output.Write(buffer, 0, read);
                }
            } while (read > 0);
            input.Close();
            input = null;
            result = output.ToArray();
            output.Close();
            output = null;
        }
        catch
        {
            using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress, true))
            {
                byte[] buffer = new byte[4096];
                using (MemoryStream output = new MemoryStream())
                {
                    while (true)
                    {
                        int read = gzip.Read(buffer, 0, buffer.Length);
                        if (read <= 0)
                        {
                            break;
                        }

                        output.Write(buffer, 0, read);
                    }

                    result = output.ToArray();
                }
            }
        }

        return result;
    }
}
