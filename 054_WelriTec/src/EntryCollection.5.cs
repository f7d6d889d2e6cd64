/*
 * Keeps embedded images in a dictionary keyed by integer ids that the collection hands out,
 * reusing ids freed by Remove before minting new ones. Loading image bytes first decides whether
 * they form a metafile. Metafiles are compressed and matched only against metafile entries; other
 * images are matched raw against non-metafile entries. Matching filters candidates on byte length,
 * then compares a keyed HMAC-SHA1 of the incoming bytes with each candidate's signature. A match
 * returns the existing entry instead of adding another.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using WelriTec;

internal class EntryCollection
{
    /// <summary>
    /// Maps an id to its image; the ids are the values Add writes into each entry's Identifier.
    /// </summary>
    private Dictionary<int, EmbeddedImage> entries = new Dictionary<int, EmbeddedImage>();
    /// <summary>
    /// Ids released by Remove, in release order; Add takes from the front, so the oldest freed id
    /// is reused first.
    /// </summary>
    private List<int> freeIds = new List<int>();
    /// <summary>
    /// Highest id produced by the counter branches of Add; only Clear resets it to zero.
    /// </summary>
    private int lastId;
    private Document document;

    internal EmbeddedImage this[int id]
    {
        get
        {
            // An unknown id gives null rather than an exception.
            if (entries.ContainsKey(id))
                return entries[id];
            return null;
        }
    }

    internal Document Document
    {
        get
        {
            return document;
        }
    }

    internal EntryCollection(Document document)
    {
        this.document = document;
    }

    internal void Add(EmbeddedImage entry)
    {
        // Example on a new collection: the first Add takes the empty branch, so id 1 and lastId 1.
        // The next Add gets ++lastId, id 2. After Remove(1), the next Add reuses 1 and lastId
        // stays 2.
        int id;
        if (freeIds.Count > 0)
        {
            id = freeIds[0];
            freeIds.RemoveAt(0);
        }
        else if (entries.Count > 0)
        {
            id = ++lastId;
        }
        else
        {
            id = 1;
            lastId++;
        }

        entry.Identifier = id;
        entries.Add(id, entry);
    }

    internal bool Remove(int id)
    {
        // Only an id actually present is queued for reuse, so a second Remove of the same id
        // returns false and cannot queue it twice.
        if (entries.ContainsKey(id))
        {
            entries.Remove(id);
            freeIds.Add(id);
            return true;
        }

        return false;
    }

    internal void Clear()
    {
        // Each entry is cleared before the dictionary drops it; with lastId back at zero, the next
        // Add starts again at id 1.
        foreach (var value in entries.Values)
        {
            value.Clear();
        }

        entries.Clear();
        freeIds.Clear();
        lastId = 0;
    }

    internal EmbeddedImage FindByHash(byte[] data)
    {
        EmbeddedImage entry = null;
        var computer = new HMACSHA1();
        computer.Key = EmbeddedImage.HmacKey;

        // The incoming bytes are hashed under EmbeddedImage.HmacKey and, for each candidate,
        // passed with that entry's ComputeSignature result to HashMatcher.ᜀ; a true result ends
        // the search.
        var csp = new HashMatcher();
        foreach (var x in entries.Values)
        {
            // Metafile entries are left to FindOrAddByHash, and entries with no bytes or a
            // different length are skipped before any hashing.
            if (x.IsMetafile)
                continue;
            if (x.imageBytes == null)
                continue;
            if (x.imageBytes.Length != data.Length)
                continue;

            if (csp.ᜀ(x.ComputeSignature(), computer.ComputeHash(data)))
            {
                entry = x;
                break;
            }
        }

        if (entry == null)
        {
            // No match: the raw bytes become a new entry with a freshly assigned id.
            entry = new EmbeddedImage(document, data);
            Add(entry);
        }
        else
        {
            data = null;
        }

        // Offset is incremented on every call, for a found entry and a newly created one alike.
        entry.Offset = entry.Offset + 1;
        return entry;
    }

    internal EmbeddedImage FindOrAddByHash(byte[] data, bool isCompressed)
    {
        // Length before compression, kept for ByteLength.
        int length = data.Length;
        EmbeddedImage entry = null;
        // Comparison runs on compressed bytes, so uncompressed input is compressed first, and a
        // candidate's stored bytes must have the compressed length to be considered.
        if (!isCompressed)
        {
            data = Compress(data);
        }

        var computer = new HMACSHA1();
        computer.Key = EmbeddedImage.HmacKey;

        var csp = new HashMatcher();
        foreach (var x in entries.Values)
        {
            if (!x.IsMetafile)
                continue;
            if (x.imageBytes.Length != data.Length)
                continue;

            if (csp.ᜀ(x.ComputeSignature(), computer.ComputeHash(data)))
            {
                entry = x;
                break;
            }
        }

        if (entry == null)
        {
            entry = new EmbeddedImage(document, data);
            Add(entry);
            // ByteLength records the uncompressed size only when this method did the compressing;
            // pre-compressed input leaves it untouched here.
            if (!isCompressed)
            {
                entry.ByteLength = length;
            }
        }
        else
        {
            data = null;
        }

        entry.Offset = entry.Offset + 1;
        // Found or new, the entry is marked as a metafile.
        entry.IsMetafile = true;
        return entry;
    }

    internal EmbeddedImage LoadEntry(byte[] data)
    {
        // The image is built only to test its type and is disposed straight away; the bytes, not
        // the image, are what get stored.
        var image = EmbeddedImage.CreateImage(data);
        EmbeddedImage entry;
        bool isMetafile = image is System.Drawing.Imaging.Metafile;
        if (image is IDisposable)
            ((IDisposable)image).Dispose();
        if (isMetafile)
        {
            // Metafiles take the compressing path with isCompressed false; other formats are
            // matched as given.
            entry = FindOrAddByHash(data, false);
        }
        else
        {
            entry = FindByHash(data);
        }

        return entry;
    }

    private byte[] Compress(byte[] data)
    {
        byte[] result;
        try
        {
            var memory = new System.IO.MemoryStream();
            // DeflateStreamWriter is tried first; any exception falls back to GZip.
            var zlib = new DeflateStreamWriter(memory, true);
            zlib.ᜂ(data, 0, data.Length, true);
            memory.Close();
            // ToArray still works after a MemoryStream has been closed.
            result = memory.ToArray();
        }
        catch
        {
            var memory = new System.IO.MemoryStream();
            // leaveOpen true keeps memory usable after closing the GZip stream, and the Close call
            // flushes the remaining compressed bytes into it.
            var zip = new System.IO.Compression.GZipStream(memory, System.IO.Compression.CompressionMode.Compress, true);
            zip.Write(data, 0, data.Length);
            zip.Close();
            result = memory.ToArray();
            memory.Close();
        }

        return result;
    }

    internal byte[] Decompress(byte[] data)
    {
        byte[] result = null;

        try
        {
            var memory = new System.IO.MemoryStream(data);
            var zlib = new BlockReader(memory);
            var memory2 = new System.IO.MemoryStream();
            var buffer = new byte[4096];
            int length;
            // Reads through BlockReader in 4096-byte chunks until its ᜀ returns zero or less.
            while ((length = zlib.ᜀ(buffer, 0, buffer.Length)) > 0)
            {
                memory2.Write(buffer, 0, length);
            }

            memory.Close();
            memory = null;
            result = memory2.ToArray();
            memory2.Close();
            memory2 = null;
        }
        catch
        {
            // If the block reader throws, the same input is decoded as GZip; an exception there is
            // not caught and reaches the caller.
            var zip = new System.IO.Compression.GZipStream(new System.IO.MemoryStream(data), System.IO.Compression.CompressionMode.Decompress, true);
            try
            {
                var buffer = new byte[4096];
                var memory = new System.IO.MemoryStream();
                try
                {
                    int length;
                    while ((length = zip.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        memory.Write(buffer, 0, length);
                    }

                    result = memory.ToArray();
                }
                finally
                {
                    if (memory != null)
                        ((IDisposable)memory).Dispose();
                }
            }
            finally
            {
                if (zip != null)
                    ((IDisposable)zip).Dispose();
            }
        }

        return result;
    }
}
