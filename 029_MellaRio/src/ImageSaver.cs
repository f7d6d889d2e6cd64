using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

	internal class ImageSaver
	{
		//Hashtable for change image compression.
		private static readonly Hashtable compressions;

		private ImageSaver()
		{
		}
		
		//Initialize default values
		static ImageSaver()
		{
			compressions = new Hashtable();//Instance of Hashtable
	 		//Add default codecs
			compressions.Add(CompressionType.None, EncoderValue.CompressionNone);
			compressions.Add(CompressionType.Rle, EncoderValue.CompressionRle);
			compressions.Add(CompressionType.Lzw, EncoderValue.CompressionLZW);
			compressions.Add(CompressionType.CCITT3, EncoderValue.CompressionCCITT3);
			compressions.Add(CompressionType.CCITT4, EncoderValue.CompressionCCITT4);
		}
		
		//Save Image File
		public static void SaveJpeg(Image image, Stream stream, int quality)
		{
			ImageCodecInfo jpgEncoder = GetCodecInfo(ImageFormat.Jpeg);//Set Encoder
			EncoderParameters encoderParameters = new EncoderParameters(1);//Set Encoder Parameter
			encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, quality);//Set encoder parameter for quality
			image.Save(stream, jpgEncoder, encoderParameters);//Save image file
		}
		public static ImageSaveOptions SaveTiff(Image image, Stream stream, CompressionType compression, bool multipage)
		{
			if (IsUseCCITT(compression) && image.PixelFormat != PixelFormat.Format1bppIndexed)//Check is CCITT format
				image = ConvertTo1Bpp((Bitmap)image);//Convert to 1Bpp
			EncoderParameters parameters = GetEncParameters(compression, multipage);//Set Encoder Parameters
			ImageCodecInfo tiffEncoder = GetCodecInfo(ImageFormat.Tiff);//Set Encoder
			image.Save(stream, tiffEncoder, parameters);//Save image file
			ImageSaveOptions saveInfo = new ImageSaveOptions();
			saveInfo.Image = image;
			saveInfo.Encoder = compression;
			saveInfo.EncoderParameters = parameters;
			return saveInfo;
		}
		
		//Save Image with multi page into file
		public static void AppendFrame(Image image, ImageSaveOptions saveInfo)
		{
			if (IsUseCCITT(saveInfo.Encoder) && image.PixelFormat != PixelFormat.Format1bppIndexed)//Check is CCITT format
				image = ConvertTo1Bpp((Bitmap)image);//Convert to 1Bpp
			saveInfo.EncoderParameters.Param[0] = new EncoderParameter(saveInfo.EncoderParameters.Param[0].Encoder, (long)EncoderValue.FrameDimensionPage);//Set Encoder Paramter Add Page
			saveInfo.Image.SaveAdd(image, saveInfo.EncoderParameters);//Save Add Image
		}
		public static void CloseSave(ImageSaveOptions saveInfo)
		{
			saveInfo.EncoderParameters.Param[0] = new EncoderParameter(saveInfo.EncoderParameters.Param[0].Encoder, (long)EncoderValue.Flush);//Set Encoder Paramter Flush
			saveInfo.Image.SaveAdd(saveInfo.EncoderParameters);//Save Flush Image
		}

		//Create Duplicate Bitmap
		private static Bitmap CreateCopy(Bitmap image)
		{
			Bitmap newImage = new Bitmap(image.Width, image.Height);//Inint Bitmap
			newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);//Set Resolution
			Graphics newImageGraph = Graphics.FromImage(newImage);//Init Graphics
			newImageGraph.DrawImage(image, new Point(0, 0));//Draw Image
			return newImage;
		}
		//Convert to 1Bpp
		private static Bitmap ConvertTo1Bpp(Bitmap image)
		{
			if (image.PixelFormat != PixelFormat.Format32bppArgb)//Check Image Pixel Format is 32bppArgb
				image = CreateCopy(image);//Convert to 32bppArgb
			BitmapData imageData = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, image.PixelFormat);//Lock Data
			Bitmap bitmap = new Bitmap(imageData.Width, image.Height, PixelFormat.Format1bppIndexed);//Init Bitmap
			bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);//Set Resolution
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);//Lock Data
			byte mask = 0;
			int bitCount = 0;
			int excessByte = data.Stride - (data.Width + 7) / 8;
			int inputLength = imageData.Stride * imageData.Height;//Calc Length
			byte[] input = new byte[inputLength]; //Init memory
			Marshal.Copy(imageData.Scan0, input, 0, inputLength);//Copy Byte
			image.UnlockBits(imageData);//Unlock
			int outputLength = data.Stride * data.Height;//Calc Length
			byte[] output = new byte[outputLength]; //Init memory
			Marshal.Copy(data.Scan0, output, 0, outputLength);//Copy Byte
			int putIndex = 0;//Default value
			int inIndex = 0;//Default value
			int bitIndex = 0;//Default value
			while (bitIndex < bitmap.Height)//Check is <Image height
			{
				mask = 0;
				int offset = 0;
				while (offset < bitmap.Width)//Check is < Image Width
				{
					byte blue = input[inIndex++];//Set Pixel Color
					byte green = input[inIndex++];//Set Pixel Color
					byte red = input[inIndex++];//Set Pixel Color
					byte alpha = input[inIndex++];//Set Pixel Color
					Color c = Color.FromArgb(alpha, red, green, blue);//Set Color Value
					if(c.GetBrightness() > 0.5f)//if Brightness > 0.5f
						mask |= (byte)(128 >> bitCount);//Set pixel bit
					if ((++bitCount) == 8)//if byte is full
					{
						output[putIndex++] = mask;//min output index ++
						bitCount = 0;
						mask = 0;//mask = 0
					}
					offset++;
				}
				if (bitCount != 0)
				{
					output[putIndex++] = mask;//min output index ++
					bitCount = 0;
				}
				if (bitIndex < bitmap.Height - 1)
					putIndex += excessByte;//Add excessByte
				bitIndex++;
			}
			Marshal.Copy(output, 0, data.Scan0, outputLength);//Copy Byte
			bitmap.UnlockBits(data);//Unlock
			return bitmap;
		}
		//Returns an EncoderParameters object
		private static EncoderParameters GetEncParameters(CompressionType compression, bool multipage)
		{			
			EncoderParameter enc = new EncoderParameter(Encoder.Compression, (int)GetEncoderValue(compression));//Set Encoder Paramter Compression
			EncoderParameters encorder;//EncoderParameters
			if (multipage)//Check Multipage
			{
				encorder = new EncoderParameters(2);//Init Encoders
				encorder.Param[0] = new EncoderParameter(Encoder.SaveFlag, (long)EncoderValue.MultiFrame);//Set Encoder Paramter MultiFrame
				encorder.Param[1] = enc;//add enc to Encoders
				return encorder;
			}
			else
			{
				encorder = new EncoderParameters();//Init Encoders
				encorder.Param[0] = enc;//add enc to Encoders
				return encorder;
			}
		}
		//Read EncoderValue by compression
		private static EncoderValue GetEncoderValue(CompressionType compression)
		{
			return (EncoderValue)compressions[compression];//return codecs
		}
		//Gets an image encoder based on image format
		private static ImageCodecInfo GetCodecInfo(ImageFormat format)
		{
			ImageCodecInfo[] codecs = ImageCodecInfo.GetImageEncoders();//GetImageEncoders
			for (int i = 0; i < codecs.Length; i++)
			{
				if (codecs[i].FormatID == format.Guid)
					return codecs[i];
			}
			throw new ArgumentException("No image encoder of type " + format + ".");//turn exception
		}
		
		private static bool IsUseCCITT(CompressionType compression)
		{
			switch (compression)
			{
				case CompressionType.Rle:
				case CompressionType.CCITT3:
				case CompressionType.CCITT4:
					return true;
				default:
					return false;
			}
		}
	}
