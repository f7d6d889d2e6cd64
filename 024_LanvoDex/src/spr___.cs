/*
 * Presents a decoded TIFF image held in jrd as a PdfImage, reading width, height, bits per sample,
 * photometric mode and resolutions from the first value of the matching TiffTag. The path and
 * byte-array constructors both end in the stream constructor, which also creates one saved flag
 * per frame. Save builds a new sprᭆ from those properties plus every pixel row of the image, then
 * marks the active frame as saved. ᜊ releases jrd and drops the flags.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Graphics;

internal sealed partial class sprᩖ : PdfImage
{
	/// <summary>
	/// Always returns null, so this source never yields a System.Drawing image.
	/// </summary>
	internal override Image ᜁ()
	{
		return null;
	}

	internal Photometric ᜃ()
	{
		return (Photometric)jrd.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
	}

	internal int ᜇ()
	{
		return jrd.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
	}

	public override int ᜀ()
	{
		return jrd.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
	}

	public override int ᜉ()
	{
		return jrd.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
	}

	public override float ᜂ()
	{
		return jrd.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
	}

	public override float ᜄ()
	{
		return jrd.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
	}

	public override int ᜈ()
	{
		return jrd.gkl();
	}

	public override void ᜀ(int A_0)
	{
		jrd.ᜂ((short)A_0);
	}

	public override int ᜅ()
	{
		return jrd.ᜦ();
	}

	public override SizeF ᜆ()
	{
		return GetPointSize((float)Width, (float)Height, HorizontalResolution, VerticalResolution);
	}

	public sprᩖ(string A_0) : this(File.ReadAllBytes(A_0))
	{
	}

	public sprᩖ(byte[] A_0) : this(new MemoryStream(A_0))
	{
	}

	public sprᩖ(Stream A_0)
	{
		jrd = sprℯ.ᜀ(ua.ᜀ(A_0), "");
		// One flag per frame count reported by jrd.ᜦ(), all starting false.
		bool[] flags = new bool[(int)jrd.ᜦ()];
		jre = new List<bool>(flags);
	}

	internal override void Save()
	{
		// A frame already saved returns at once, so repeated calls keep its first stream.
		if (jre[ActiveFrame])
		{
			return;
		}
		string text = "";
		Stream = new sprᭆ();
		Stream.ᜀ(text, new azs(text));
		Stream.ᜀ(text, new azs(text));
		Stream.ᜀ(text, new azr(Width));
		Stream.ᜀ(text, new azr(Height));
		Stream.ᜀ(text, new azr(ᜇ()));
		Photometric photometric = ᜃ();
		if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
		{
			// Only MINISWHITE adds the extra 1, 0 entry; MINISBLACK falls through to the shared
			// entry alone.
			if (ᜃ() == Photometric.MINISWHITE)
			{
				Stream.ᜀ(text, new cbm(new int[]
				{
					1,
					0
				}));
			}
			Stream.ᜀ(text, new azs(text));
		}
		else
		{
			Stream.ᜀ(text, new azs(text));
		}
		MemoryStream memoryStream = new MemoryStream();
		try
		{
			// The buffer is reused for each row, so the stream ends with Height × rowLength bytes,
			// for example 100 rows of 40 bytes give 4000.
			int rowLength = jrd.ᜮ();
			byte[] row = new byte[rowLength];
			for (int rowIndex = 0; rowIndex < Height; rowIndex++)
			{
				jrd.ᜈ(row, rowIndex);
				memoryStream.Write(row, 0, rowLength);
			}
			Stream.ᜁ(brs.ᜁ(memoryStream.ToArray()));
			// The length is read after the data is set, so these two calls must stay in this
			// order.
			Stream.ᜀ(text, new azr(Stream.ᜄ().Length));
			Stream.ᜀ(text, new azs(text));
		}
		finally
		{
			if (memoryStream != null)
			{
				memoryStream.Dispose();
			}
		}
		Stream.ᜀ(false);
		// The flag is set only after the stream is complete, so an exception earlier leaves the
		// frame unsaved.
		jre[ActiveFrame] = true;
	}

	internal override void Save(int A_0)
	{
		// The argument is ignored and the active frame is saved.
		Save();
	}

	protected override void ᜊ()
	{
		// The null checks let ᜊ run more than once.
		if (jrd != null)
		{
			jrd.ᜭ();
			jrd = null;
		}
		if (jre != null)
		{
			jre.Clear();
			jre = null;
		}
	}
}
