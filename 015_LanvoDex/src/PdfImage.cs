using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using LanvoDex.General.Render.Graphics;

/// <summary>
/// represents information about an image.
/// </summary>
internal class PdfImage : IDisposable
{
	private bool m_bDisposed;
	private ImageFormat imageFormat;

	private bool? m_IsJpeg;
	private bool? m_HasAlpha;
	private MemoryStream m_ms;

	#region Constructors

	protected PdfImage() { }
	internal BitmapSource Source;
	internal string FilePath;
	private bool m_Visible = true;

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfImage"/> class.
	/// </summary>
	/// <param name="img">The image.</param>
	public PdfImage(BitmapSource img)
	{
		Source = img;
		this.state();
	}
	public PdfImage(string filePath)
	{
		filePath = Path.GetFullPath(filePath);
		if (!File.Exists(filePath))
			throw new FileNotFoundException("");
		FilePath = filePath;
		this.Source = new BitmapImage(new Uri(filePath));
		state();
	}

	public PdfImage(Stream stream)
	{
		BitmapImage bitmapImage = new BitmapImage();
		bitmapImage.BeginInit();
		bitmapImage.StreamSource = stream;
		bitmapImage.EndInit();
		bitmapImage.Freeze();
		this.Source = bitmapImage;
		state();
	}

	public PdfImage(System.Drawing.Image image)
	{
		try
		{
			MemoryStream ms = new MemoryStream();
			image.Save(ms, image.RawFormat);
			BitmapImage bitmapImage = new BitmapImage();
			bitmapImage.BeginInit();
			bitmapImage.StreamSource = ms;
			bitmapImage.EndInit();
			bitmapImage.Freeze();
			this.Source = bitmapImage;
			state();
		}
		catch (Exception)
		{
		}
	}
	#endregion

	#region PdfImage methods

	/// <summary>
	/// Creates the <see cref="PdfImage"/> from image.
	/// </summary>
	/// <param name="image">The image.</param>
	/// <returns></returns>
	public static PdfImage FromSource(BitmapSource image)
	{
		return new PdfImage(image);
	}

	/// <summary>
	/// Creates the <see cref="PdfImage"/> from image file.
	/// </summary>
	/// <param name="filePath">The file contains the image</param>
	/// <returns></returns>
	public static PdfImage FromFile(string filePath)
	{
		return new PdfImage(filePath);
	}

	/// <summary>
	/// Indicates whether or not the specified path represents an existing file.
	/// </summary>
	/// <param name="path"></param>
	/// <returns>True if the file exists</returns>
	public static bool FileExists(string path)
	{
		return File.Exists(path);
	}

	private void state()
	{
		if (Source == null)
			return;
		string formatString = Source.Format.ToString();

		GetSourceUri(Source);
		bool flag = this.IsJpeg;
		if (flag)
		{
			imageFormat = ImageFormat.Jpeg;
			return;
		}

		switch (formatString)
		{
			case "Format24bppRgb":
			case "Format32bppRgb":
			case "Format48bppRgb":
				imageFormat = ImageFormat.Png;
				return;

			case "Format24bppRgbPalette":
			case "Format32bppRgbPalette":
			case "Format16bppGrayScale":
			case "Format32bppGrayScale":
			case "Format48bppGrayScale":
				imageFormat = ImageFormat.Gif;
				return;

			default:
				imageFormat = ImageFormat.Gif;
				return;
		}
	}

	internal static string GetSourceUri(BitmapSource myImage)
	{
		string text = myImage.ToString();
		text = PdfImage.UnescapeUri(text);
		if (text.StartsWith("file://"))
		{
			return text.Substring(8);
		}
		if (text.StartsWith("data:"))
		{
			return text.Substring(5);
		}
		return text;
	}

