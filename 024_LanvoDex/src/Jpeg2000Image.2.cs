/// <summary>
/// Reads just enough of a JPEG 2000 stream to learn its size, component layout and colour data,
/// then writes these as entries on its PDF stream object. The stream constructor builds Stream from
/// the input and then calls ParseHeader. ParseHeader either walks a chain of boxes, when the first
/// length read is 12, or reads a fixed-layout header, when the first four bytes match a set value.
/// In both cases it closes source and sets it to null at the end. ReadBoxHeader keeps the current
/// box's length and type in shared fields that ParseHeader, ReadColorSpecification and ReadBoxData
/// depend on. Save writes the entries once, guarded by saved, and then calls Release to drop the
/// parsed data.
/// </summary>
internal sealed class Jpeg2000Image : LanvoDex.Graphics.PdfImage
{
	/// <summary>
	/// Used only while ParseHeader runs; its finally block closes it and sets it to null.
	/// </summary>
	private System.IO.Stream source;

	/// <summary>
	/// Length of the box whose header was read last, including its 8 header bytes, which is why
	/// skips use boxLength - 8.
	/// </summary>
	private int boxLength;

	private byte[] bitsPerComponentData;

	/// <summary>
	/// Set only on the non-boxed path and stays -1 otherwise, so Save then writes no colour-space
	/// or bits entries.
	/// </summary>
	private int componentCount;

	private int imageWidth;

	private int imageHeight;

	private int bitsPerComponent;

	private bool saved;

	private int boxType;

	/// <summary>
	/// Component count from the boxed path's header box; it is read only by GetComponentCount.
	/// </summary>
	private int headerComponentCount;

	private System.Collections.Generic.List<Jpeg2000Image.ColorSpecification> colorSpecifications;

