/*
 * Wraps an image that is read from a file, a byte array or a stream, and reports its width,
 * height, resolution, bits per sample, photometric interpretation and frames by reading tag values
 * from the decoder held in jbq. Save builds a new Stream object, adds its entries, copies every
 * image row into one buffer, passes the bytes through sprᩫ.ᜁ and records the result's length. A
 * list of flags indexed by ActiveFrame stops a frame from being saved twice. The finalizer
 * releases the decoder through ᜭ.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanvoDex;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Graphics;

internal sealed partial class spr᪷ : PdfImage
{
		internal override System.Drawing.Image InternalImage { get { return null; } }
		/// <summary>
		/// Only the first value of the tag is read, then cast to the enum.
		/// </summary>
		internal Photometric PhotometricInterpretation { get { return (Photometric)jbq.ᜃ(TiffTag.PHOTOMETRIC)[0].ᜋ(); } }
		internal int BitsPerComponent { get { int bitsPerSample = jbq.ᜃ(TiffTag.BITSPERSAMPLE)[0].ᜋ();
			return bitsPerSample; } }
		public override int Width { get { return jbq.ᜃ(TiffTag.IMAGEWIDTH)[0].ᜋ(); } }
		public override int Height { get { return jbq.ᜃ(TiffTag.IMAGELENGTH)[0].ᜋ(); } }
		public override float HorizontalResolution { get { return jbq.ᜃ(TiffTag.XRESOLUTION)[0].ᜇ(); } }
		public override float VerticalResolution { get { return jbq.ᜃ(TiffTag.YRESOLUTION)[0].ᜇ(); } }
		public override int Frames { get { return jbq.fuq(); } }
		public override int ActiveFrame
		{
			get
			{
				return jbq.ᜦ();
			}
			set
			{
				jbq.ᜂ((short)value);
			}
		}
		/// <summary>
		/// The size in points comes from the pixel dimensions together with the horizontal and
		/// vertical resolution.
		/// </summary>
		public override SizeF PointSize { get { return GetPointSize((float)Width, (float)Height, HorizontalResolution, VerticalResolution); } }
		/// <summary>
		/// The filename and byte-array constructors both end in the stream constructor.
		/// </summary>
		public spr᪷ (string filename)
			: this(File.ReadAllBytes(filename))
		{
		}
		public spr᪷ (byte[] data) 
			: this(new MemoryStream(data))
		{
		}
		public spr᪷ (System.IO.Stream s)
		{
			jbq = bm.ᜀ(spr᪕.ᜀ(s), PdfNamedAction.b("", 6));
			// Every flag starts as false, so the first Save of each frame does the full work.
			jbr = new List<bool>(new bool[jbq.ᜦ()]);
		}
		internal override void Save()
		{
			// Later calls for a frame that is already saved keep the existing Stream.
			if (jbr[ActiveFrame])
				return;

			Stream = new sprᠽ();
			Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoj(PdfNamedAction.b("IUFQ=_0X1QFGIHGMHXR:VV", 15)));
			Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoj(PdfNamedAction.b("IUFQE0XFG1N", 15)));
			Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoi(Width));
			Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoi(Height));
			Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoi(BitsPerComponent));
			Photometric colorsPerSample = PhotometricInterpretation;
			switch (colorsPerSample)
			{
				case Photometric.MINISWHITE:
				case Photometric.MINISBLACK:
					// Only MINISWHITE gets the extra entry built from the array {1, 0}, so its
					// output differs from MINISBLACK and the default case only by that entry.
					if (PhotometricInterpretation == Photometric.MINISWHITE)
					{
						int[] bits = new int[2];
						bits[0] = 1;
						Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new sprᤳ(bits));
					}
					Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoj(PdfNamedAction.b("IUFQE0XFG1N", 15)));
					break;
				default:
					Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoj(PdfNamedAction.b("IUFQE0XFG1N", 15)));
					break;
			}

			MemoryStream decStream = new MemoryStream();
			try
			{
				// The single buffer is reused for each row and written in full, so the data is
				// Height × h bytes, for example 100 rows × 50 bytes = 5000.
				int h = jbq.ᜮ();
				byte[] rawRow = new byte[h];

				for (int row = 0; row < Height; row++)
				{
					jbq.ᜈ(rawRow, row);
					decStream.Write(rawRow, 0, h);
				}

				Stream.ᜁ(sprᩫ.ᜁ(decStream.ToArray()));
				// This has to come after ᜁ stores the data, because the length is taken from the
				// stored result.
				Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoi(Stream.ᜃ().Length));
				Stream.ᜀ(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15), new aoj(PdfNamedAction.b("ChroFK[QM=]HMKS_QS_", 15)));
			}
			finally
			{
				if (decStream != null)
					decStream.Dispose();
			}

			Stream.ᜀ(false);
			// The flag is set only after every step has finished.
			jbr[ActiveFrame] = true;
		}
        /// <summary>
        /// frameIndex is ignored and the active frame is saved instead.
        /// </summary>
        internal override void Save(int frameIndex) { Save(); }
		~spr᪷() 
		{
			if (this.jbq != null) 
			{
				this.jbq.ᜭ();
				jbq = null;
			}
			if(null != jbr)
			{
				jbr.Clear();
				jbr = null;
			}
		}
	}
