/*
 * Wraps a TIFF reader as a PDF image. The constructor loads the stream into the reader held in
 * ixr, and the accessors read size, bit depth, resolution and photometric values from the first
 * entry of each matching TIFF tag. Save builds a stream object for the active frame from
 * dictionary entries and every decoded row. The flag list in ixs makes Save build each frame only
 * once.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal sealed partial class PdfTiffImage : LanvoDex.Graphics.PdfImage
{
	[System.Runtime.CompilerServices.SpecialName]
	internal override System.Drawing.Image ᜁ()
	{
		return null;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal Photometric ᜃ()
	{
		// Tag accessors read only the first value returned for the tag: as an integer here, and as
		// a float for the resolutions below.
		return (Photometric)ixr.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int ᜇ()
	{
		return ixr.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ᜀ()
	{
		return ixr.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ᜉ()
	{
		return ixr.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override float ᜂ()
	{
		return ixr.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override float ᜄ()
	{
		return ixr.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ᜈ()
	{
		return ixr.fqr();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override void ᜀ(int frame)
	{
		ixr.ᜂ((short)frame);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override int ᜅ()
	{
		return ixr.ᜦ();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override System.Drawing.SizeF ᜆ()
	{
		// The point size is derived by the base helper from the pixel size and the two
		// resolutions.
		return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
	}

	public PdfTiffImage(string path)
		: this(System.IO.File.ReadAllBytes(path))
	{
	}

	public PdfTiffImage(byte[] data)
		: this(new System.IO.MemoryStream(data))
	{
	}

	public PdfTiffImage(System.IO.Stream stream)
	{
		int key = 14;
		ixr = bl.ᜀ(spr᪖.ᜀ(stream), PdfNamedAction.b("", key));
		// There is one false flag per entry, counted by ixr.ᜦ(), so Save can index the list by
		// ActiveFrame.
		bool[] initializer = new bool[(int)ixr.ᜦ()];
		ixs = new System.Collections.Generic.List<bool>(initializer);
	}

	internal override void Save()
	{
		int key = 2;
		// A frame that was already saved keeps its Stream, so repeated calls do no work.
		if (ixs[ActiveFrame])
		{
			return;
		}
		Stream = new sprᠽ();
		((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aoh(PdfNamedAction.b("", key)));
		((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aoh(PdfNamedAction.b("", key)));
		((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aog(Width));
		((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aog(Height));
		((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aog(ᜇ()));
		Photometric photometric = ᜃ();
		// Grayscale images get one entry, and MINISWHITE images also get the {1, 0} array. Any
		// other photometric value gets another single entry.
		if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
		{
			if (ᜃ() == Photometric.MINISWHITE)
			{
				sprᠽ obj = Stream;
				string name = PdfNamedAction.b("", key);
				int[] value = new int[2] { 1, 0 };
				((sprᦕ)obj).ᜀ(name, new sprᤳ(value));
			}
			((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aoh(PdfNamedAction.b("", key)));
		}
		else
		{
			((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aoh(PdfNamedAction.b("", key)));
		}
		using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
		{
			int rowSize = ixr.ᜮ();
			byte[] row = new byte[rowSize];
			// Each row is read by index into one reused buffer and appended whole. For example,
			// 100 rows of 50 bytes give 5000 bytes passed to sprᩬ.ᜁ.
			for (int rowIndex = 0; rowIndex < Height; rowIndex++)
			{
				ixr.ᜈ(row, rowIndex);
				memoryStream.Write(row, 0, rowSize);
			}
			Stream.ᜁ(sprᩬ.ᜁ(memoryStream.ToArray()));
			((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aog(Stream.ᜄ().Length));
			((sprᦕ)Stream).ᜀ(PdfNamedAction.b("", key), new aoh(PdfNamedAction.b("", key)));
		}
		Stream.ᜀ(false);
		// The frame is marked only after the whole stream is built, so a failure part way leaves
		// it unsaved.
		ixs[ActiveFrame] = true;
	}

	internal override void Save(int value)
	{
		Save();
	}

	~PdfTiffImage()
	{
		// The null checks skip any field that is already cleared.
		if (ixr != null)
		{
			ixr.ᜭ();
			ixr = null;
		}
		if (ixs != null)
		{
			ixs.Clear();
			ixs = null;
		}
	}
}
