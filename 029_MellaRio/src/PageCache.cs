/*
 * Keeps a version number and several raw byte blocks, and writes some of them out as tagged,
 * length-prefixed records through a BinaryStreamWriter. CopyFrom makes new copies of each byte
 * array it takes, so the two caches share no buffers. WriteExtras, WriteEntries and WriteSignature
 * each write their own records and can be called separately.
 */
using System;
using System.Collections;

internal partial class PageCache
{
	/// <summary>
	/// Defaults to 14 until it is set or copied.
	/// </summary>
	private ushort version = 14;

	private ArrayList pages;

	private byte[] header;

	private ArrayList entries;

	private byte[] trailer;

	private byte[] extras;

	private byte[] signature;

	internal ushort Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	internal ArrayList Pages
	{
		get
		{
			return pages;
		}
		set
		{
			pages = value;
		}
	}

	internal byte[] Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	/// <summary>
	/// Created empty on first read, so callers can add entries without checking for null.
	/// </summary>
	internal ArrayList Entries
	{
		get
		{
			if (entries == null)
			{
				entries = new ArrayList();
			}
			return entries;
		}
	}

	internal byte[] Trailer
	{
		get
		{
			return trailer;
		}
		set
		{
			trailer = value;
		}
	}

	internal byte[] Extras
	{
		get
		{
			return extras;
		}
		set
		{
			extras = value;
		}
	}

	internal byte[] Signature
	{
		get
		{
			return signature;
		}
		set
		{
			signature = value;
		}
	}

	internal void CopyFrom(PageCache source)
	{
		version = source.version;
		// Null or empty source lists and arrays leave this cache's current value in place; the
		// signature is the one field that is cleared instead.
		if (source.pages != null && source.pages.Count != 0)
		{
			pages = new ArrayList();
			for (int i = 0; i < source.pages.Count; i++)
			{
				byte[] array = (byte[])source.pages[i];
				byte[] array2 = new byte[array.Length];
				Array.Copy(array, array2, array.Length);
				pages.Add(array2);
			}
		}
		if (source.entries != null && source.entries.Count > 0)
		{
			entries = new ArrayList();
			for (int j = 0; j < source.entries.Count; j++)
			{
				byte[] array3 = (byte[])source.entries[j];
				byte[] array4 = new byte[array3.Length];
				Array.Copy(array3, array4, array3.Length);
				entries.Add(array4);
			}
		}
		if (source.header != null && source.header.Length != 0)
		{
			header = new byte[source.header.Length];
			Array.Copy(source.header, header, header.Length);
		}
		// The trailer is copied whenever it exists, even when it has zero length.
		if (source.trailer != null)
		{
			trailer = new byte[source.trailer.Length];
			Array.Copy(source.trailer, trailer, source.trailer.Length);
		}
		if (source.extras != null && source.extras.Length > 0)
		{
			extras = new byte[source.extras.Length];
			Array.Copy(source.extras, extras, extras.Length);
		}
		if (source.signature != null && source.signature.Length != 0)
		{
			signature = new byte[source.signature.Length];
			Array.Copy(source.signature, signature, source.signature.Length);
		}
		else
		{
			signature = null;
		}
	}

	internal void WriteExtras(BinaryStreamWriter writer)
	{
		// Each block is written as a tag, a 16-bit length and the bytes. A missing block is
		// written as length 2 followed by a zero Int16, which is four bytes after its tag.
		writer.WriteInt16(431);
		if (trailer != null)
		{
			writer.Write((short)trailer.Length);
			writer.Write(trailer);
		}
		else
		{
			writer.WriteInt16(2);
			writer.WriteInt16(0);
		}
		writer.WriteInt16(444);
		if (extras != null)
		{
			writer.Write((short)extras.Length);
			writer.Write(extras);
		}
		else
		{
			writer.WriteInt16(2);
			writer.WriteInt16(0);
		}
	}

	internal void WriteEntries(BinaryStreamWriter writer)
	{
		// Reads the field rather than Entries, so writing never allocates and writes nothing when
		// no entries exist.
		if (entries != null)
		{
			for (int i = 0; i < entries.Count; i++)
			{
				writer.WriteInt16(2148);
				byte[] array = (byte[])entries[i];
				writer.Write((short)array.Length);
				writer.Write(array);
			}
		}
	}

	internal void WriteSignature(BinaryStreamWriter writer)
	{
		// Nothing at all, not even the tag, is written when there is no signature.
		if (signature != null)
		{
			writer.Write((ushort)2147);
			writer.Write((short)signature.Length);
			writer.Write(signature);
		}
	}
}
