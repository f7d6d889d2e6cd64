/*
 * Wraps TIFF data as a PDF image: each constructor turns its input into a stream that is read into
 * jux, and juy gets one false flag per frame. Size, resolution, bits per sample and photometric
 * mode are read as the first value of the matching TIFF tag. Save builds a new Stream for the
 * active frame from these values and its rows, then marks that frame so later calls skip it. The
 * finalizer releases jux and empties juy.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Graphics;
using System.Collections.Generic;
using System.IO;

internal sealed partial class PdfTiffImage : PdfImage
{
	internal override System.Drawing.Image InternalImage => null;

	internal Photometric PhotometricInterpretation => (Photometric)jux.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();

	internal int BitsPerSample => jux.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();

	public override int Width => jux.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();

	public override int Height => jux.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();

	public override float HorizontalResolution => jux.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();

	public override float VerticalResolution => jux.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();

	public override int ActiveFrame
	{
		get => jux.gnw();
		// The cast to short keeps only the low 16 bits, so values above 32767 wrap.
		set => jux.ᜂ((short)value);
	}

	public override int FrameCount => jux.ᜦ();

	public override System.Drawing.SizeF PhysicalDimension => GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);

	public PdfTiffImage(string fileName)
		: this(File.ReadAllBytes(fileName))
	{
	}

	public PdfTiffImage(byte[] data)
		: this((Stream)new MemoryStream(data))
	{
	}

	public PdfTiffImage(Stream stream)
	{
		jux = sprÅ.ᜀ(ty.ᜀ(stream), PdfNamedAction.b("", 2));
		// All flags start false, so Save writes each frame once.
		bool[] collection = new bool[jux.ᜦ()];
		juy = new List<bool>(collection);
	}

	internal override void Save()
	{
		// If this frame is already written, the existing Stream is kept and nothing is rebuilt.
		if (juy[ActiveFrame])
		{
			return;
		}
		Stream = new sprᭅ();
		((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azu(PdfNamedAction.b("", 2)));
		((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azu(PdfNamedAction.b("", 2)));
		((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azt(Width));
		((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azt(Height));
		((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azt(BitsPerSample));
		switch (PhotometricInterpretation)
		{
		case Photometric.MINISWHITE:
		case Photometric.MINISBLACK:
			// Only MINISWHITE adds the [1, 0] array before the shared entry.
			if (PhotometricInterpretation == Photometric.MINISWHITE)
			{
				((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new cbr(new int[] { 1, 0 }));
			}
			((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azu(PdfNamedAction.b("", 2)));
			break;
		default:
			((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azu(PdfNamedAction.b("", 2)));
			break;
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// The buffer is reused for every row, so the total is Height times rowSize: 10 rows of
			// 4 bytes give 40 bytes.
			int rowSize = jux.ᜮ();
			byte[] buffer = new byte[rowSize];
			for (int row = 0; row < Height; row++)
			{
				jux.ᜈ(buffer, row);
				memoryStream.Write(buffer, 0, rowSize);
			}
			// The Length entry is taken from the data after brx.ᜁ, not from the raw row total.
			Stream.ᜁ(brx.ᜁ(memoryStream.ToArray()));
			((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azt(Stream.ᜄ().Length));
			((sprᶟ)Stream).ᜀ(PdfNamedAction.b("", 2), new azu(PdfNamedAction.b("", 2)));
		}
		Stream.ᜀ(false);
		juy[ActiveFrame] = true;
	}

	/// <summary>
	/// The frame argument is ignored and ActiveFrame is written, so set ActiveFrame first.
	/// </summary>
	internal override void Save(int frame)
	{
		Save();
	}

	~PdfTiffImage()
	{
		// The null checks let the finalizer run even if the constructor failed before assigning
		// the fields.
		if (jux != null)
		{
			jux.ᜭ();
			jux = null;
		}
		if (juy != null)
		{
			juy.Clear();
			juy = null;
		}
	}
}
