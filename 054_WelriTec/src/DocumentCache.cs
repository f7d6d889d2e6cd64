/*
 * Keeps a document's images in a dictionary keyed by integer index, hands out indices that reuse
 * freed ones, and avoids storing the same image bytes twice. LoadImage probes the bytes and sends
 * raster data to FindOrCreate(byte[]) and metafile data to FindOrCreate(byte[], bool), which
 * compresses it first. Both lookups check only cached items of the same kind and byte length, then
 * compare a keyed HMACSHA1 of the incoming bytes with each item's Signature. On a miss they create
 * a DocumentImage and register it through Add, and every hit or creation increments PageIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using WelriTec;

internal class DocumentCache
{
    private Dictionary<int, DocumentImage> _items = new Dictionary<int, DocumentImage>();
    private int _imageIndex;
    private Document _document;
    /// <summary>
    /// Indices freed by Remove, handed back out by Add oldest first.
    /// </summary>
    private List<int> _deleteItems = new List<int>();

    internal DocumentCache(Document doc)
    {
        this._document = doc;
    }

    /// <summary>
    /// Example: on an empty cache the first Add gets 1 and the second gets 2. After Remove(1), the
    /// next Add reuses 1 and _imageIndex stays 2.
    /// </summary>
    internal void Add(DocumentImage Item)
    {
        int Index = 1;

        if (_deleteItems.Count > 0)
        {
            Index = _deleteItems[0];
            _deleteItems.RemoveAt(0);
        }
        else if (_items.Count > 0)
        {
            Index = _imageIndex + 1;
            _imageIndex = Index;
        }
        else
        {
            _imageIndex++;
        }

        Item.ImageIndex = Index;
        // Dictionary.Add throws if this index is already present.
        _items.Add(Index, Item);
    }

    internal bool Remove(int index)
    {
        if (_items.ContainsKey(index))
        {
            _items.Remove(index);
            // The index is queued so the next Add fills the gap instead of growing the range.
            _deleteItems.Add(index);
            return true;
        }
        return false;
    }

    internal void Clear()
    {
        foreach (DocumentImage item in _items.Values)
        {
            // Each item is reset before the dictionary drops it, and then numbering restarts at 1.
            item.Reset();
        }

        _items.Clear();
        _deleteItems.Clear();
        _imageIndex = 0;
    }

    internal DocumentImage this[int index]
    {
        get
        {
            // An unknown index yields null rather than an exception.
            if (_items.ContainsKey(index))
            {
                return _items[index];
            }
            return null;
        }
    }

    internal DocumentImage FindOrCreate(byte[] data)
    {
        HMACSHA1 hmacSHA = new HMACSHA1();
        hmacSHA.Key = DocumentImage.HashKey;
        EncryptionInfo encryptionInfo = new EncryptionInfo();
        DocumentImage docImage = null;

        foreach (DocumentImage current in _items.Values)
        {
            // Only raster entries of equal byte length are candidates, so the hash is computed
            // only when a match is possible.
            if (!current.IsMetafile && current.ImageData != null && current.ImageData.Length == data.Length)
            {
                byte[] signature = current.Signature;
                byte[] array = hmacSHA.ComputeHash(data);

                if (encryptionInfo.ᜀ(signature, array))
                {
                    docImage = current;
                    break;
                }
            }
        }

        if (docImage == null)
        {
            docImage = new DocumentImage(_document, data);
            Add(docImage);
        }

        // PageIndex goes up on both a hit and a new entry, so repeated loads of the same bytes
        // raise it each time.
        docImage.PageIndex = docImage.PageIndex + 1;
        return docImage;
    }

    internal Document OwnerDocument
    {
        get
        {
            return _document;
        }
    }

    private byte[] Compress(byte[] data)
    {
        byte[] result;

        try
        {
            MemoryStream memoryStream = new MemoryStream();
            // DeflateWriter is tried first. Any exception, including one from a partial write,
            // discards that attempt and redoes the whole input with GZipStream.
            DeflateWriter deflateWriter = new DeflateWriter(memoryStream, true);
            deflateWriter.ᜂ(data, 0, data.Length, true);
            memoryStream.Close();

            // ToArray still returns the contents after the stream is closed.
            result = memoryStream.ToArray();
        }
        catch
        {
            MemoryStream memoryStream = new MemoryStream();
            // leaveOpen is true, so closing the GZipStream flushes its final block without closing
            // memoryStream before ToArray.
            GZipStream gZipStream = new GZipStream(memoryStream, CompressionMode.Compress, true);
            gZipStream.Write(data, 0, data.Length);
            gZipStream.Close();

            result = memoryStream.ToArray();
            memoryStream.Close();
        }

        return result;
    }

    internal byte[] Decompress(byte[] data)
    {
        byte[] array;

        try
        {
            MemoryStream memoryStream = new MemoryStream(data);
            BufferedReader reader = new BufferedReader(memoryStream);
            MemoryStream memoryStream2 = new MemoryStream();
            byte[] array2 = new byte[4096];

            int num;
            while (true)
            {
                // Reads in 4096-byte chunks until the reader reports zero or a negative count.
                num = reader.ᜀ(array2, 0, array2.Length);

                if (num <= 0)
                {
                    break;
                }

                memoryStream2.Write(array2, 0, num);
            }

            memoryStream.Close();
            memoryStream = null;

            array = memoryStream2.ToArray();
            memoryStream2.Close();
            memoryStream2 = null;
        }
        catch
        {
            // The fallback reads the original bytes from the start through a fresh stream, so
            // nothing consumed by the failed attempt is lost.
            GZipStream gZipStream = new GZipStream(new MemoryStream(data), CompressionMode.Decompress, true);
            try
            {
                byte[] array3 = new byte[4096];

                MemoryStream memoryStream2 = new MemoryStream();
                try
                {
                    int num = gZipStream.Read(array3, 0, array3.Length);

                    while (num > 0)
                    {
                        memoryStream2.Write(array3, 0, num);
                        num = gZipStream.Read(array3, 0, array3.Length);
                    }

                    array = memoryStream2.ToArray();
                }
                finally
                {
                    if (memoryStream2 != null)
                    {
                        ((IDisposable)memoryStream2).Dispose();
                    }
                }
            }
            finally
            {
                if (gZipStream != null)
                {
                    ((IDisposable)gZipStream).Dispose();
                }
            }
        }

        return array;
    }

    internal DocumentImage FindOrCreate(byte[] data, bool alreadyCompressed)
    {
        // The uncompressed size is captured before data may be replaced by its compressed form.
        int Length = data.Length;

        DocumentImage docImage = null;

        if (!alreadyCompressed)
        {
            data = Compress(data);
        }

        HMACSHA1 hmacSHA = new HMACSHA1();
        hmacSHA.Key = DocumentImage.HashKey;
        EncryptionInfo encryptionInfo = new EncryptionInfo();

        using (Dictionary<int, DocumentImage>.ValueCollection.Enumerator enumerator = _items.Values.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                DocumentImage current = enumerator.Current;

                if (!current.IsMetafile)
                {
                    continue;
                }

                // Cached metafile data is stored compressed, so lengths and hashes are compared on
                // compressed bytes.
                if (current.ImageData.Length != data.Length)
                {
                    continue;
                }

                byte[] signature = current.Signature;
                byte[] array = hmacSHA.ComputeHash(data);

                if (!encryptionInfo.ᜀ(signature, array))
                {
                    continue;
                }

                docImage = current;
                break;
            }
        }

        if (docImage == null)
        {
            docImage = new DocumentImage(_document, data);
            Add(docImage);

            if (!alreadyCompressed)
            {
                // DataLength records the original size only when this call did the compression.
                docImage.DataLength = Length;
            }
        }

        docImage.PageIndex = docImage.PageIndex + 1;
        // The result is marked as a metafile, so it is never considered by the raster lookup.
        docImage.IsMetafile = true;
        return docImage;
    }

    internal DocumentImage LoadImage(byte[] data)
    {
        Image image = DocumentImage.TryCreateImage(data);
        DocumentImage result = null;

        // A null result from TryCreateImage is not a Metafile, so unreadable data takes the raster
        // path.
        if (!(image is Metafile))
        {
            result = FindOrCreate(data);
        }
        else
        {
            result = FindOrCreate(data, false);
        }

        if (image != null)
        {
            // The Image is used only to tell metafiles from rasters and is disposed once that is
            // decided.
            image.Dispose();
        }

        return result;
    }
}
