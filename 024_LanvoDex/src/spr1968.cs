using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using System.Xml.Serialization;

/// <summary>
/// This class is created to work with Image type objects
/// </summary>
internal partial class spr1968 : spr1872
{
	/// <summary>
	/// Service constructor
	/// </summary>
	private spr1968() {}

	/// <summary>
	/// Creates new instance using specified bitmap.
	/// Bitmaps of other than 24 or 32 bits per pixel RGB formats are redrawn into a new bitmap.
	/// </summary>
	internal spr1968(Bitmap bitmapImage)
	{
		this.sourceImage = bitmapImage;
		this.ConvertImageToBitmap();
		this.Init();
	}


	/// <summary>
	/// Redraws the bitmap into a new one unless it already has a supported format,
	/// then remembers the resulting pixel format
	/// </summary>
	private void ConvertImageToBitmap()
	{
		if (sourceImage.PixelFormat != PixelFormat.Format32bppArgb
			&& sourceImage.PixelFormat != PixelFormat.Format24bppRgb
			&& sourceImage.PixelFormat != PixelFormat.Format32bppRgb)
		{
			Bitmap newBitmapImage = spr4042.ikd(sourceImage.Width, sourceImage.Height);
			using (Graphics graphics = Graphics.FromImage(newBitmapImage))
			{
				graphics.DrawImage(sourceImage, 0, 0);
			}
			sourceImage = newBitmapImage;
		}
		sourcePixelFormat = sourceImage.PixelFormat;
	}


	/// <summary>
	/// Called from constructor. Extracts bitmap content from sourceImage into fields.
	/// </summary>
	private void Init()
	{
		if (!IsIndexed())
			WriteReadyToAccessData();
		else
			ConvertDataTo8BitsAlpha();
	}


	/// <summary>
	/// Saves the image as a bmp file and extracts its pixel rows, top row first.
	/// This solution works with all types of bitmaps.
	/// </summary>
	/// <param name="image"></param>
	/// <param name="dataOut"></param>
	/// <param name="dataHeight">length of one row in bytes</param>
	internal static void ReadBmpPixels(Bitmap image, out byte[] dataOut, out int dataHeight)
	{

		using (MemoryStream memorystream = new MemoryStream())
		{
			BinaryReader binaryreader;
			int fileSize, dataOffset, i;

			//save image as a bitmap file into our stream
			image.Save(memorystream, ImageFormat.Bmp);
			//reset stream position
			memorystream.Position = 0;
			//read the data from bitmap file
			binaryreader = new BinaryReader(memorystream);
			binaryreader.ReadBytes(2); //signature "BM"
			fileSize = binaryreader.ReadInt32(); //size of the file
			binaryreader.ReadBytes(4); //reserved initialized to zeros

			
			dataOffset  = binaryreader.ReadInt32(); //the place where ImageData array begins

			binaryreader.ReadInt32(); //headerSize not in use
			binaryreader.ReadInt32(); //width not in use
			binaryreader.ReadInt32(); //height not in use
			binaryreader.ReadInt16(); //planes not in use
			binaryreader.ReadInt16(); //bitcount not in use
			binaryreader.ReadInt32(); //not in use
			binaryreader.ReadInt32(); //not in use
			binaryreader.ReadInt32(); //not in use
			binaryreader.ReadInt32(); //not in use
			binaryreader.ReadInt32(); //not in use
			binaryreader.ReadInt32(); //not in use

			memorystream.Position = dataOffset;

			dataOut = new byte [fileSize - dataOffset];
			dataHeight = dataOut.Length / image.Height;
			i = image.Height - 1;
			while(true)
			{
				if( i < 0)
					break;

				memorystream.Read(dataOut, i*dataHeight, dataHeight);
				i--;
			}
			memorystream.Close();
		} //end of using
	}


	/// <summary>
	/// Reads RGB components of each pixel of a non-indexed bitmap into pixelData
	/// and, when the bitmap has transparency, alpha components into indexData
	/// </summary>
	private void WriteReadyToAccessData()
	{
		int newByteSize = sourceImage.Width * sourceImage.Height * 3;
		pixelData = new byte[newByteSize];

		int newAlphaByteSize;
		if (HasTransparency())
			newAlphaByteSize = sourceImage.Width * sourceImage.Height;
		else
			newAlphaByteSize = 0;
		indexData = new byte[newAlphaByteSize];
		palette = new Color[0];

		byte[] bitmapData = new byte[0];
		int rowLength = 0;
		ReadBmpPixels(sourceImage, out bitmapData, out rowLength);

		int writePosition = rowLength < 0 ? pixelData.Length - sourceImage.Width * 3 : 0;
		int alphaWritePosition = rowLength < 0 ? indexData.Length - sourceImage.Width : 0;
		int readPosition = 0;
		for (int i = 0; i < sourceImage.Height; ++i)
		{
			int rowStart = readPosition;
			for (int j = 0; j < sourceImage.Width; ++j)
			{
				pixelData[writePosition + 2] = bitmapData[readPosition++];
				pixelData[writePosition + 1] = bitmapData[readPosition++];
				pixelData[writePosition] = bitmapData[readPosition++];
				writePosition += 3;

				if (sourceImage.PixelFormat == PixelFormat.Format32bppRgb)
				{
					readPosition++;
				}
				else if (HasTransparency())
				{
					byte alpha = bitmapData[readPosition++];
					if (alpha < 255)
						isModified = true;
					indexData[alphaWritePosition++] = alpha;
				}
			} // end of j for

			if (rowLength < 0)
				readPosition -= sourceImage.Width * 3 * 2;
			else
				readPosition = rowStart + rowLength;
		}// end of i for
	}

