/*
 * Wraps a TIFF image as a PDF image object. The decoder `juh` is built from a path, a byte array
 * or a stream, and its tags supply width, height, bit depth, photometric mode and resolution.
 * Frame count and frame selection are delegated to the same decoder. `Save` writes the active
 * frame's rows into a new stream object and marks that frame in `jui` so it is not encoded again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal sealed partial class sprᩗ : LanvoDex.Graphics.PdfImage
{
	/// <summary>
	/// Null checks let the finalizer run safely even if construction failed before both fields were
	/// set.
	/// </summary>
	~sprᩗ()
	{
		if (this.juh != null)
		{
			this.juh.ᜭ();
			this.juh = null;
		}
		if (this.jui != null)
		{
			this.jui.Clear();
			this.jui = null;
		}
	}

	[SpecialName]
	internal override Image ᜁ()
	{
		return null;
	}

	[SpecialName]
	internal Photometric GetPhotometric()
	{
		// Only the first value of the tag's value list is used.
		return (Photometric)this.juh.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
	}

	[SpecialName]
	internal int GetBitsPerSample()
	{
		return this.juh.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
	}

	[SpecialName]
	public override int ᜀ()
	{
		return this.juh.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
	}

	[SpecialName]
	public override int ᜉ()
	{
		return this.juh.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
	}

	[SpecialName]
	public override float ᜂ()
	{
		return this.juh.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
	}

	[SpecialName]
	public override float ᜄ()
	{
		return this.juh.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
	}

	[SpecialName]
	public override int ᜈ()
	{
		return this.juh.gnj();
	}

	[SpecialName]
	public override void ᜀ(int A_0)
	{
		this.juh.ᜂ((short)A_0);
	}

	[SpecialName]
	public override int ᜅ()
	{
		return this.juh.ᜦ();
	}

	[SpecialName]
	public override SizeF ᜆ()
	{
		// The point size comes from the pixel size scaled by both resolutions.
		return base.GetPointSize((float)this.Width, (float)this.Height, this.HorizontalResolution, this.VerticalResolution);
	}

	public sprᩗ(string A_0) : this(File.ReadAllBytes(A_0))
	{
	}

	public sprᩗ(byte[] A_0) : this(new MemoryStream(A_0))
	{
	}

	public sprᩗ(Stream A_0)
	{
		this.juh = sprℭ.ᜀ((Stream)tz.ᜀ(A_0), "");
		// The list holds one false flag per frame, with the count taken from the decoder.
		bool[] frames = new bool[this.juh.ᜦ()];
		this.jui = new List<bool>(frames);
	}

	internal override void Save()
	{
		// A frame whose flag is set returns at once and keeps the stream from its earlier save.
		if (this.jui[this.ActiveFrame])
		{
			return;
		}
		base.Stream = new sprᭈ();
		((sprᶠ)base.Stream).ᜀ("", new azo(""));
		((sprᶠ)base.Stream).ᜀ("", new azo(""));
		((sprᶠ)base.Stream).ᜀ("", new azn(this.Width));
		((sprᶠ)base.Stream).ᜀ("", new azn(this.Height));
		((sprᶠ)base.Stream).ᜀ("", new azn(this.GetBitsPerSample()));
		Photometric photometric = this.GetPhotometric();
		// Only MINISWHITE adds the extra int array 1,0. MINISBLACK skips it.
		if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
		{
			if (this.GetPhotometric() == Photometric.MINISWHITE)
			{
				((sprᶠ)base.Stream).ᜀ("", new cbe(new int[]
				{
					1,
					0
				}));
			}
			((sprᶠ)base.Stream).ᜀ("", new azo(""));
		}
		else
		{
			((sprᶠ)base.Stream).ᜀ("", new azo(""));
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// One row buffer is reused for every row. For example, Height 3 with 10-byte rows
			// gives 30 bytes.
			int num2 = this.juh.ᜮ();
			byte[] array = new byte[num2];
			int num3 = 0;
			while (num3 < this.Height)
			{
				this.juh.ᜈ(array, num3);
				memoryStream.Write(array, 0, num2);
				num3++;
			}
			// The length entry is read after `brs.ᜁ` processes the joined rows, so it counts the
			// processed bytes.
			base.Stream.ᜁ(brs.ᜁ(memoryStream.ToArray()));
			((sprᶠ)base.Stream).ᜀ("", new azn(base.Stream.ᜃ().Length));
			((sprᶠ)base.Stream).ᜀ("", new azo(""));
		}
		base.Stream.ᜀ(false);
		this.jui[this.ActiveFrame] = true;
	}

	/// <summary>
	/// The frame argument is ignored, and the active frame is saved.
	/// </summary>
	internal override void Save(int A_0)
	{
		this.Save();
	}
}
