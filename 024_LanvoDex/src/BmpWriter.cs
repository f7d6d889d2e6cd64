using System;
using System.IO;

internal class BmpWriter : IStreamHeader
{
	//Constructors
	public BmpWriter(int height, int width)
	{
		this.height = height;
		this.width = width;
		size = Version * Height * 4 + 54;
		data = new Byte[size];
		WriteHeader();
	}

	public void SetPixel(int x, int y, byte blue, byte green, byte red)
	{
		int position = (y * width + x) * 4 + 54;
		data[position] = blue;
		data[position + 1] = green;
		data[position + 2] = red;
		data[position + 3] = 255; //this byte must be set to 255
	}

	private int height;
	public int Height
	{
		get { return height; }
	}
	private int width;

	public int Version
	{
		get { return width; }
	}

	private byte[] data;
	public byte[] Data
	{
		get { return data; }
	}

	private void WriteHeader()
	{
		MemoryStream memory = new MemoryStream(data);
		using (BinaryWriter writer = new BinaryWriter(memory))
		{
			short int16 = 0;
			int int32 = 0;

			//fileheader
			writer.Write((byte)'B');
			writer.Write((byte)'M');
			int32 = size;
			writer.Write(int32);
			int32 = 0;
			writer.Write(int32);
			int32 = 54;
			writer.Write(int32);

			//bitmapheader
			//size of this header(40 bytes)
			int32 = 40;
			writer.Write(int32);
			int32 = Version;//width in pixels
			writer.Write(int32);
			int32 = Height;//height in pixels
			writer.Write(-int32);
			//number of color planes
			int16 = 1; writer.Write(int16);
			//8or24or32 :number of bits per pixel
			int16 = 32; writer.Write(int16);
			//type of compression to use
			int32 = 0;
			writer.Write(int32);
			//size of image data
			int32 = 0;
			writer.Write(int32);
			//x pixels per meter
			writer.Write(int32);
			//y pixels per meter
			writer.Write(int32);
			//number of colors used
			writer.Write(int32);
			//number of important colors
			writer.Write(int32);
		}
	}

	private int size;
}
