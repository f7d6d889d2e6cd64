using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Cryptography;
using WelriTec;

internal class PageCache
{
	/// <summary>
	/// Last assigned id
	/// </summary>
	private int lastId;

	/// <summary>
	/// Parsed Document
	/// </summary>
	private Document document;

	/// <summary>
	/// Default constructor
	/// </summary>
	/// <param name="doc">The document the entries belong to</param>
	internal PageCache(Document doc)
	{
		this.document = doc;
	}

	/// <summary>
	/// Stored entries, the keys are ids
	/// </summary>
	private Dictionary<int, CacheEntry> entries = new Dictionary<int, CacheEntry>();

	/// <summary>
	/// Ids released by removed entries, reused first
	/// </summary>
	private List<int> freeIds = new List<int>();

	/// <summary>
	/// Get a specified entry according to its id
	/// </summary>
	/// <param name="uid">Entry's id</param>
	/// <returns>The entry if found, else null</returns>
	internal CacheEntry this[int uid]
	{
		get
		{
			if (this.entries.ContainsKey(uid))
				return this.entries[uid];
			return null;
		}
	}

	/// <summary>
	/// The document the entries belong to
	/// </summary>
	internal Document SourceDocument
	{
		get
		{
			return this.document;
		}
	}

	/// <summary>
	/// Append an entry to this cache and assign it an id
	/// </summary>
	/// <param name="pic">The entry to be added</param>
	internal void Insert(CacheEntry pic)
	{
		int uid = 1;
		// A released id is reused before a new one is drawn, so ids stay low; the oldest freed id
		// goes first.
		if (this.freeIds.Count > 0)
		{
			uid = this.freeIds[0];
			this.freeIds.RemoveAt(0);
		}
		else if (this.entries.Count > 0)
		{
			this.lastId += 1;
			uid = this.lastId;
		}
		else
		{
			// On an empty cache the entry takes id 1 and lastId moves from 0 to 1, so the next new
			// id is 2. If entries were evicted without ClearAll, lastId keeps counting and old
			// values are not reused unless they sit in freeIds.
			this.lastId += 1;
		}
		pic.ᜀ(uid);
		// Add throws if the id is already present, so ids handed out here must not collide with
		// stored keys.
		this.entries.Add(uid, pic);
	}

