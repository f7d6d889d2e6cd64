/*
 * Holds one image's encoded bytes and lazily works out its pixel size, format and byte length by
 * decoding them with System.Drawing. Each result is cached in a field that starts at a sentinel
 * value. When the image is marked stored and tied to a Document, the bytes are read back through
 * the document's image collection instead of being used raw. Setting the revision to zero releases
 * the entry from that collection and clears the bytes and index.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using WelriTec;

internal partial class ImageData
{
	internal static readonly byte[] HashKey;

	private int imageIndex;

	/// <summary>
	/// int.MinValue in either dimension means the size has not been measured yet; GetSize decodes
	/// the image at that point.
	/// </summary>
	private Size size = new Size(int.MinValue, int.MinValue);

	private int byteLength = int.MinValue;

	internal byte[] imageBytes;

	private int revision;

	private bool stored;

	private Document document;

	private ImageFormat imageFormat;

	internal int GetImageIndex()
	{
		return imageIndex;
	}

	internal void SetImageIndex(int value)
	{
		imageIndex = value;
	}

	internal byte[] LoadBytes()
	{
		if (stored && document != null)
		{
			return document.Images.hir(imageBytes);
		}
		return imageBytes;
	}

	internal byte[] ComputeHash()
	{
		if (imageBytes != null)
		{
			using (HMACSHA1 hMACSHA = new HMACSHA1())
			{
				hMACSHA.Key = HashKey;
				// Hashes the imageBytes field as it is held, not the output of LoadBytes.
				return hMACSHA.ComputeHash(imageBytes);
			}
		}
		return null;
	}

	internal int GetRevision()
	{
		return revision;
	}

	internal void SetRevision(int value)
	{
		revision = value;
		if (revision == 0)
		{
			if (document != null)
			{
				// This must run before Reset, which zeroes imageIndex.
				document.Images.hip(imageIndex);
			}
			Reset();
		}
	}

	internal bool IsStored()
	{
		return stored;
	}

	internal void SetStored(bool value)
	{
		stored = value;
	}

	internal Size GetSize()
	{
		if (size.Width == int.MinValue || size.Height == int.MinValue)
		{
			// This also fills imageFormat and byteLength; if decoding fails, the sentinel stays
			// and the next call decodes again.
			CaptureImage(LoadImage(LoadBytes()));
		}
		return size;
	}

	internal void SetSize(Size value)
	{
		size = value;
	}

	internal ImageFormat GetImageFormat()
	{
		if (imageFormat == null)
		{
			CaptureImage(LoadImage(LoadBytes()));
		}
		return imageFormat;
	}

	internal void SetImageFormat(ImageFormat value)
	{
		imageFormat = value;
	}

	internal int GetByteLength()
	{
		if (byteLength == int.MinValue)
		{
			byteLength = LoadBytes().Length;
		}
		return byteLength;
	}

	internal void SetByteLength(int value)
	{
		byteLength = value;
	}

	static ImageData()
	{
		HashKey = Encoding.Unicode.GetBytes("HMAC_KEY_PLACEHOLDER");
	}

	internal ImageData(byte[] bytes)
	{
		imageBytes = bytes;
	}

	internal ImageData(Document doc, byte[] bytes)
	{
		document = doc;
		imageBytes = bytes;
	}

	internal ImageData Clone()
	{
		ImageData obj = (ImageData)MemberwiseClone();
		// MemberwiseClone shares the array reference, so the array is copied to keep the clone's
		// bytes separate.
		obj.imageBytes = (byte[])imageBytes.Clone();
		return obj;
	}

	internal void Reset()
	{
		imageBytes = null;
		imageIndex = 0;
		revision = 0;
	}

	internal void CaptureImage(Image image)
	{
		if (image != null)
		{
			size = image.Size;
			imageFormat = image.RawFormat;
			image.Dispose();
		}
	}

	private Image LoadImage(byte[] bytes)
	{
		if (bytes != null)
		{
			byteLength = bytes.Length;
			return TryDecodeImage(bytes);
		}
		return null;
	}

	internal static Image TryDecodeImage(byte[] bytes)
	{
		Image result = null;
		if (bytes != null)
		{
			try
			{
				// The stream stays open because Image.FromStream needs it for the image's
				// lifetime; any decode error yields null.
				result = Image.FromStream(new MemoryStream(bytes), true, false);
			}
			catch
			{
			}
		}
		return result;
	}
}
