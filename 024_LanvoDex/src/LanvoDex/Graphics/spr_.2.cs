/*
 * Wraps a decoded TIFF source, held in jsq, as a PDF image, and keeps one saved flag per frame in
 * jsr. All three constructors end up reading a stream into jsq. Save writes the active frame once:
 * it fills a new sprᭅ with width, height, bits per sample and entries that depend on the
 * photometric mode, copies all rows, passes them through bro.ᜁ and records the resulting length.
 * The getters read the first value of a tag, or frame data, from jsq.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;

using LanvoDex.General.Render.Decode.Tiff.Compression;


using LanvoDex.Graphics;

namespace LanvoDex.Graphics
{
	internal sealed partial class sprᩕ : PdfImage
	{
		public sprᩕ(string A_0)
			: this(File.ReadAllBytes(A_0))
		{
		}

		public sprᩕ(byte[] A_0)
			: this((Stream)new MemoryStream(A_0))
		{
		}

		public sprᩕ(Stream A_0)
		{
			int n = 11;
			jsq = sprℰ.ᜀ((Stream)uf.ᜀ(A_0), PdfNamedAction.b("", n));
			// One flag per frame, counted the same way as ᜅ, and every frame starts unsaved.
			bool[] collection = new bool[jsq.ᜦ()];
			jsr = new List<bool>(collection);
		}

		internal override void Save()
		{
			int num = 2;
			// A frame that is already written is skipped, so repeated calls do not rebuild Stream.
			if (jsr[ActiveFrame])
			{
				return;
			}
			Stream = new sprᭅ();
			Stream.ᜀ(PdfNamedAction.b("", num), new azs(PdfNamedAction.b("", num)));
			Stream.ᜀ(PdfNamedAction.b("", num), new azs(PdfNamedAction.b("", num)));
			Stream.ᜀ(PdfNamedAction.b("", num), new azr(Width));
			Stream.ᜀ(PdfNamedAction.b("", num), new azr(Height));
			Stream.ᜀ(PdfNamedAction.b("", num), new azr(ᜇ()));
			Photometric photometric = ᜃ();
			if (photometric == Photometric.MINISWHITE || photometric == Photometric.MINISBLACK)
			{
				// Only MINISWHITE adds the array {1, 0}, and then both gray modes add one further
				// entry.
				if (ᜃ() == Photometric.MINISWHITE)
				{
					int[] array = new int[2]
					{
						1,
						0
					};
					Stream.ᜀ(PdfNamedAction.b("", num), new cbg(array));
				}
				Stream.ᜀ(PdfNamedAction.b("", num), new azs(PdfNamedAction.b("", num)));
			}
			else
			{
				Stream.ᜀ(PdfNamedAction.b("", num), new azs(PdfNamedAction.b("", num)));
			}
			using (MemoryStream stream = new MemoryStream())
			{
				// The buffer is reused for each row and written whole, so 100 rows of 50 bytes
				// give 5000 raw bytes.
				int rowSize = jsq.ᜮ();
				byte[] row = new byte[rowSize];
				for (int i = 0; i < Height; i++)
				{
					jsq.ᜈ(row, i);
					stream.Write(row, 0, rowSize);
				}
				Stream.ᜁ(bro.ᜁ(stream.ToArray()));
				// The length comes from Stream.ᜃ() after bro.ᜁ, so it counts the stored bytes and
				// not the raw rows.
				Stream.ᜀ(PdfNamedAction.b("", num), new azr(Stream.ᜃ().Length));
				Stream.ᜀ(PdfNamedAction.b("", num), new azs(PdfNamedAction.b("", num)));
			}
			Stream.ᜀ(false);
			// The flag is set only at the end, so an exception earlier in Save leaves the frame
			// unsaved.
			jsr[ActiveFrame] = true;
		}

		internal override void Save(int A_0)
		{
			// The argument is ignored, and the call always saves ActiveFrame.
			Save();
		}

		~sprᩕ()
		{
			if (jsq != null)
			{
				jsq.ᜭ();
				jsq = null;
			}
			if (jsr != null)
			{
				jsr.Clear();
				jsr = null;
			}
		}

		[SpecialName]
		internal override Image ᜁ()
		{
			return null;
		}

		[SpecialName]
		internal Photometric ᜃ()
		{
			return (Photometric)jsq.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ();
		}

		[SpecialName]
		internal int ᜇ()
		{
			return jsq.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
		}

		[SpecialName]
		public override int ᜀ()
		{
			return jsq.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ();
		}

		[SpecialName]
		public override int ᜉ()
		{
			return jsq.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ();
		}

		[SpecialName]
		public override float ᜂ()
		{
			return jsq.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ();
		}

		[SpecialName]
		public override float ᜄ()
		{
			return jsq.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ();
		}

		[SpecialName]
		public override int ᜈ()
		{
			return jsq.glt();
		}

		[SpecialName]
		public override void ᜀ(int A_0)
		{
			// The cast to short wraps any index above 32767.
			jsq.ᜂ((short)A_0);
		}

		[SpecialName]
		public override int ᜅ()
		{
			return jsq.ᜦ();
		}

		[SpecialName]
		public override SizeF ᜆ()
		{
			return GetPointSize(Width, Height, HorizontalResolution, VerticalResolution);
		}
	}
}
