/*
 * Wraps an image read through a TIFF decoder held in jeb: the constructors turn a path, byte array
 * or stream into that decoder, and the size, resolution and photometric getters read the first
 * value of the matching tag. Save builds a new Stream for the active frame by adding dictionary
 * entries, concatenating every decoded row and storing the processed bytes with their length. A
 * per-frame flag list in jec stops a frame from being built twice. ᜊ releases the decoder and the
 * list.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Graphics;

internal sealed partial class spr᪶ : PdfImage
{
	internal override Image ᜁ()
	{
		return null;
	}

	internal Photometric GetPhotometric()
	{
		// Reads only the first value of the tag, so the tag must be present with at least one
		// value.
		return (Photometric)jeb.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
	}

	internal int GetBitsPerSample()
	{
		return jeb.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
	}

	public override int ᜀ()
	{
		return jeb.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
	}

	public override int ᜉ()
	{
		return jeb.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
	}

	public override float ᜂ()
	{
		return jeb.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
	}

	public override float ᜄ()
	{
		return jeb.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
	}

	public override int ᜈ()
	{
		return jeb.fwy();
	}

	public override void ᜀ(int A_0)
	{
		jeb.ᜂ((short)A_0);
	}

	public override int ᜅ()
	{
		return (int)jeb.ᜦ();
	}

	public override SizeF ᜆ()
	{
		return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
	}

	public spr᪶(string A_0)
		: this(File.ReadAllBytes(A_0))
	{
	}

	public spr᪶(byte[] A_0)
		: this((Stream)new MemoryStream(A_0))
	{
	}

	public spr᪶(Stream A_0)
	{
		jeb = bj.ᜀ(spr᪔.ᜀ(A_0), PdfNamedAction.b("", 2));
		// One flag per value of jeb.ᜦ(), the same count ᜅ returns; all flags start false.
		bool[] frames = new bool[(int)jeb.ᜦ()];
		jec = new List<bool>((IEnumerable<bool>)frames);
	}

	internal override void Save()
	{
		// A set flag means this frame's Stream was already built, so nothing is redone.
		if (jec[ActiveFrame])
		{
			return;
		}
		Stream = new sprᠼ();
		((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aob(PdfNamedAction.b("", 1)));
		((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aob(PdfNamedAction.b("", 1)));
		((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aoa(Width));
		((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aoa(Height));
		((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aoa(GetBitsPerSample()));
		Photometric photometric = GetPhotometric();
		// Only these two photometric values take this branch, and MINISWHITE also gets the array
		// {1, 0}.
		if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
		{
			if (GetPhotometric() == Photometric.MINISWHITE)
			{
				((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new sprᤱ(new int[2] { 1, 0 }));
			}
			((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aob(PdfNamedAction.b("", 1)));
		}
		else
		{
			((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aob(PdfNamedAction.b("", 1)));
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			// One buffer is reused for every row, so with Height 3 and rowSize 10 the memory
			// stream ends up holding 30 bytes.
			int rowSize = jeb.ᜮ();
			byte[] row = new byte[rowSize];
			for (int i = 0; i < Height; i++)
			{
				jeb.ᜈ(row, i);
				memoryStream.Write(row, 0, rowSize);
			}
			// The length entry that follows is taken from the bytes stored after sprᩪ.ᜁ, not from
			// the raw row total.
			Stream.ᜁ(sprᩪ.ᜁ(memoryStream.ToArray()));
			((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aoa(Stream.ᜃ().Length));
			((gs)Stream).ᜀ(PdfNamedAction.b("", 1), (gq)new aob(PdfNamedAction.b("", 1)));
		}
		Stream.ᜀ(false);
		// The flag is set only after the stream is complete.
		jec[ActiveFrame] = true;
	}

	internal override void Save(int A_0)
	{
		// The argument is ignored, and the current ActiveFrame is saved.
		Save();
	}

	protected override void ᜊ()
	{
		// The null checks and resets let cleanup run more than once without error.
		if (jeb != null)
		{
			jeb.ᜭ();
			jeb = null;
		}
		if (jec != null)
		{
			jec.Clear();
			jec = null;
		}
	}
}