	private static string UnescapeUri(string value)
	{
		int length = value.Length;
		string text = "";
		for (int i = 0; i < length; i++)
		{
			char c = value[i];
			if (c == '+')
			{
				c = ' ';
			}
			else if (c == '%' && i < length - 2)
			{
				if (value[i + 1] == 'u' && i < length - 5)
				{
					int h1 = PdfImage.HexValue(value[i + 2]);
					int h2 = PdfImage.HexValue(value[i + 3]);
					int h3 = PdfImage.HexValue(value[i + 4]);
					int h4 = PdfImage.HexValue(value[i + 5]);
					if (h1 >= 0 && h2 >= 0 && h3 >= 0 && h4 >= 0)
					{
						c = (char)(h1 << 12 | h2 << 8 | h3 << 4 | h4);
						i += 5;
						text += c;
						continue;
					}
				}
				else
				{
					int high = PdfImage.HexValue(value[i + 1]);
					int low = PdfImage.HexValue(value[i + 2]);
					if (high >= 0 && low >= 0)
					{
						byte b = (byte)(high << 4 | low);
						i += 2;
						text += (char)b;
						continue;
					}
				}
			}
			text += c;
		}
		return text;
	}

	private static int HexValue(char A_0)
	{
		if (A_0 >= '0' && A_0 <= '9')
		{
			return A_0 - 48;
		}
		if (A_0 >= 'a' && A_0 <= 'f')
		{
			return A_0 - 97 + 10;
		}
		if (A_0 >= 'A' && A_0 <= 'F')
		{
			return A_0 - 65 + 10;
		}
		return -1;
	}

	/// <summary>
	/// Indicates whether or not the specified path represents a JPEG file.
	/// </summary>
	/// <param name="path"></param>
	/// <returns>True if the file path represents a JPEG file</returns>
	internal static bool IsSupportedImage(string path)
	{
		byte[] data = null;
		return TryReadHeader(path, 16, ref data);
	}

	/// <summary>
	/// Gets a value indicating whether the file is a JPEG image.
	/// </summary>
	/// <param name="path">A string that represents the path to the image on the file system.</param>
	/// <param name="bytesToGet">The number of bytes returned in <paramref name="data"/>.</param>
	/// <param name="data">The first <paramref name="bytesToGet"/> from the file loaded into a byte[].  If <paramref name="bytesToGet"/>
	/// is passed -1 this parameter will recieve the entire contents of the file.</param>
	/// <returns></returns>
	internal static bool TryReadHeader(string path, int bytesToGet, ref byte[] data)
	{
		FileStream fileStream;
		string s;
		int count;

		if (!File.Exists(path))
			return false;

		try
		{
			fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
		}
		catch
		{
			return false;
		}

		if (fileStream.Length < 16)
		{
			fileStream.Close();
			return false;
		}

		count = (int)(((bytesToGet != -1) ? bytesToGet : fileStream.Length));
		data = new byte[count];
		fileStream.Read(data, 0, count);
		fileStream.Close();

		if ((data[0] == 255) && (data[1] == 216) && (data[2] == 255) && (data[3] == 224) && //JFIF
				(data[6] == 74) && (data[7] == 70) && (data[8] == 73) && (data[9] == 70) && (data[10] == 0))
			return true;

		if ((data[0] != 255) || (data[1] != 216) || (data[2] != 255) || (data[3] != 225)) //EXIF application header
			return false;

		s = path.ToLower();

		if (s.EndsWith(".jpeg") || s.EndsWith(".jpg")) return true;

		return false;
	}

	/// <summary>
	/// Releases all resources used by this <see cref="PdfImage"/>.
	/// </summary>
	public void Dispose()
	{
		ReleaseResources(true);
	}

	/// <summary>
	/// Releases the resources used by the <see cref="PdfImage"/>.
	/// </summary>
	/// <param name="disposing"></param>
	protected virtual void ReleaseResources(bool disposing)
	{
		if (!m_bDisposed)
		{
			m_bDisposed = true;
		}
		if (Source != null)
		{
			Source = null;
		}
	}

	#endregion

	#region PdfImage properties

