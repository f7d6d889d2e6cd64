/*
 * Reads an image's header from a byte stream and later writes its size and encoding entries into a
 * PDF stream dictionary. Construction wraps the input for the PDF stream, then Parse reads the raw
 * input as big-endian values through ReadInt, ReadChunkHeader, ReadChunkData and ReadRecord. It
 * stores width, height, flags, color type and compression, plus either one raw data block or a
 * list of PngRecord entries. Parse closes and drops the source stream when it finishes, so every
 * raw read must happen inside it. Save runs once, fills the dictionary from the parsed fields,
 * then releases the buffers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Spire.License;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal sealed partial class PngImage : PdfImage
{
	internal override Image Image
	{
		get
		{
			// No System.Drawing image is kept, so callers get null here.
			return null;
		}
	}

	public override int Width
	{
		get
		{
			return (int)this.width;
		}
	}

	public override int Height
	{
		get
		{
			return (int)this.height;
		}
	}

	public override float HorizontalResolution
	{
		get
		{
			return PdfUnitConvertor.deq;
		}
	}

	public override float VerticalResolution
	{
		get
		{
			return PdfUnitConvertor.ᜁ;
		}
	}

	/// <summary>
	/// Both convenience constructors end up in the Stream constructor, through an in-memory copy of
	/// the bytes.
	/// </summary>
	public PngImage(string fileName) : this(File.ReadAllBytes(fileName))
	{
	}

	public PngImage(byte[] data) : this(new MemoryStream(data))
	{
	}

	public PngImage(Stream stream)
	{
		// These defaults stay in place on the chunked path, which never sets compression, so Save
		// then skips the filter entries.
		this.compression = -1;
		this.colorType = 1;
		this.sourceStream = stream;
		this.Stream = new FilteredStream(StreamFilters.ᜀ(stream));
		this.Parse();
	}

	/// <summary>
	/// Builds a big-endian integer: each byte is shifted left by 8 times its remaining position.
	/// For byteCount 4 and bytes 00 00 00 0C, the last byte is shifted by 0 and the result is 12.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int result = 0;
		int num = byteCount - 1;
		while (num >= 0)
		{
			result += this.sourceStream.ReadByte() << (num << 3);
			num--;
		}
		return result;
	}

	private byte[] ReadChunkData(int count)
	{
		// Rejects a negative count, and on seekable streams any count larger than the bytes left.
		if (count < 0 || (this.sourceStream.CanSeek && count > this.sourceStream.Length - this.sourceStream.Position))
		{
			throw new IOException(PdfNamedAction.b("", 13));
		}
		byte[] array = new byte[count];
		this.sourceStream.Read(array, 0, count);
		return array;
	}

	private void ReadChunkHeader()
	{
		// The length counts the 8 header bytes too, which is why callers skip chunkLength - 8 to
		// reach the next header.
		this.chunkLength = this.ReadInt(4);
		this.chunkType = this.ReadInt(4);
		// A length of 1 means an extended 8-byte length follows; its high 4 bytes must be zero.
		if (this.chunkLength == 1)
		{
			if (this.ReadInt(4) != 0)
			{
				throw new IOException("Pdf.Image.PdfJBIG2Image.PDF.Image.PdfJBIG2Image.ReadSegmentHeader.2 Only supporting embedded JBIG2 globals at the moment");
			}
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength == 0)
			{
				throw new ArgumentException("Pdf.Image.PdfJBIG2Image.PDF.Image.PdfJBIG2Image.ReadSegmentHeader.1 Only supporting embedded JBIG2 image data at the moment");
			}
		}
		else if (this.chunkLength == 0)
		{
			throw new IOException("Pdf.Image.PdfJBIG2Image.PDF.Image.PdfJBIG2Image.Tables Missing");
		}
	}

	private void Parse()
	{
		int num = 13;
		try
		{
			this.chunkLength = this.ReadInt(4);
			if (this.chunkLength != 12)
			{
				// Any first value other than 12 or this one is rejected; this value selects a
				// fixed-offset header instead of chunks.
				if (this.chunkLength != -11534511)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				sprᩬ.ᜀ(this.sourceStream, 4);
				int num3 = this.ReadInt(4);
				int num4 = this.ReadInt(4);
				int num5 = this.ReadInt(4);
				int num6 = this.ReadInt(4);
				sprᩬ.ᜀ(this.sourceStream, 16);
				this.compression = this.ReadInt(2);
				this.colorType = 8;
				// Size is the difference of the two coordinate pairs, for example 100 - 0 gives a
				// width of 100.
				this.height = num4 - num6;
				this.width = num3 - num5;
				return;
			}
			// Only the chunked path sets this flag.
			this.reachedEnd = true;
			this.chunkType = this.ReadInt(4);
			if (1783636000 != this.chunkType)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			if (218793738 != this.ReadInt(4))
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			this.ReadChunkHeader();
			if (1718909296 != this.chunkType)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			sprᩬ.ᜀ(this.sourceStream, this.chunkLength - 8);
			this.ReadChunkHeader();
			// Skips whole chunks until the wanted type appears, and fails if the other listed type
			// comes first.
			while (1785737832 != this.chunkType)
			{
				if (1785737827 == this.chunkType)
				{
					throw new IOException(PdfNamedAction.b("", num));
				}
				sprᩬ.ᜀ(this.sourceStream, this.chunkLength - 8);
				this.ReadChunkHeader();
			}
			this.ReadChunkHeader();
			if (1768449138 != this.chunkType)
			{
				throw new IOException(PdfNamedAction.b("", num));
			}
			// Height is stored before width in this header.
			this.height = this.ReadInt(4);
			this.width = this.ReadInt(4);
			this.flags = this.ReadInt(2);
			this.colorType = this.ReadInt(1);
			sprᩬ.ᜀ(this.sourceStream, 3);
			this.ReadChunkHeader();
			// The next chunk holds either one raw data block, stored without its 8 header bytes,
			// or a run of record chunks.
			if (this.chunkType == 1651532643)
			{
				byte[] array2 = this.ReadChunkData(this.chunkLength - 8);
				this.imageData = array2;
			}
			else
			{
				while (this.chunkType == 1668246642)
				{
					if (this.records == null)
					{
						this.records = new List<PngImage.PngRecord>();
					}
					this.records.Add(this.ReadRecord());
					try
					{
						this.ReadChunkHeader();
					}
					catch (Exception)
					{
					}
				}
			}
		}
		finally
		{
			// Runs on success and on failure, so the source is never left open after construction.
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

	private PngImage.PngRecord ReadRecord()
	{
		// num counts bytes consumed in the chunk, starting with the 8-byte header. With three
		// 1-byte fields it reaches 11, or 15 if the optional 4-byte value is read. For a
		// chunkLength of 20 and a first byte of 0, 9 trailing bytes are kept.
		int num = 8;
		PngImage.PngRecord record = new PngImage.PngRecord();
		int num2 = 0;
		while (num2 < 3)
		{
			record.Add(new int?(this.ReadInt(1)));
			num++;
			num2++;
		}
		if (record.GetFirstValue() == 1)
		{
			record.Add(new int?(this.ReadInt(4)));
			num += 4;
		}
		else
		{
			// The record always gets four values, so GetFourthValue never returns null for parsed
			// records.
			record.Add(new int?(0));
		}
		if (this.chunkLength - num > 0)
		{
			byte[] array = this.ReadChunkData(this.chunkLength - num);
			record.SetBytes(array);
		}
		return record;
	}

	private int GetFlags()
	{
		return this.flags;
	}

	private byte[] GetImageData()
	{
		return this.imageData;
	}

	private List<PngImage.PngRecord> GetRecords()
	{
		return this.records;
	}

	private bool HasReachedEnd()
	{
		return this.reachedEnd;
	}

	private void ReleaseResources()
	{
		if (this.sourceStream != null)
		{
			this.sourceStream.Dispose();
			this.sourceStream = null;
		}
		if (this.imageData != null)
		{
			this.imageData = null;
		}
		if (this.records != null)
		{
			this.records.Clear();
			this.records = null;
		}
	}

	internal override void Save()
	{
		// Makes repeated saves no-ops, since ReleaseResources runs after the first one.
		if (this.lhk)
		{
			return;
		}
		((PdfDictionary)this.Stream).ᜀ(string.Intern("3k0_;!!3-#!!!-#s8E-#!!##3eEk?3kDtO(*L$^QJ\"s8N&u3kDnn(*Q7^z!!!!\"[K%r$!<<*#3k2JF!!!*!\"21t\\Imi7,gkkD4!!!Jt\"LHID&.<<p+L&_u"), new PdfName(string.Intern("3k0_;!!3-#!!!-#s8E-#!!##3eEk?3kDtO(*L$^QJ\"s8N&u3kDnn(*Q7^z!!!!\"[K%r$!<<*#3k2JF!!!*!\"21t\\Imi7,gkkD4!!!Jt\"LHID&.<<p+L&_u")));
		((PdfDictionary)this.Stream).ᜀ(string.Intern("3k0_;!!3-#!!!-#s8E-#!!##3eEk?3kDtO*%q,LTgP=LB991(3kDnn(*Q7^%tQ`\\c4A/"), new PdfName(string.Intern("3k0_;!!3-#!!!-#s8E-#!!##3eEk?3kDtO*%q,LTgP=LB991(3kDnn(*Q7^%tQ`\\c4A/")));
		((PdfDictionary)this.Stream).ᜀ(string.Intern("@u*WN^]4?7\"[K%r+Cg5>!!!*#J:IR:!!!!$z3klVnzzzzzzzzzzzzzzz!!!-#*[;TP"), new PdfNumber(this.Width));
		((PdfDictionary)this.Stream).ᜀ(string.Intern("@Y'LC^]4?7!WrE)(]XOQ4obQ_&HDls8N'!qs*t*q?R]$1&<v+7/1L?u'-=lG/Kt!43C-7^gbt!45a<7^:*oC]cMC\"s8W*$qsX%Js8W+I$N:,s%MHjI"), new PdfNumber(this.Height));
		((PdfDictionary)this.Stream).ᜀ(string.Intern("3k0_;!!3-#!!!-#s8E-#!!##3eEk?3kDtO+oWChKD>*\\GlF]F#?^]4?o^qkBK\\GlOErBuN\"N14KI"), new PdfName(string.Intern("3k0_;!!3-#!!!-#s8E-#!!##3eEk?3kDtO+oWChKD>*\\GlF]F#?^]4?o^qkBK\\GlOErBuN\"N14KI")));
		// Filter and color-type entries are written only for a positive compression; codes 1 and 3
		// have their own names, and any other positive code gets the default one.
		if (this.compression > 0)
		{
			switch (this.compression)
			{
			case 1:
				((PdfDictionary)this.Stream).ᜀ(string.Intern("S~8ZY7BZQ!!*e\\1?0EBf>#H;N&(Ie\\W<"), new PdfName(string.Intern("S~8ZY7BZQ!!*e\\1?0EBf>#H;N&(Ie\\W<")));
				break;
			case 3:
				((PdfDictionary)this.Stream).ᜀ(string.Intern("S~8ZY7BZQ!!**@F]@tBZX#!!<rX@E<VF*BJ.#Q7`D'ufNpi_\\"), new PdfName(string.Intern("S~8ZY7BZQ!!**@F]@tBZX#!!<rX@E<VF*BJ.#Q7`D'ufNpi_\\")));
				break;
			default:
				((PdfDictionary)this.Stream).ᜀ(string.Intern("#~>UKBuKR=eP2dR010<7!!!l1VdH4M@L1@#!rF3A:3`O8P[B0jig=[9Eb;M[Qi*!8v1=A-+1=_P5b>7m@6@J#!?JTuw"), new PdfName(string.Intern("#~>UKBuKR=eP2dR010<7!!!l1VdH4M@L1@#!rF3A:3`O8P[B0jig=[9Eb;M[Qi*!8v1=A-+1=_P5b>7m@6@J#!?JTuw")));
				break;
			}
			((PdfDictionary)this.Stream).ᜀ(string.Intern("o`\"mUF`(oK!!;uisicB+!WN;!$2Fn$i.WVu+Ds5fG]7Z2<)lTkq@:\\Q9k,Q3&c:A'hD&XRV?Pe[(!!*$!"), new PdfNumber(this.colorType));
		}
		this.lhk = true;
		this.Stream.ᜀ(false);
		this.ReleaseResources();
	}

	/// <summary>
	/// The argument is ignored.
	/// </summary>
	internal override void Save(int value)
	{
		this.Save();
	}

	internal partial class PngRecord : List<int?>
	{
		/// <summary>
		/// Each getter returns null when the list is too short for its index.
		/// </summary>
		public int? GetFirstValue()
		{
			if (base.Count <= 0)
			{
				return null;
			}
			return base[0];
		}

		public int? GetSecondValue()
		{
			if (base.Count <= 1)
			{
				return null;
			}
			return base[1];
		}

		public int? GetThirdValue()
		{
			if (base.Count <= 2)
			{
				return null;
			}
			return base[2];
		}

		public int? GetFourthValue()
		{
			if (base.Count <= 3)
			{
				return null;
			}
			return base[3];
		}

		public byte[] GetBytes()
		{
			return this.rawBytes;
		}

		internal void SetBytes(byte[] bytes)
		{
			this.rawBytes = bytes;
		}
	}
}
