using WelriTec.Documents;
using WelriTec.Fields.Shape;
using LanvoDex.General.Paper.Base;
using System;
using System.IO;
using System.Text;

internal class ImageData
	{
		#region Fields

		private const FileFormat UnknownFormat = (FileFormat)0;
		private const FileFormat EmfFormat = (FileFormat)2;
		private const FileFormat WmfFormat = (FileFormat)3;
		private const FileFormat PictFormat = (FileFormat)4;
		private const FileFormat JpegFormat = (FileFormat)5;
		private const FileFormat PngFormat = (FileFormat)6;
		private const FileFormat BmpFormat = (FileFormat)7;
		private const FileFormat XamlFormat = (FileFormat)33;
		private const FileFormat XamlFlowFormat = (FileFormat)34;
		private const FileFormat XamlPackageFormat = (FileFormat)35;

		private readonly WelriTec.Document document;
		private readonly ImageLoader imageLoader;
		private ImageSize size;
		private static string exportImageFilesPath;
		private static int imageCount;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageData"/> class.
		/// </summary>
		/// <param name="document">The document.</param>
		/// <param name="imageLoader">The image loader.</param>
		internal ImageData(WelriTec.Document document, ImageLoader imageLoader)
		{
			this.document = document;
			this.imageLoader = imageLoader;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the location of the image.
		/// </summary>
		internal string Location
		{
			get { return imageLoader.GetPath(); }
		}

		/// <summary>
		/// Gets the stored image data.
		/// </summary>
		internal byte[] RawData
		{
			get { return imageLoader.GetData(); }
		}

		/// <summary>
		/// Gets a value indicating whether image data or an image file is present.
		/// </summary>
		internal bool IsPresent
		{
			get
			{
				if (!IsImage)
				{
					return HasImageFile;
				}

				return true;
			}
		}

		/// <summary>
		/// Gets the size of the image.
		/// </summary>
		internal ImageSize Size
		{
			get
			{
				if (size == null)
				{
					size = IsImage ? new ImageSize(ImageEncoder.GetImageSize(RawData)) : new ImageSize(0, 0);
				}

				return size;
			}
		}

		/// <summary>
		/// Gets the type of the image.
		/// </summary>
		internal ImageType Type
		{
			get { return ToImageType(Format); }
		}

		/// <summary>
		/// Gets a value indicating whether the image has a location.
		/// </summary>
		internal bool HasImageFile
		{
			get { return ArgumentValidator.HasValue(imageLoader.GetPath()); }
		}

		/// <summary>
		/// Gets a value indicating whether the image has a location but no data.
		/// </summary>
		internal bool IsUnsupported
		{
			get
			{
				if (HasImageFile)
				{
					return !IsImage;
				}

				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether image data is stored.
		/// </summary>
		internal bool IsImage
		{
			get { return ImageDetector.HasData(RawData); }
		}

		/// <summary>
		/// Gets the file format of the image.
		/// </summary>
		internal FileFormat Format
		{
			get
			{
				if (IsImage)
				{
					return ImageEncoder.GetFormat(RawData);
				}

				if (HasImageFile && imageLoader.GetPath().Length > 0)
				{
					return ImageEncoder.GetFormatFromPath(imageLoader.GetPath());
				}

				return UnknownFormat;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Saves the image.
		/// </summary>
		/// <param name="image">The image.</param>
		internal void SaveImage(System.Drawing.Image image)
		{
			if (image == null)
				throw new ArgumentNullException("image");

			using (var stream = new MemoryStream())
			{
				ImageWrapper.Save(image, stream);
				SaveStream(stream);
			}
		}

		/// <summary>
		/// Saves the image as a stream
		/// </summary>
		/// <param name="stream">The stream.</param>
		internal void SaveStream(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

            SetRawData(ArgumentValidator.ReadBytes(stream));
		}

		/// <summary>
		/// Sets the image from the specified location.
		/// </summary>
		/// <param name="path">Uri of the image.</param>
		internal void SaveFromPath(string path)
		{
			ArgumentValidator.CheckNotNull(path, "path");

            SetRawData(LoadBytes(path));
		}

		/// <summary>
		/// Gets the image.
		/// </summary>
		/// <returns>Image object.</returns>
		internal System.Drawing.Image GetImage()
		{
			return ImageWrapper.Load(GetStream());
		}

		/// <summary>
		/// Gets the image as a stream.
		/// </summary>
		/// <returns>System.IO.Stream.</returns>
		internal Stream GetStream()
		{
			byte[] bytes = RawData;

			if (!ImageDetector.HasData(bytes))
			{
				try
                {
                    return new MemoryStream(LoadBytes(this.Location));
				}
				catch (Exception)
				{
					return ArgumentValidator.EmptyStream();
				}
			}
			else
			{
                return new MemoryStream(bytes);
			}
		}

		/// <summary>
		/// Gets the image data.
		/// </summary>
		/// <returns>Image data.</returns>
		internal byte[] GetBytes()
		{
			byte[] bytes = RawData;

            if (!ImageDetector.HasData(bytes))
			{
				return GetImageBytesOrEmpty();
			}

            return bytes;
		}

		/// <summary>
		/// Writes the image data to the stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		internal void WriteStream(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			using (Stream is_s = GetStream())
				ArgumentValidator.CopyStream(is_s, stream);
		}

		/// <summary>
		/// Saves the image data to the specified file.
		/// </summary>
		/// <param name="path">The path.</param>
		internal void SaveToFile(string path)
		{
			ArgumentValidator.CheckNotNull(path, "path");

			using (Stream stream = File.Create(path))
			{
				WriteStream(stream);
			}
		}

		/// <summary>
		/// Sets the image data, exporting it first when an export folder is set.
		/// </summary>
		/// <param name="data">The image data.</param>
		internal void CacheBytes(byte[] data)
		{
			try
			{
				if (exportImageFilesPath != null)
				{
					ExportImageFile(data);
				}

				SetRawData(data);
			}
			catch
			{
			}
		}

		private void ExportImageFile(byte[] data)
		{
			try
			{
				if (!Directory.Exists(exportImageFilesPath))
				{
					Directory.CreateDirectory(exportImageFilesPath);
				}

				string fileName = exportImageFilesPath + Path.DirectorySeparatorChar +
								  Path.GetFileName(document.FileName) + "-" + (++imageCount) + "-" +
								  HashUtils.GetExtension(ImageEncoder.GetFormat(data));

				using (Stream bitmap = File.Create(fileName))
				{
					bitmap.Write(data, 0, data.Length);
					bitmap.Flush();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
			}
		}

		/// <summary>
		/// Gets the image data from the image location.
		/// </summary>
		/// <returns>Image data, or null if it cannot be read.</returns>
		internal byte[] GetImageBytes()
		{
			return LoadBytes(imageLoader.GetPath());
		}

		/// <summary>
		/// Loads the image data from the specified location.
		/// </summary>
		/// <param name="path">The location.</param>
		/// <returns>Image data, or null if it cannot be read.</returns>
		internal byte[] LoadBytes(string path)
		{
			return ReadFromLocation(path);
		}

		private byte[] ReadFromLocation(string path)
		{
			byte[] data = null;

			try
			{
				using (Stream stream = ResourceLoader.OpenStream(path))
				{
					data = ArgumentValidator.ReadBytes(stream);
				}
			}
			catch
			{
			}

			return data;
		}

		private byte[] GetImageBytesOrEmpty()
		{
			byte[] data = GetImageBytes();

			if (data == null)
			{
				return ArgumentValidator.EmptyBytes();
			}

			return data;
		}

		/// <summary>
		/// Sets the location of the image.
		/// </summary>
		/// <param name="location">The location.</param>
		internal void SetLocation(string location)
		{
			imageLoader.SetPath(location);
		}

		/// <summary>
		/// Sets the image data.
		/// </summary>
		/// <param name="data">The image data.</param>
		internal void SetRawData(byte[] data)
		{
			size = null;

			if (!ImageDetector.HasData(data))
			{
				imageLoader.SetData(null);
				return;
			}

			imageLoader.SetData(DetectFormat(data));
		}

		/// <summary>
		/// Converts the image data into a supported format.
		/// </summary>
		/// <param name="data">The image data.</param>
		/// <returns>The image data in a supported format.</returns>
		internal static byte[] DetectFormat(byte[] data)
		{
			if (!IsSupportedFormat(data))
			{
				using (ImageWrapper image = new ImageWrapper(data))
				{
					using (MemoryStream stream = new MemoryStream())
					{
						image.Save(stream, PngFormat);
						data = ArgumentValidator.ReadBytes(stream);
					}
				}
			}
			else if (ImageEncoder.NeedsConversion(data))
			{
				data = ImageEncoder.Convert(data, ImageEncoder.GetTargetFormat(data));
			}

			return data;
		}

		/// <summary>
		/// Converts a file format into an image type.
		/// </summary>
		/// <param name="format">The file format.</param>
		/// <returns>The image type.</returns>
		internal static ImageType ToImageType(FileFormat format)
		{
			switch (format)
			{
				case EmfFormat:
				case WmfFormat:
					return ImageType.Metafile;
				case PictFormat:
					return ImageType.Pict;
				case JpegFormat:
					return ImageType.Jpeg;
				case PngFormat:
					return ImageType.Pict;
				case BmpFormat:
					return ImageType.Bitmap;
				case XamlFormat:
				case XamlFlowFormat:
				case XamlPackageFormat:
					return ImageType.Xaml;
				default:
					return ImageType.NoImage;
			}
		}

		private static bool IsSupportedFormat(byte[] data)
		{
			return IsSupportedFormat(ImageEncoder.GetFormat(data));
		}

		private static bool IsSupportedFormat(FileFormat format)
		{
			switch (format)
			{
				case EmfFormat:
				case WmfFormat:
				case PictFormat:
				case JpegFormat:
				case PngFormat:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Sets the folder that image files are exported to.
		/// </summary>
		/// <param name="path">The folder path.</param>
		internal static void SetCacheDirectory(string path)
		{
			exportImageFilesPath = path;
		}

		#endregion
	}
