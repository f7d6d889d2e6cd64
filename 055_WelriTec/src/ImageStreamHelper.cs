/*
 * Holds one picture's image bytes and source file path inside a DocPictureData, reshaping the
 * bytes on every write and falling back to the source file on reads; a second class packs picture
 * options into a bit field. Every writer (WriteImage, WriteFromStream, SetFromPath,
 * SaveBytesSafely) ends in the Data setter, which converts non-native formats to PNG, applies
 * orientation and clears the cached size. The readers (GetStream, GetBytes, WriteStream,
 * SaveToFile) prefer the stored bytes and read the source file only when none are stored. A static
 * cache directory, set through SetOutputDirectory, makes SaveBytesSafely also write a numbered
 * copy of each image to disk. ImageFlags combines its booleans and FlagState values into one
 * integer.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal class ImageStreamHelper
{
		private readonly Document document;

		private readonly DocPictureData pictureData;

		/// <summary>
		/// Cached result of Size; null means not yet measured, and the Data setter resets it so a
		/// new image is measured again.
		/// </summary>
		private Shape.ImageSize size;

		/// <summary>
		/// Shared by all instances; when it is non-null, SaveBytesSafely also writes each image
		/// into this directory.
		/// </summary>
		private static string cacheDirectory;

		/// <summary>
		/// Shared across instances and incremented before each cache write, so the first cached
		/// file is numbered 1.
		/// </summary>
		private static int imageCounter;

		internal ImageStreamHelper(Document document, DocPictureData pic)
		{
			this.document = document;
			pictureData = pic;
		}

		internal void WriteImage(Image image)
		{
			if (image == null)
			{
				throw new ArgumentNullException("image");
			}
			using (MemoryStream stream = new MemoryStream())
			{
				RasterImage.Save(image, stream);
				WriteFromStream(stream);
			}
		}

		internal void WriteFromStream(Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			Data = ArgumentChecker.ReadAllBytes(stream);
		}

		internal void SetFromPath(string fileName)
		{
			ArgumentChecker.CheckNotEmpty(fileName, "fileName");
			Data = ReadFileBytes(fileName);
		}

		internal Image GetImage()
		{
			return RasterImage.Load(GetStream());
		}

		internal Stream GetStream()
		{
			byte[] data = Data;
			if (ByteArrayHelper.HasItems(data))
			{
				return new MemoryStream(data);
			}
			try
			{
				// ReadFileBytes returns null when the file can't be read, so the MemoryStream
				// constructor throws and the catch turns that into an empty stream; callers get an
				// empty stream rather than null.
				return new MemoryStream(ReadFileBytes(pictureData.SourceFileName));
			}
			catch (Exception)
			{
				return ArgumentChecker.GetEmptyStream();
			}
		}

		internal byte[] GetBytes()
		{
			byte[] data = Data;
			if (!ByteArrayHelper.HasItems(data))
			{
				// With no stored bytes the source file is read, and a failed read yields an empty
				// array rather than null.
				return GetImageData();
			}
			return data;
		}

		internal void WriteStream(Stream outStream)
		{
			if (outStream == null)
			{
				throw new ArgumentNullException("outStream");
			}
			// The source stream, whether memory- or file-backed, is disposed here, but outStream
			// stays open for the caller.
			using (Stream source = GetStream())
			{
				ArgumentChecker.CopyStream(source, outStream);
			}
		}

		internal void SaveToFile(string fileName)
		{
			ArgumentChecker.CheckNotEmpty(fileName, "fileName");
			using (Stream stream = File.Create(fileName))
			{
				WriteStream(stream);
			}
		}

		internal void SaveBytesSafely(byte[] bytes)
		{
			try
			{
				if (cacheDirectory != null)
				{
					// WriteToCache logs its own failures, so Data is still set; the outer catch
					// swallows conversion failures from the Data setter, which leave the previous
					// SourceData in place with the size cache cleared.
					WriteToCache(bytes);
				}
				Data = bytes;
			}
			catch
			{
			}
		}

		private void WriteToCache(byte[] bytes)
		{
			try
			{
				if (!Directory.Exists(cacheDirectory))
				{
					Directory.CreateDirectory(cacheDirectory);
				}
				// For example, cache directory "out", document "report.doc" and the third image
				// give "out" + separator + "report.doc_3_" followed by the extension for the
				// detected format.
				string fileName = string.Concat(new object[]
				{
					cacheDirectory,
					Path.DirectorySeparatorChar,
					Path.GetFileName(document.FileName),
					"_",
					++imageCounter,
					"_",
					FileExtensionHelper.GetExtension(ImageFormatDetector.DetectFormat(bytes))
				});
				using (Stream stream = File.Create(fileName))
				{
					stream.Write(bytes, 0, bytes.Length);
					stream.Flush();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
			}
		}

		internal byte[] ReadSourceBytes()
		{
			return ReadFileBytes(pictureData.SourceFileName);
		}

		internal byte[] ReadFileBytes(string fileName)
		{
			return DoReadFileBytes(fileName);
		}

		/// <summary>
		/// Any failure to open or read, including a missing file, is swallowed and reported as
		/// null.
		/// </summary>
		private byte[] DoReadFileBytes(string fileName)
		{
			byte[] bytes = null;
			try
			{
				using (Stream stream = FileStreamHelper.OpenRead(fileName))
				{
					bytes = ArgumentChecker.ReadAllBytes(stream);
				}
			}
			catch
			{
			}
			return bytes;
		}

		private byte[] GetImageData()
		{
			byte[] bytes = ReadSourceBytes();
			if (bytes == null)
			{
				return ArgumentChecker.GetEmptyBytes();
			}
			return bytes;
		}

		internal string Location
		{
			get
			{
				return pictureData.SourceFileName;
			}
			set
			{
				pictureData.SourceFileName = value;
			}
		}

		internal byte[] Data
		{
			get
			{
				return pictureData.SourceData;
			}
			set
			{
				size = null;
				if (!ByteArrayHelper.HasItems(value))
				{
					pictureData.SourceData = null;
					return;
				}
				pictureData.SourceData = ConvertImageBytes(value);
			}
		}

		internal static byte[] ConvertImageBytes(byte[] bytes)
		{
			// Native formats are kept, except that bytes carrying an orientation are rotated
			// first; anything else, such as a BMP, is decoded and re-encoded as PNG.
			if (IsNativeFormat(bytes))
			{
				if (ImageFormatDetector.HasOrientation(bytes))
				{
					bytes = ImageFormatDetector.ApplyOrientation(bytes, ImageFormatDetector.GetOrientation(bytes));
				}
				return bytes;
			}
			using (RasterImage image = new RasterImage(bytes))
			{
				using (MemoryStream stream = new MemoryStream())
				{
					image.Save(stream, FileFormat.Png);
					bytes = ArgumentChecker.ReadAllBytes(stream);
				}
			}
			return bytes;
		}

		internal bool HasContent
		{
			get
			{
				if (!HasData)
				{
					return HasLocation;
				}
				return true;
			}
		}

		internal Shape.ImageSize Size
		{
			get
			{
				if (size == null)
				{
					// With no stored bytes the size is 0 by 0 even when a source file exists,
					// because the file is not read here.
					size = HasData ? new Shape.ImageSize(ImageFormatDetector.GetImageSize(Data)) : new Shape.ImageSize(0, 0);
				}
				return size;
			}
		}

		internal ImageType Type
		{
			get
			{
				return MapImageType(Format);
			}
		}

		internal bool HasLocation
		{
			get
			{
				return ArgumentChecker.HasText(pictureData.SourceFileName);
			}
		}

		internal bool IsExternal
		{
			get
			{
				// External means only a path is known: a picture with both a path and bytes counts
				// as holding its data.
				if (HasLocation)
				{
					return !HasData;
				}
				return false;
			}
		}

		internal bool HasData
		{
			get
			{
				return ByteArrayHelper.HasItems(Data);
			}
		}

		internal FileFormat Format
		{
			get
			{
				// Stored bytes take precedence; the file name is used for detection only when no
				// bytes are held.
				if (HasData)
				{
					return ImageFormatDetector.DetectFormat(Data);
				}
				if (HasLocation && pictureData.SourceFileName.Length > 0)
				{
					return ImageFormatDetector.DetectFormat(pictureData.SourceFileName);
				}
				return FileFormat.Unknown;
			}
		}

		internal static ImageType MapImageType(FileFormat fileFormat)
		{
			switch (fileFormat)
			{
				case FileFormat.Emf:
				case FileFormat.Wmf:
					return ImageType.Metafile;
				case FileFormat.Pict:
					return ImageType.Pict;
				case FileFormat.Jpeg:
					return ImageType.Jpeg;
				case FileFormat.Png:
					return ImageType.Pict;
				case FileFormat.Bmp:
					return ImageType.Bitmap;
				case FileFormat.Xaml:
				case FileFormat.XamlPackage:
				case FileFormat.XamlFlowDocument:
					return ImageType.Xaml;
				// Unlisted formats, including Unknown, map to NoImage.
				default:
					return ImageType.NoImage;
			}
		}

		private static bool IsNativeFormat(byte[] bytes)
		{
			return IsNativeFormat(ImageFormatDetector.DetectFormat(bytes));
		}

		/// <summary>
		/// These are the formats the Data setter keeps unconverted; Bmp and the Xaml formats map to
		/// an ImageType yet are still re-encoded as PNG.
		/// </summary>
		private static bool IsNativeFormat(FileFormat fileFormat)
		{
			switch (fileFormat)
			{
				case FileFormat.Emf:
				case FileFormat.Wmf:
				case FileFormat.Pict:
				case FileFormat.Jpeg:
				case FileFormat.Png:
					return true;
				default:
					return false;
			}
		}

		internal static void SetOutputDirectory(string dirFullName)
		{
			cacheDirectory = dirFullName;
		}
}
internal class ImageFlags
{
	internal bool IsEmbedded;

	internal bool IsHidden;

	internal bool IsLocked;

	internal bool IsFixed;

	internal bool IsAnchored;

	internal bool IsWrapped;

	internal bool IsSelected;

	internal ImageAttributes2 PrimaryAttributes;

	internal ImageAttributes2 SecondaryAttributes;

	/// <summary>
	/// Each option owns one power-of-two bit, from 8192 for IsEmbedded down to 1 for IsWrapped,
	/// with 64 left clear; for example, embedded, locked and wrapped give 8192 + 16 + 1 = 8209.
	/// </summary>
	internal int ComputeFlags()
	{
		int flags = 0;
		flags |= IsEmbedded ? 8192 : 0;
		flags |= Shading.IsSet() ? 4096 : 0;
		flags |= Outline.IsSet() ? 2048 : 0;
		flags |= Softness.IsSet() ? 1024 : 0;
		flags |= Shadow.IsSet() ? 512 : 0;
		flags |= Glow.IsSet() ? 256 : 0;
		flags |= Reflection.IsSet() ? 128 : 0;
		flags |= IsHidden ? 32 : 0;
		flags |= IsLocked ? 16 : 0;
		flags |= IsFixed ? 8 : 0;
		flags |= IsAnchored ? 4 : 0;
		flags |= IsSelected ? 2 : 0;
		flags |= IsWrapped ? 1 : 0;
		return flags;
	}

	/// <summary>
	/// Effect states read by ComputeFlags; each is created with the instance, so IsSet can be
	/// called without a null check unless a field is later replaced.
	/// </summary>
	internal FlagState Outline = new FlagState();

	internal FlagState Shading = new FlagState();

	internal FlagState Reflection = new FlagState();

	internal FlagState Glow = new FlagState();

	internal FlagState Shadow = new FlagState();

	internal FlagState Softness = new FlagState();
}