	/// <summary>
	/// Gets the width in pixels.
	/// </summary>
	/// <value>The width.</value>
	public virtual double Width
	{
		get { return Source.PixelWidth; }
	}

	/// <summary>
	/// Gets the height in pixels.
	/// </summary>
	/// <value>The height.</value>
	public virtual double Height
	{
		get { return Source.PixelHeight; }
	}

	/// <summary>
	/// Gets the width in point.
	/// </summary>
	/// <value>The width.</value>
	public virtual double PointWidth
	{
		get { return Source.Width * 72.0 / 96.0; }
	}

	/// <summary>
	/// Gets the height in point.
	/// </summary>
	/// <value>The height.</value>
	public virtual double PointHeight
	{
		get { return Source.Height * 72.0 / 96.0; }
	}

	/// <summary>
	/// Gets the pixel width.
	/// </summary>
	/// <value>The width.</value>
	public virtual int PixelWidth
	{
		get { return Source.PixelWidth; }
	}

	/// <summary>
	/// Gets the pixel height.
	/// </summary>
	/// <value>The height.</value>
	public virtual int PixelHeight
	{
		get { return Source.PixelHeight; }
	}

	/// <summary>
	/// Gets the size in point.
	/// </summary>
	/// <value>The size.</value>
	public virtual System.Windows.Size PointSize
	{
		get { return new Size(PointWidth, PointHeight); }
	}

	/// <summary>
	/// Gets the horizontal resolution for this <see cref="PdfImage"/>.
	/// </summary>
	/// <value>The DPI X.</value>
	public virtual double DpiX
	{
		get
		{
			return Source.DpiX;
		}
	}

	/// <summary>
	/// Gets the vertical resolution for this <see cref="PdfImage"/>.
	/// </summary>
	/// <value>The DPI Y.</value>
	public virtual double DpiY
	{
		get
		{
			return Source.DpiY;
		}
	}

	public virtual bool Visible
	{
		get { return m_Visible; }
		set { m_Visible = value; }
	}
	public ImageFormat Format
	{
		get { return imageFormat; }
	}

	public virtual bool IsJpeg
	{
		get
		{
			if (!m_IsJpeg.HasValue)
				MergeImageFormationInfo();
			if (m_IsJpeg.HasValue)
				return m_IsJpeg.Value;
			return false;
		}
	}

	public virtual bool HasAlpha
	{
		get
		{
			if (!m_HasAlpha.HasValue)
				GrayImageStream();
			if (m_HasAlpha.HasValue)
				return m_HasAlpha.Value;
			return false;
		}
	}

	//转换后的图片的流
	public virtual MemoryStream JpegData
	{
		get
		{
			if (!m_HasAlpha.HasValue)
				GrayImageStream();
			return m_ms;
		}
	}
	#endregion

	#region Private methods

	/// <summary>
	/// Determines whether the image source is a JPEG file.
	/// </summary>
	private void MergeImageFormationInfo()
	{
		m_IsJpeg = new bool?(IsSupportedImage(GetSourceUri(Source)));
	}

	/// <summary>
	/// Reads the image file and creates its JPEG stream.
	/// </summary>
	private void GrayImageStream()
	{
		if (m_HasAlpha.HasValue)
			return;
		try
		{
			System.Drawing.Image image = new System.Drawing.Bitmap(GetSourceUri(Source));
			try
			{
				string rawFormatGUID = image.RawFormat.Guid.ToString("D").ToUpper();
				m_IsJpeg = new bool?(rawFormatGUID == "B96B3CAE-0728-11D3-9D7B-0000F81EF32E");
				m_HasAlpha = new bool?((image.Flags & 288) != 0);
				if (m_IsJpeg.Value)
				{
					m_ms = new MemoryStream();
					image.Save(m_ms, System.Drawing.Imaging.ImageFormat.Jpeg);
					if ((int)m_ms.Length == 0)
						m_ms = null;
				}
			}
			finally
			{
				if (image != null)
					((IDisposable)image).Dispose();
			}
		}
		catch
		{
		}
	}
	#endregion
}