	/// <summary>
	/// Copies packed palette indices of an indexed bitmap into pixelData and,
	/// when the palette has transparency, alpha of each pixel into indexData
	/// </summary>
	private void ConvertDataTo8BitsAlpha()
	{
		int bitsPerComponent = GetBitsPerComponent();
		int rowLength = (int)Math.Ceiling((double)(sourceImage.Width * (float)bitsPerComponent / 8f));
		pixelData = new byte[rowLength * sourceImage.Height];

		int newAlphaByteSize;
		if (HasTransparency())
			newAlphaByteSize = sourceImage.Width * sourceImage.Height;
		else
			newAlphaByteSize = 0;
		indexData = new byte[newAlphaByteSize];
		palette = sourceImage.Palette.Entries;

		int writePosition = 0, readPosition = 0;
		byte[] bitmapData;
		int bitmapRowLength;
		ReadBmpPixels(sourceImage, out bitmapData, out bitmapRowLength);
		int zeroBytes = bitmapRowLength - rowLength;

		if (HasTransparency())
		{
			int alphaWritePosition = 0;
			int mask = (1 << bitsPerComponent) - 1;
			for (int i = 0; i < sourceImage.Height; i++)
			{
				for (int j = 0; j < rowLength; j++)
				{
					pixelData[writePosition] = bitmapData[readPosition++];
					for (int shift = 8 - bitsPerComponent; shift > 0; shift -= bitsPerComponent)
					{
						Color color = palette[(pixelData[writePosition] >> shift) & mask];
						indexData[alphaWritePosition++] = color.A;
						if (color.A < 255)
							isModified = true;
					}
					writePosition++;
				}
				readPosition += zeroBytes;
			}
			return;
		}

		for (int i = 0; i < sourceImage.Height; i++)
		{
			for (int j = 0; j < rowLength; j++)
			{
				pixelData[writePosition++] = bitmapData[readPosition++];
			}
			readPosition += zeroBytes;
		}
	}


	/// <summary>
	/// Image of this bitmap
	/// </summary>
	internal override System.Drawing.Image GetImage()
	{
		return sourceImage;
	}


	/// <summary>
	/// Width of this bitmap
	/// </summary>
	internal override int GetWidth()
	{
		return sourceImage.Width;
	}


	/// <summary>
	/// Height of this bitmap
	/// </summary>
	internal override int GetHeight()
	{
		return sourceImage.Height;
	}


	/// <summary>
	/// Size of one color component in bits
	/// </summary>
	internal override int GetBitsPerComponent()
	{
		switch (sourcePixelFormat)
		{
			case PixelFormat.Format1bppIndexed:
				return 1;
			case PixelFormat.Format4bppIndexed:
				return 4;
			case PixelFormat.Format8bppIndexed:
			case PixelFormat.Format24bppRgb:
			case PixelFormat.Format32bppRgb:
			case PixelFormat.Format32bppArgb:
			case PixelFormat.Format32bppPArgb:
				return 8;
			case PixelFormat.Format48bppRgb:
			case PixelFormat.Format64bppArgb:
			case PixelFormat.Format64bppPArgb:
				return 16;
			default:
				throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 6));
		}
	}


	/// <summary>
	/// Color model: indexed for palette based bitmaps, RGB otherwise
	/// </summary>
	internal override spr4933 GetColorModel()
	{
		if (IsIndexed())
			return spr4933.yha();
		else
			return spr4933.ygy();
	}


	/// <summary>
	/// Returns true when some pixel of this bitmap is not fully opaque
	/// </summary>
	internal override bool IsModified()
	{
		return isModified;
	}


	/// <summary>
	/// Returns true for bitmaps smaller than 4096 bytes without transparent pixels
	/// </summary>
	internal override bool ShouldCompact()
	{
		if (GetRawDataSize() < 4096)
			return !isModified;
		return false;
	}



	/// <summary>
	/// Returns true if pixel format has alpha component
	/// or if bitmap is indexed and its palette has alpha information
	/// </summary>
	internal bool HasTransparency()
	{
		if (System.Drawing.Image.IsAlphaPixelFormat(sourcePixelFormat))
			return true;
		if (IsIndexed())
			return (sourceImage.Palette.Flags & 0x0001) == 1;
		return false;
	}

	
	/// <summary>
	/// Returns true if bitmap is Indexed type
	/// </summary>
	internal bool IsIndexed()
	{
		return (sourcePixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
	}


	/// <summary>
	/// This method is aimed at calculation size of all pixels
	/// at this bitmap. It could be used to check that bitmap
	/// is 4096 or less size
	/// </summary>
	internal int GetRawDataSize()
	{
		return sourceImage.Width * sourceImage.Height * System.Drawing.Image.GetPixelFormatSize(sourcePixelFormat) / 8;
	}
}
