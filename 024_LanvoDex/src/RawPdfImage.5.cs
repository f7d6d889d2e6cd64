/*
 * Reads an image stream's header when constructed and later writes a stream dictionary for it. The
 * constructor wraps the stream in a ContentStreamWriter, then ParseHeader walks the stream's boxes
 * through ReadBoxHeader, which leaves the current box's length and type in chunkLength and
 * chunkType for the next step to use. Dimensions, bit depth, channel count, raw box bytes or color
 * specification lists go into fields, and the stream is closed. Save writes the dictionary once,
 * turns compression off and drops the parsed data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

using LanvoDex.Actions;
using LanvoDex.Graphics;

using Image = System.Drawing.Image;

internal sealed class RawPdfImage : PdfImage
{
	[SpecialName]
	internal override Image CreateImage()
	{
		return null;
	}

	[SpecialName]
	public override int GetWidth()
	{
		return this.width;
	}

	[SpecialName]
	public override int GetHeight()
	{
		return this.height;
	}

	[SpecialName]
	public override float GetHorizontalResolution()
	{
		return PdfUnitConvertor.HorizontalResolution;
	}

	[SpecialName]
	public override float GetVerticalResolution()
	{
		return PdfUnitConvertor.VerticalResolution;
	}

	public RawPdfImage(string fileName) : this(File.ReadAllBytes(fileName))
	{
	}

	public RawPdfImage(byte[] buffer) : this(new MemoryStream(buffer))
	{
	}

	/// <summary>
	/// offset starts at -1 so Save skips its optional entries unless ParseHeader's alternative
	/// header branch sets it; ParseHeader reads and closes the stream, so the writer is built from
	/// it first.
	/// </summary>
	public RawPdfImage(Stream stream)
	{
		this.offset = -1;
		this.channelCount = 1;
		this.sourceStream = stream;
		this.Stream = new ContentStreamWriter(StreamBuffer.FromStream(stream));
		this.ParseHeader();
	}

	/// <summary>
	/// Reads byteCount bytes big-endian, each earlier byte shifted 8 bits further left: bytes 00 00
	/// 01 2C give 300.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int result = 0;
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			result += this.sourceStream.ReadByte() << (shift << 3);
		}
		return result;
	}

	/// <summary>
	/// A length of 1 means the real length follows in 8 more bytes; it is accepted only when its
	/// upper 4 bytes are zero and its lower 4 bytes are not, and a plain length of 0 is rejected as
	/// well.
	/// </summary>
	private void ReadBoxHeader()
	{
		int stringKey = 5;
		this.chunkLength = this.ReadInt(4);
		this.chunkType = this.ReadInt(4);
		if (this.chunkLength == 1)
		{
			if (this.ReadInt(4) != 0)
			{
				throw new IOException(PdfNamedAction.Decrypt("娲䙴汶嵸瑺画前\x2022婸瑺才刾Ṁ७䝂ॄௌሆ᱈伌", stringKey));
			}
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength == 0)
			{
				throw new ArgumentException(PdfNamedAction.Decrypt("媲䙴法堶猸䕺条攼䙾嵀䉂崄䱆", stringKey));
			}
		}
		else if (this.chunkLength == 0)
		{
			throw new IOException(PdfNamedAction.Decrypt("嵩瑧佡䡣Ḧԍात௳導ॶལᱸ쩺\ue01c쩾ﭠΣ繦詪读菮霰飲稴Ѷνコ㐸峺橼湾", stringKey));
		}
	}

	private void ParseHeader()
	{
		int stringKey = 12;
		try
		{
			// A first value of 12 leads to the box walk below; the one other accepted value reads
			// a fixed layout instead: four 4-byte edges after 4 skipped bytes, then 16 skipped
			// bytes and a 2-byte offset. For right 640 and left 0 the width is 640.
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength != 12)
			{
				if (this.chunkLength != -11534511)
				{
					throw new IOException(PdfNamedAction.Decrypt("", stringKey));
				}
				StreamUtil.Skip(this.sourceStream, 4);
				int right = this.ReadInt(4);
				int bottom = this.ReadInt(4);
				int left = this.ReadInt(4);
				int top = this.ReadInt(4);
				StreamUtil.Skip(this.sourceStream, 16);
				this.offset = this.ReadInt(2);
				this.channelCount = 8;
				this.height = bottom - top;
				this.width = right - left;
				return;
			}

			this.transparencyFlag = true;
			this.chunkType = this.ReadInt(4);
			if (this.chunkType != 1783636000)
			{
				throw new IOException(PdfNamedAction.Decrypt("", stringKey));
			}
			if (this.ReadInt(4) != 218793738)
			{
				throw new IOException(PdfNamedAction.Decrypt("", stringKey));
			}
			this.ReadBoxHeader();
			if (this.chunkType != 1718909296)
			{
				throw new IOException(PdfNamedAction.Decrypt("", stringKey));
			}
			// chunkLength includes the 8 header bytes already read, so only the rest of the box is
			// skipped.
			StreamUtil.Skip(this.sourceStream, this.chunkLength - 8);
			this.ReadBoxHeader();
			// Boxes are skipped until the wanted type appears; meeting the other checked type
			// first ends parsing with an error.
			while (this.chunkType != 1785737832)
			{
				if (this.chunkType == 1785737827)
				{
					throw new IOException(PdfNamedAction.Decrypt("", stringKey));
				}
				StreamUtil.Skip(this.sourceStream, this.chunkLength - 8);
				this.ReadBoxHeader();
			}
			this.ReadBoxHeader();
			if (this.chunkType != 1768449138)
			{
				throw new IOException(PdfNamedAction.Decrypt("", stringKey));
			}
			// Height is read before width, 4 bytes each, then a 2-byte bit depth, a 1-byte channel
			// count and 3 skipped bytes.
			this.height = this.ReadInt(4);
			this.width = this.ReadInt(4);
			this.bitsPerComponent = this.ReadInt(2);
			this.channelCount = -1;
			this.channelCount = this.ReadInt(1);
			StreamUtil.Skip(this.sourceStream, 3);
			this.ReadBoxHeader();
			if (this.chunkType == 1651532643)
			{
				this.rawData = new byte[this.GetPayloadLength(8)];
				this.sourceStream.Read(this.rawData, 0, this.rawData.Length);
			}
			else if (this.chunkType == 1668246642)
			{
				do
				{
					if (this.valueLists == null)
					{
						this.valueLists = new List<RawPdfImage.IndexedValueList>();
					}
					this.valueLists.Add(this.ReadColorSpecification());
					// A failing header read after a color specification is swallowed; the loop
					// continues only if chunkType holds that same type again.
					try
					{
						this.ReadBoxHeader();
					}
					catch (Exception)
					{
					}
				}
				while (this.chunkType == 1668246642);
			}
		}
		finally
		{
			// The stream is closed whether parsing succeeds or throws.
			if (this.sourceStream != null)
			{
				try
				{
					this.sourceStream.Close();
				}
				catch
				{
				}
				this.sourceStream = null;
			}
		}
	}

	/// <summary>
	/// bytesRead starts at 8 for the box header. Three single bytes are read, then a 4-byte value
	/// only when the first is 1, otherwise 0, so the list always has four entries; any remaining
	/// bytes become its data. For chunkLength 20 and a first byte of 2, 11 bytes are counted and 9
	/// read as data.
	/// </summary>
	private RawPdfImage.IndexedValueList ReadColorSpecification()
	{
		int bytesRead = 8;
		RawPdfImage.IndexedValueList result = new RawPdfImage.IndexedValueList();
		for (int index = 0; index < 3; index++)
		{
			result.Add(this.ReadInt(1));
			bytesRead++;
		}
		int? method = result.GetFirstValue();
		if (method == 1)
		{
			result.Add(this.ReadInt(4));
			bytesRead += 4;
		}
		else
		{
			result.Add(0);
		}
		if (this.chunkLength - bytesRead > 0)
		{
			byte[] array = new byte[this.GetPayloadLength(bytesRead)];
			this.sourceStream.Read(array, 0, array.Length);
			result.SetData(array);
		}
		return result;
	}

	/// <summary>
	/// Rejects a payload that is negative, above int.MaxValue or, on a seekable stream, longer than
	/// what remains: chunkLength 100 with an 8-byte header needs 92 bytes.
	/// </summary>
	private int GetPayloadLength(int headerLength)
	{
		long length = (long)this.chunkLength - headerLength;
		if (length < 0 || length > int.MaxValue || (this.sourceStream.CanSeek && length > this.sourceStream.Length - this.sourceStream.Position))
		{
			throw new IOException("Invalid box length.");
		}
		return (int)length;
	}

	private int GetBitsPerComponent()
	{
		return this.bitsPerComponent;
	}

	private byte[] GetRawData()
	{
		return this.rawData;
	}

	private List<RawPdfImage.IndexedValueList> GetValueLists()
	{
		return this.valueLists;
	}

	private bool GetTransparencyFlag()
	{
		return this.transparencyFlag;
	}

	private void ReleaseResources()
	{
		if (this.sourceStream != null)
		{
			this.sourceStream.Dispose();
			this.sourceStream = null;
		}
		if (this.rawData != null)
		{
			this.rawData = null;
		}
		if (this.valueLists != null)
		{
			this.valueLists.Clear();
			this.valueLists = null;
		}
	}

	/// <summary>
	/// isSaved makes repeat calls return at once. The entries under the offset check are written
	/// only when the alternative header set a positive offset, with a value chosen by offset 1, 3
	/// or any other, plus channelCount.
	/// </summary>
	internal override void Save()
	{
		int stringKey = 18;
		if (this.isSaved)
		{
			return;
		}
		this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NameToken(PdfNamedAction.Decrypt("丰ㅲ", stringKey)));
		this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NameToken(PdfNamedAction.Decrypt("丰串", stringKey)));
		this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NumberToken(this.Width));
		this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NumberToken(this.Height));
		this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NameToken(PdfNamedAction.Decrypt("丰ㅲ", stringKey)));
		if (this.offset > 0)
		{
			switch (this.offset)
			{
			case 1:
				this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NameToken(PdfNamedAction.Decrypt("丰", stringKey)));
				break;
			case 3:
				this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NameToken(PdfNamedAction.Decrypt("丰ㅲ", stringKey)));
				break;
			default:
				this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NameToken(PdfNamedAction.Decrypt("丰ㅲ", stringKey)));
				break;
			}
			this.Stream.SetValue(PdfNamedAction.Decrypt("", stringKey), new NumberToken(this.channelCount));
		}
		this.isSaved = true;
		this.Stream.SetCompression(false);
		this.ReleaseResources();
	}

	internal override void Save(int value)
	{
		this.Save();
	}

	private Stream sourceStream;

	private int chunkLength;

	private int chunkType;

	private int bitsPerComponent;

	private List<RawPdfImage.IndexedValueList> valueLists;

	private bool transparencyFlag;

	private byte[] rawData;

	private int offset;

	private int width;

	private int height;

	private int channelCount;

	private bool isSaved;

	/// <summary>
	/// Positional getters return null instead of throwing when the list is too short; an optional
	/// byte payload rides along.
	/// </summary>
	internal class IndexedValueList : List<int?>
	{
		public int? GetFirstValue()
		{
			if (this.Count <= 0)
			{
				return null;
			}
			return this[0];
		}

		public int? GetSecondValue()
		{
			if (this.Count <= 1)
			{
				return null;
			}
			return this[1];
		}

		public int? GetThirdValue()
		{
			if (this.Count <= 2)
			{
				return null;
			}
			return this[2];
		}

		public int? GetFourthValue()
		{
			if (this.Count <= 3)
			{
				return null;
			}
			return this[3];
		}

		public byte[] GetData()
		{
			return this.data;
		}

		internal void SetData(byte[] value)
		{
			this.data = value;
		}

		private byte[] data;
	}
}