	/// <summary>
	/// Remove an entry from this cache
	/// </summary>
	/// <param name="uid">The id of the entry to be removed</param>
	/// <returns>If success, return true, else return false</returns>
	internal bool Evict(int uid)
	{
		if (this.entries.ContainsKey(uid))
		{
			this.entries.Remove(uid);
			this.freeIds.Add(uid);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Remove all entries
	/// </summary>
	internal void ClearAll()
	{
		foreach (CacheEntry pic in this.entries.Values)
		{
			pic.ᜋ();
		}
		this.entries.Clear();
		this.freeIds.Clear();
		this.lastId = 0;
	}

	/// <summary>
	/// Find an entry with the same data, or append a new one; its reference count is raised
	/// </summary>
	/// <param name="imageBuffer">The image data</param>
	/// <returns>The matching or newly added entry</returns>
	internal CacheEntry FindByContent(byte[] imageBuffer)
	{
		HMACSHA1 hmac = new HMACSHA1();
		hmac.Key = CacheEntry.evc;
		HashComparer idFac = new HashComparer();
		CacheEntry basePicture = null;

		//hash it
		//if an image with the same hash source already exists
		//make this one the same picture
		foreach (CacheEntry pic in this.entries.Values)
		{
			if (!pic.ᜆ() && pic.eve != null)
			{
				// Entries of a different length cannot match, so the hash is skipped for them.
				if (pic.eve.Length != imageBuffer.Length)
					continue;

				// The incoming buffer is hashed once per length-matching candidate, not once per
				// call.
				if (idFac.ᜀ(pic.ᜁ(), hmac.ComputeHash(imageBuffer)))
				{
					basePicture = pic;
					break;
				}
			}
		}

		//insert new image
		if (basePicture == null)
		{
			//is new
			basePicture = new CacheEntry(this.document, imageBuffer);
			this.Insert(basePicture);
		}

		hmac.Clear();
		imageBuffer = null;
		// Every hit or insert raises the reference count by one, so a new entry starts at 1.
		basePicture.ᜂ(basePicture.ᜇ() + 1);

		return basePicture;
	}

	/// <summary>
	/// Find an entry with the same data, or append a new one; the data is compressed unless kept for Word
	/// </summary>
	/// <param name="imageBuffer">The image data</param>
	/// <param name="intendForWord">Whether the data is kept as it is</param>
	/// <returns>The matching or newly added entry</returns>
	internal CacheEntry GetOrStore(byte[] imageBuffer, bool intendForWord)
	{
		HMACSHA1 hmac = new HMACSHA1();
		hmac.Key = CacheEntry.evc;
		HashComparer idFac = new HashComparer();
		CacheEntry basePicture = null;

		// The uncompressed length is kept before compression replaces the buffer, so the entry can
		// record it.
		int bufferLen = imageBuffer.Length;
		//compress the data unless it is kept for Word
		if (intendForWord == false)
			imageBuffer = Compress(imageBuffer);

		//hash it
		//if an image with the same hash source already exists
		//make this one the same picture
		foreach (CacheEntry pic in this.entries.Values)
		{
			if (pic.ᜆ())
			{
				// Lengths and hashes here are of the compressed bytes, so only data compressed the
				// same way can match.
				if (pic.eve.Length != imageBuffer.Length)
					continue;

				if (idFac.ᜀ(pic.ᜁ(), hmac.ComputeHash(imageBuffer)))
				{
					basePicture = pic;
					break;
				}
			}
		}

		//is new
		if (basePicture == null)
		{
			basePicture = new CacheEntry(this.document, imageBuffer);
			this.Insert(basePicture);
			// Only new compressed entries record the original length; a matched entry keeps what
			// it had.
			if (intendForWord == false)
				basePicture.ᜁ(bufferLen);
		}

		hmac.Clear();
		imageBuffer = null;
		basePicture.ᜂ(basePicture.ᜇ() + 1);
		// The flag is set on matches too, so an entry first added through FindByContent is marked
		// by a later hit here.
		basePicture.ᜀ(true);
		return basePicture;
	}

	/// <summary>
	/// Add an image by its data; metafiles are stored compressed
	/// </summary>
	/// <param name="imageBuffer">The image data</param>
	/// <returns>The entry of the added image</returns>
	internal CacheEntry GetImageEntry(byte[] imageBuffer)
	{
		Image oriImage = CacheEntry.ᜀ(imageBuffer);

		//add a new picture
		CacheEntry newPic = null;
		// Metafiles go through the compressing path; all other images are matched on their raw
		// bytes.
		if (oriImage is Metafile)
			newPic = GetOrStore(imageBuffer, false);
		else
			newPic = FindByContent(imageBuffer);
		if (oriImage != null)
			oriImage.Dispose();
		return newPic;
	}

	#region utils
	/// <summary>
	/// Compress a byte[]
	/// </summary>
	/// <param name="data">The data to compress</param>
	/// <returns>A compressed byte array of the original data</returns>
	private byte[] Compress(byte[] data)
	{
		byte[] buffer;

		try
		{
			MemoryStream compingStream = new MemoryStream();
			// The stream is told to leave the MemoryStream open, so ToArray still works after the
			// write.
			CompressingStream targetStream = new CompressingStream(compingStream, true);
			targetStream.ᜂ(data, 0, data.Length, true);
			// ToArray still returns the contents of a closed MemoryStream.
			compingStream.Close();
			buffer = compingStream.ToArray();
		}
		//fallback to the gzip
		catch
		{
			// If the built-in codec throws, the whole input is compressed again from the start
			// with GZip, so no partial output is mixed in.
			MemoryStream srcStm = new MemoryStream();
			System.IO.Compression.GZipStream targetStream = new System.IO.Compression.GZipStream(
				srcStm, System.IO.Compression.CompressionMode.Compress, true);
			targetStream.Write(data, 0, data.Length);
			// GZip writes its final block only on Close, so the stream must be closed before
			// ToArray.
			targetStream.Close();
			buffer = srcStm.ToArray();
			srcStm.Close();
		}
		return buffer;
	}

	/// <summary>
	/// Decompress a byte[]
	/// </summary>
	/// <param name="data">The data to decompress</param>
	/// <returns>An uncompressed reconstruction of the src data</returns>
	internal byte[] Decompress(byte[] data)
	{
		byte[] buffer;
		int outBufferLength;
		try
		{
			MemoryStream ds = new MemoryStream(data);
			DecompressingReader udStm
				= new DecompressingReader(ds);
			MemoryStream targetStream = new MemoryStream();
			byte[] targetbyte = new byte[4096];
			while (true)
			{
				// A read of zero means the end of the data; output grows 4096 bytes at a time.
				outBufferLength = udStm.ᜀ(targetbyte, 0, targetbyte.Length);
				if (outBufferLength > 0)
					targetStream.Write(targetbyte, 0, outBufferLength);
				else
					break;
			}
			ds.Close();
			ds = null;
			buffer = targetStream.ToArray();
			targetStream.Close();
			targetStream = null;
		}
		catch
		{
			// Data the built-in reader rejects is treated as GZip; if it is not GZip either, the
			// exception reaches the caller.
			using (System.IO.Compression.GZipStream decompStm = new System.IO.Compression.GZipStream(
				new MemoryStream(data), System.IO.Compression.CompressionMode.Decompress, true))
			{
				while (true)
				{
					byte[] buffer2 = new byte[4096];
					using (MemoryStream uncompStm = new MemoryStream())
					{
						int noRead = 0;
						do
						{
							noRead = decompStm.Read(buffer2, 0, buffer2.Length);
							if (noRead > 0)
								uncompStm.Write(buffer2, 0, noRead);
						}
						while (noRead > 0);
						buffer = uncompStm.ToArray();
					}
					// The outer loop runs exactly once.
					break;
				}
			}
		}
		return buffer;
	}
	#endregion utils
}