	private bool isJp2;

	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.Image ᜉ()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ᜈ()
	{
		return imageWidth;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ᜌ()
	{
		return imageHeight;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override float ᜊ()
	{
		return LanvoDex.Graphics.PdfUnitConvertor.cxo;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override float ᜋ()
	{
		return LanvoDex.Graphics.PdfUnitConvertor.ᜁ;
	}

	public Jpeg2000Image(string fileName)
		: this(System.IO.File.ReadAllBytes(fileName))
	{
	}

	public Jpeg2000Image(byte[] data)
		: this((System.IO.Stream)new System.IO.MemoryStream(data))
	{
	}

	public Jpeg2000Image(System.IO.Stream stream)
	{
		componentCount = -1;
		bitsPerComponent = 1;
		source = stream;
		Stream = new sprᠶ(spr᩺.ᜀ(stream));
		ParseHeader();
	}

	/// <summary>
	/// Reads byteCount bytes as a big-endian value: for the 4 bytes 00 00 01 02 the shifts are 24,
	/// 16, 8 and 0, giving 258.
	/// </summary>
	private int ReadInt(int byteCount)
	{
		int result = 0;
		for (int shift = byteCount - 1; shift >= 0; shift--)
		{
			result += source.ReadByte() << (shift << 3);
		}
		return result;
	}

	private void ReadBoxHeader()
	{
		int num = 18;
		boxLength = ReadInt(4);
		boxType = ReadInt(4);
		// A length of 1 means the real length follows in eight bytes. Only values whose upper four
		// bytes are zero are accepted, and a zero length is rejected in either form.
		if (boxLength == 1)
		{
			if (ReadInt(4) != 0)
			{
				throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
			}
			boxLength = ReadInt(4);
			if (boxLength == 0)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
			}
		}
		else if (boxLength == 0)
		{
			throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}

	private void ParseHeader()
	{
		int num = 4;
		try
		{
			boxLength = ReadInt(4);
			// A first length of 12 selects the boxed layout; any other value must match the fixed
			// marker checked in the else branch.
			if (boxLength == 12)
			{
				isJp2 = true;
				boxType = ReadInt(4);
				if (boxType != 1783636000)
				{
					throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
				}
				if (ReadInt(4) != 218793738)
				{
					throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
				}
				ReadBoxHeader();
				if (boxType != 1718909296)
				{
					throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
				}
				// Skips the body of the box just checked, because its 8 header bytes were already
				// consumed.
				sprᩑ.ᜀ(source, boxLength - 8);
				ReadBoxHeader();
				// Skips boxes until the wanted type appears, and fails if one particular other
				// type is met first.
				while (boxType != 1785737832)
				{
					if (boxType == 1785737827)
					{
						throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
					}
					sprᩑ.ᜀ(source, boxLength - 8);
					ReadBoxHeader();
				}
				ReadBoxHeader();
				if (boxType != 1768449138)
				{
					throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
				}
				// The header box holds height before width, then component count and bits; the
				// last three bytes are skipped.
				imageHeight = ReadInt(4);
				imageWidth = ReadInt(4);
				headerComponentCount = ReadInt(2);
				bitsPerComponent = ReadInt(1);
				sprᩑ.ᜀ(source, 3);
				ReadBoxHeader();
				// Only the box straight after the header box is examined; it is either stored raw
				// or read as one or more consecutive colour specifications.
				if (boxType == 1651532643)
				{
					bitsPerComponentData = ReadBoxData(boxLength - 8);
				}
				else if (boxType == 1668246642)
				{
					if (colorSpecifications == null)
					{
						colorSpecifications = new System.Collections.Generic.List<Jpeg2000Image.ColorSpecification>();
					}
					do
					{
						colorSpecifications.Add(ReadColorSpecification());
						// A failed header read is ignored, so the loop ends or continues on
						// whatever boxType then holds.
						try
						{
							ReadBoxHeader();
						}
						catch (System.Exception)
						{
						}
					}
					while (boxType == 1668246642);
				}
			}
			else
			{
				if (boxLength != -11534511)
				{
					throw new System.IO.IOException(LanvoDex.Actions.PdfNamedAction.b("", num));
				}
				sprᩑ.ᜀ(source, 4);
				int x = ReadInt(4);
				int y = ReadInt(4);
				int offsetX = ReadInt(4);
				int offsetY = ReadInt(4);
				sprᩑ.ᜀ(source, 16);
				componentCount = ReadInt(2);
				bitsPerComponent = 8;
				// Size is extent minus offset: an x of 1024 with an offsetX of 24 gives a width of
				// 1000.
				imageHeight = y - offsetY;
				imageWidth = x - offsetX;
			}
		}
		finally
		{
			// Runs on success and on failure alike, so source is always closed and null once
			// construction ends.
			if (source != null)
			{
				try
				{
					source.Close();
				}
				catch
				{
				}
				source = null;
			}
		}
	}

	/// <summary>
	/// The count starts at 8 for the box header. Three single bytes follow, plus four more when the
	/// method is 1, and whatever remains of the box is taken as the ICC profile. For example,
	/// boxLength 1011 with method 2 leaves 1011 - 11 = 1000 profile bytes.
	/// </summary>
	private Jpeg2000Image.ColorSpecification ReadColorSpecification()
	{
		int consumed = 8;
		Jpeg2000Image.ColorSpecification specification = new Jpeg2000Image.ColorSpecification();
		for (int i = 0; i < 3; i++)
		{
			specification.Add(ReadInt(1));
			consumed++;
		}
		System.Nullable<int> method = specification.Method();
		if (method == 1)
		{
			specification.Add(ReadInt(4));
			consumed += 4;
		}
		else
		{
			// This placeholder keeps four entries, so EnumeratedColorSpace always has a slot.
			specification.Add(0);
		}
		if (boxLength - consumed > 0)
		{
			byte[] profile = ReadBoxData(boxLength - consumed);
			specification.SetIccProfile(profile);
		}
		return specification;
	}

	private byte[] ReadBoxData(int length)
	{
		// Rejects negative lengths and, when the stream can seek, lengths past the remaining
		// bytes.
		if (length < 0 || (source.CanSeek && length > source.Length - source.Position))
		{
			throw new System.IO.IOException();
		}
		byte[] data = new byte[length];
		source.Read(data, 0, length);
		return data;
	}

	private int GetComponentCount()
	{
		return headerComponentCount;
	}

	private byte[] GetBitsPerComponentData()
	{
		return bitsPerComponentData;
	}

	private System.Collections.Generic.List<Jpeg2000Image.ColorSpecification> GetColorSpecifications()
	{
		return colorSpecifications;
	}

	private bool IsJp2()
	{
		return isJp2;
	}

	private void Release()
	{
		if (source != null)
		{
			source.Dispose();
			source = null;
		}
		if (bitsPerComponentData != null)
		{
			bitsPerComponentData = null;
		}
		if (colorSpecifications != null)
		{
			colorSpecifications.Clear();
			colorSpecifications = null;
		}
	}

	internal override void Save()
	{
		int num = 18;
		// Save runs only once; Release then drops the parsed data, so repeat calls return here.
		if (saved)
		{
			return;
		}
		((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new aln(LanvoDex.Actions.PdfNamedAction.b("", num)));
		((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new aln(LanvoDex.Actions.PdfNamedAction.b("", num)));
		((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new alm(Width));
		((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new alm(Height));
		((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new aln(LanvoDex.Actions.PdfNamedAction.b("", num)));
		if (componentCount > 0)
		{
			// One and three components each get their own colour-space value; every other positive
			// count shares the default one.
			switch (componentCount)
			{
			case 1:
				((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new aln(LanvoDex.Actions.PdfNamedAction.b("", num)));
				break;
			case 3:
				((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new aln(LanvoDex.Actions.PdfNamedAction.b("", num)));
				break;
			default:
				((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new aln(LanvoDex.Actions.PdfNamedAction.b("", num)));
				break;
			}
			((sprᦁ)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", num), (sprᦹ)new alm(bitsPerComponent));
		}
		saved = true;
		Stream.ᜀ(false);
		Release();
	}

	internal override void Save(int value)
	{
		// The argument is ignored.
		Save();
	}

	/// <summary>
	/// A positional list: index 0 is method, 1 precedence, 2 approximation and 3 enumerated colour
	/// space. Accessors return null when the list is too short, so a Count of 3 makes
	/// EnumeratedColorSpace null.
	/// </summary>
	internal class ColorSpecification : System.Collections.Generic.List<System.Nullable<int>>
	{
		private byte[] iccProfile;

		public System.Nullable<int> Method()
		{
			if (Count <= 0)
			{
				return default(System.Nullable<int>);
			}
			return base[0];
		}

		public System.Nullable<int> Precedence()
		{
			if (Count <= 1)
			{
				return default(System.Nullable<int>);
			}
			return base[1];
		}

		public System.Nullable<int> Approximation()
		{
			if (Count <= 2)
			{
				return default(System.Nullable<int>);
			}
			return base[2];
		}

		public System.Nullable<int> EnumeratedColorSpace()
		{
			if (Count <= 3)
			{
				return default(System.Nullable<int>);
			}
			return base[3];
		}

		public byte[] IccProfile()
		{
			return iccProfile;
		}

		internal void SetIccProfile(byte[] profile)
		{
			iccProfile = profile;
		}

		public ColorSpecification()
		{
		}
	}
}
