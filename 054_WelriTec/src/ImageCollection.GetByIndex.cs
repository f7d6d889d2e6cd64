// The document's image store (src/PageCollection.cs) under the names its callers use: lookup by index, adding an image, the stored (compressed metafile) bytes, release.
using WelriTec;

internal partial class ImageCollection
{
	// Docx/RTF readers: the image an index the reader recorded stands for.
	internal ImageData GetByIndex(int index)
	{
		return this[index];
	}

	internal ImageData GetImageRecord(int index)
	{
		return this[index];
	}

	internal ImageData ᜀ(int index)
	{
		return this[index];
	}

	// Docx reader: an image read from a part, added under a new index.
	internal void ᜀ(ImageData image)
	{
		Add(image);
	}

	// Background pictures: bytes of any kind, matched with a stored image of the same content.
	internal ImageData GetOrAddRecord(byte[] data)
	{
		return LoadImage(data);
	}

	internal ImageData frt(byte[] data)
	{
		return LoadImage(data);
	}

	// .doc drawing: a metafile picture's bytes (compressed when the flag says so), matched among the metafiles.
	internal ImageData FindOrAdd(byte[] data, bool compressed)
	{
		return GetOrCreate(data, compressed);
	}

	// .doc drawing: a bitmap picture's bytes, matched by content.
	internal ImageData Add(byte[] data)
	{
		return GetOrCreateByHash(data);
	}

	// ImageData: the bytes of a stored (compressed metafile) image.
	internal byte[] hir(byte[] data)
	{
		return Decompress(data);
	}

	// ImageData: its last reference is gone; the index is freed.
	internal void hip(int index)
	{
		Remove(index);
	}

	// Picture clone (PictureParagraph): a metafile's stored bytes (compressed when the flag says so), matched among the metafiles.
	internal ImageData Add(byte[] data, bool compressed)
	{
		return GetOrCreate(data, compressed);
	}
}
