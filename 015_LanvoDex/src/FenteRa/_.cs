/*
 * Drives a multi-pass JPEG compression pipeline and holds some smaller helpers.
 * CompressionPassController picks a starting pass type from its constructor flags. ProcessPass
 * prepares the current pass: it selects the scan's components, lays out the MCU blocks, and sets
 * buffer modes on subcomponents of the shared DecoderState. AdvancePass moves to the next pass
 * type and scan. The file also holds a clamped 256-entry byte table, two element classes that
 * collect their children's data, a stream loader, and a holder that caches a clip region limited
 * to fixed bounds.
 */
using System.Drawing;
using System.IO;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Jpeg.Classic;
using LanvoDex.General.Render.Decode.Jpeg.Classic.Internal;

namespace FenteRa
{
	internal class CompressionPassController
	{
		/// <summary>
		/// AdvancePass moves main_pass to output_pass, and moves output_pass back to huff_opt_pass
		/// when state.hal is set, so optimizing and output passes alternate.
		/// </summary>
		private enum c_pass_type : int
		{
			main_pass = 0,
			huff_opt_pass = 1,
			output_pass = 2,
		}
		private DecoderState state;
		private bool callPassStartup;
		private bool isLastPass;
		private c_pass_type passType;
		private int passNumber;
		private int totalPasses;
		private int scanNumber;

		/// <summary>
		/// Only a transcodeOnly run can start with huff_opt_pass or output_pass. When state.hal is
		/// set, totalPasses doubles: hai = 3 gives 6, an optimizing pass plus an output pass per
		/// scan.
		/// </summary>
		public CompressionPassController(DecoderState decoderState, bool transcodeOnly)
		{
			state = decoderState;
			if (!transcodeOnly)
			{
				passType = c_pass_type.main_pass;
			}
			else if (decoderState.hal)
			{
				passType = c_pass_type.huff_opt_pass;
			}
			else
			{
				passType = c_pass_type.output_pass;
			}

			if (decoderState.hal)
			{
				totalPasses = decoderState.hai * 2;
			}
			else
			{
				totalPasses = decoderState.hai;
			}
		}

		/// <summary>
		/// A skipped Huffman pass goes straight on to output in the same call, with passNumber
		/// already bumped. isLastPass is then true when passNumber equals totalPasses - 1, so at
		/// pass 5 of 6. The number and total are reported to state.fyh only when it exists.
		/// </summary>
		public void ProcessPass()
		{
			switch (passType)
			{
				case c_pass_type.main_pass:
					PrepareMainPass();
					break;
				case c_pass_type.huff_opt_pass:
					if (PrepareHuffmanPass())
					{
						PrepareOutputPass();
					}
					break;
				case c_pass_type.output_pass:
					PrepareOutputPass();
					break;
				default:
					((JpegErrorHandler)state).ᜀ(J_MESSAGE_CODE.JERR_NOT_COMPILED);
					break;
			}

			isLastPass = passNumber == totalPasses - 1;
			if (state.fyh != null)
			{
				state.fyh.ᜃ(passNumber);
				state.fyh.ᜂ(totalPasses);
			}
		}

		public void FinishPass()
		{
			// Clears callPassStartup on the controller stored in state.hbd rather than on this
			// instance's own field.
			state.hbd.callPassStartup = false;
			state.hbh.ᜇ();
			state.hbh.ᜈ();
		}

		/// <summary>
		/// After a main pass, scanNumber advances only when state.hal is clear. After an output
		/// pass it always advances. passNumber grows by one on every call.
		/// </summary>
		public void AdvancePass()
		{
			state.hbl.ᜀ();
			switch (passType)
			{
				case c_pass_type.main_pass:
					passType = c_pass_type.output_pass;
					if (!state.hal)
					{
						scanNumber++;
					}
					break;
				case c_pass_type.huff_opt_pass:
					passType = c_pass_type.output_pass;
					break;
				case c_pass_type.output_pass:
					if (state.hal)
					{
						passType = c_pass_type.huff_opt_pass;
					}
					scanNumber++;
					break;
			}
			passNumber++;
		}

		public bool IsLastScanline()
		{
			return isLastPass;
		}

		public bool IsSuspended()
		{
			return callPassStartup;
		}

		/// <summary>
		/// hbg gets JBUF_SAVE_AND_PASS only when more than one pass is planned, and JBUF_PASS_THRU
		/// otherwise. callPassStartup, which IsSuspended returns, is set true here only.
		/// </summary>
		private void PrepareMainPass()
		{
			SelectScanParameters();
			PerScanSetup();
			if (!state.hak)
			{
				state.hbi.ᜂ();
				state.hbf.ᜀ(J_BUF_MODE.JBUF_PASS_THRU);
			}
			state.hbk.ᜀ();
			state.hbl.ᜀ(state.hal);
			state.hbg.ᜀ(totalPasses > 1 ? J_BUF_MODE.JBUF_SAVE_AND_PASS : J_BUF_MODE.JBUF_PASS_THRU);
			state.hbe.ᜀ(J_BUF_MODE.JBUF_PASS_THRU);
			if (!state.hal)
			{
				callPassStartup = true;
			}
			else
			{
				callPassStartup = false;
			}
		}

		/// <summary>
		/// When ᜱ is 0 and hbb is nonzero, the optimizing pass is skipped: the type switches to
		/// output, passNumber is bumped, and true tells ProcessPass to prepare the output pass
		/// immediately.
		/// </summary>
		private bool PrepareHuffmanPass()
		{
			SelectScanParameters();
			PerScanSetup();
			if (state.ᜱ == 0 && state.hbb != 0)
			{
				passType = c_pass_type.output_pass;
				passNumber++;
				return true;
			}
			state.hbl.ᜀ(true);
			state.hbg.ᜀ(J_BUF_MODE.JBUF_CRANK_DEST);
			callPassStartup = false;
			return false;
		}

		/// <summary>
		/// When state.hal is set, the preceding Huffman pass already selected this scan, so
		/// selection is repeated only when it is clear. hbh.ᜇ runs only for scan 0, while hbh.ᜈ
		/// runs every time.
		/// </summary>
		private void PrepareOutputPass()
		{
			if (!state.hal)
			{
				SelectScanParameters();
				PerScanSetup();
			}
			state.hbl.ᜀ(false);
			state.hbg.ᜀ(J_BUF_MODE.JBUF_CRANK_DEST);
			if (scanNumber == 0)
			{
				state.hbh.ᜇ();
			}
			state.hbh.ᜈ();
			callPassStartup = false;
		}

		/// <summary>
		/// With a scan list in state.haj, the entry at scanNumber supplies the component count, its
		/// component indices and four scan values. Without one, a single scan covers every
		/// component with fixed values.
		/// </summary>
		private void SelectScanParameters()
		{
			if (state.haj != null)
			{
				sprℌ scanInfo = state.haj[scanNumber];
				state.ᜫ = scanInfo.ᜀ;
				for (int i = 0; i < scanInfo.ᜀ; i++)
				{
					state.ᜬ[i] = scanInfo.ᜁ[i];
				}
				state.ᜱ = scanInfo.ᜂ;
				state.hba = scanInfo.ᜃ;
				state.hbb = scanInfo.ᜄ;
				state.hbc = scanInfo.ᜅ;
				return;
			}

			// More than four components raises JERR_COMPONENT_COUNT with the count and the limit
			// as arguments.
			if (state.hac > 4)
			{
				((JpegErrorHandler)state).ᜀ(J_MESSAGE_CODE.JERR_COMPONENT_COUNT, new object[] { state.hac, 4 });
			}
			state.ᜫ = state.hac;
			for (int i = 0; i < state.hac; i++)
			{
				state.ᜬ[i] = i;
			}
			state.ᜱ = 0;
			state.hba = 63;
			state.hbb = 0;
			state.hbc = 0;
		}

		/// <summary>
		/// A one-component scan uses one block per MCU. moy is the height of the last row, and an
		/// even division counts as a full row: mox 10 with ᜅ() 4 gives 2, while mox 8 gives 4.
		/// </summary>
		private void PerScanSetup()
		{
			var components = state.ᜉ();
			if (state.ᜫ == 1)
			{
				int componentIndex = state.ᜬ[0];
				state.ᜭ = components[componentIndex].ᜀ();
				state.ᜮ = components[componentIndex].mox;
				components[componentIndex].ᜍ = 1;
				components[componentIndex].ᜎ = 1;
				components[componentIndex].ᜏ = 1;
				components[componentIndex].ᜐ = 8;
				components[componentIndex].ᜑ = 1;
				int lastRowHeight = components[componentIndex].mox % components[componentIndex].ᜅ();
				if (lastRowHeight == 0)
				{
					lastRowHeight = components[componentIndex].ᜅ();
				}
				components[componentIndex].moy = lastRowHeight;
				state.ᜯ = 1;
				state.ᜰ[0] = 0;
			}
			else
			{
				// A multi-component scan needs 1 to 4 components. Each one adds ᜍ×ᜎ entries to ᜰ,
				// all holding its scan position c, not its component index. A 2×2 component adds
				// four entries. The running total is checked against 10 before any entries are
				// written.
				if (state.ᜫ <= 0 || state.ᜫ > 4)
				{
					((JpegErrorHandler)state).ᜀ(J_MESSAGE_CODE.JERR_COMPONENT_COUNT, new object[] { state.ᜫ, 4 });
				}
				state.ᜭ = ael.ᜁ(state.gzx, state.ᜨ * 8);
				state.ᜮ = ael.ᜁ(state.gzy, state.ᜩ * 8);
				state.ᜯ = 0;
				for (int c = 0; c < state.ᜫ; c++)
				{
					int componentIndex = state.ᜬ[c];
					components[componentIndex].ᜍ = components[componentIndex].ᜇ();
					components[componentIndex].ᜎ = components[componentIndex].ᜅ();
					components[componentIndex].ᜏ = components[componentIndex].ᜍ * components[componentIndex].ᜎ;
					components[componentIndex].ᜐ = components[componentIndex].ᜍ * 8;

					int remainder = components[componentIndex].ᜀ() % components[componentIndex].ᜍ;
					if (remainder == 0)
					{
						remainder = components[componentIndex].ᜍ;
					}
					components[componentIndex].ᜑ = remainder;

					remainder = components[componentIndex].mox % components[componentIndex].ᜎ;
					if (remainder == 0)
					{
						remainder = components[componentIndex].ᜎ;
					}
					components[componentIndex].moy = remainder;

					int blockCount = components[componentIndex].ᜏ;
					if (state.ᜯ + blockCount > 10)
					{
						((JpegErrorHandler)state).ᜀ(J_MESSAGE_CODE.JERR_BAD_MCU_SIZE);
					}
					while (blockCount-- > 0)
					{
						state.ᜰ[state.ᜯ++] = c;
					}
				}
			}

			// hap is haq times ᜭ, capped at 0xffff. haq 2 with ᜭ 40000 gives 80000, which is
			// stored as 65535.
			if (state.haq > 0)
			{
				int g = state.haq * state.ᜭ;
				state.hap = System.Math.Min(g, 0xffff);
			}
		}
	}

	/// <summary>
	/// Table rebuilds on every read. Entry i is (int)(offset*i + scale*255 + 0.5), clamped to
	/// 0..255. With offset 0.5 and scale 0.1 the bias is 26, so entry 100 is 76.
	/// </summary>
	internal class LookupTable : IByteSource
	{
		public float scale;
		public byte[] tableBytes;
		public float offset;

		public LookupTable(float offset, float scale)
		{
			this.offset = offset;
			this.scale = scale;
		}

		public LookupTable()
		{
		}

		private void BuildTable()
		{
			this.tableBytes = new byte[256];
			float bias = scale * 255f + 0.5f;
			for (int i = 0; i <= 255; i++)
			{
				int value = (int)(offset * i + bias);
				if (value < 0)
				{
					value = 0;
				}
				else if (value > 255)
				{
					value = 255;
				}
				tableBytes[i] = (byte)(255 & value);
			}
		}

		public virtual byte[] Table
		{
			get
			{
				BuildTable();
				return tableBytes;
			}
		}

		/// <summary>
		/// Each call through the interface also rebuilds the table, via Table.
		/// </summary>
		byte[] IByteSource.ᜀ()
		{
			return this.Table;
		}
	}

	/// <summary>
	/// Registers child groups ajo and any, with empty gfs and gfr. AddChild sends ajo data to
	/// DataHandler and any data to RawData before passing the child to the base class.
	/// </summary>
	internal class RootElement : ElementBase
	{
		private byte[] rawData;
		private aac dataHandler;

		public RootElement(ParentContext context) : base(context, null)
		{
			ᜀ(new ElementGroup[]
			{
				new ajo(context, this, true, true), new any(context, this)
			});
			base.gfs = new byte[0][];
			base.gfr = new byte[0][];
		}

		public byte[] RawData
		{
			get { return rawData; }
			set { rawData = value; }
		}

		public aac DataHandler
		{
			get { return dataHandler; }
			set { dataHandler = value; }
		}

		/// <summary>
		/// TryGetBlock here always succeeds, returning index 0 and an empty block, so the base
		/// reader always starts at 0.
		/// </summary>
		public void ReadChunks()
		{
			byte[] block;
			int blockIndex;
			if (TryGetBlock(0, out block, out blockIndex))
			{
				int nextIndex;
				base.ᜁ(blockIndex, out nextIndex);
			}
		}

		protected override bool TryGetBlock(int index, out byte[] block, out int blockIndex)
		{
			blockIndex = index;
			block = new byte[0];
			return true;
		}

		/// <summary>
		/// Only the last index of gfu yields a block, which is an empty array. Every other index
		/// returns null with blockIndex -1.
		/// </summary>
		protected override byte[] GetBlockAt(int index, out int blockIndex)
		{
			blockIndex = -1;
			if (index == gfu.Length - 1)
			{
				blockIndex = index;
				return new byte[0];
			}
			return null;
		}

		/// <summary>
		/// Replaces DataHandler and clears RawData before the base reset, so AddChild has a fresh
		/// handler to feed.
		/// </summary>
		public override void Reset()
		{
			DataHandler = new aac();
			RawData = null;
			base.Reset();
		}

		protected override void SkipBlocks(int count)
		{
			base.SkipBlocks(count);
		}

		public override void AddChild(object child)
		{
			ajo dataChild = child as ajo;
			if (dataChild != null)
			{
				DataHandler.ᜀ(dataChild.ᜀ());
			}
			any rawChild = child as any;
			if (rawChild != null)
			{
				RawData = rawChild.ᜀ();
			}
			base.AddChild(child);
		}
	}

	/// <summary>
	/// gfs holds one byte pattern and gfr holds three, each the ASCII bytes of a PdfNamedAction.b
	/// string. The only child group is sprệ.
	/// </summary>
	internal class ValueElement : ElementBase
	{
		private ass content;

		public ValueElement(ParentContext context, ElementBase parent) : base(context, parent)
		{
			int d = 14;
			base.gfs = new byte[][]
			{
				Encoding.ASCII.GetBytes(PdfNamedAction.b("", d))
			};
			base.gfr = new byte[][]
			{
				Encoding.ASCII.GetBytes(PdfNamedAction.b("", d)), Encoding.ASCII.GetBytes(PdfNamedAction.b("", d)), Encoding.ASCII.GetBytes(PdfNamedAction.b("", d))
			};
			ᜀ(new ElementGroup[]
			{
				new sprệ(context, this)
			});
		}

		public ass Content
		{
			get { return content; }
			set { content = value; }
		}

		public override void Reset()
		{
			content = new ass();
			base.Reset();
		}

		protected override void SkipBlocks(int count)
		{
			base.SkipBlocks(count);
		}

		/// <summary>
		/// Each sprệ child's value is wrapped in an aab marked ObjectTypeEnum.String and appended
		/// to Content's collection.
		/// </summary>
		public override void AddChild(object child)
		{
			sprệ item = child as sprệ;
			if (item != null)
			{
				aab entry = new aab();
				entry.ᜀ((object)item.ᜀ());
				entry.ᜀ(LanvoDex.General.Paper.Font.Type1.Internals.Parsing.Objects.ObjectTypeEnum.String);
				Content.ᜀ().ᜀ(entry);
			}
			base.AddChild(child);
		}
	}

	/// <summary>
	/// Each instance creates its own ata, which is reachable only through the explicit aaf.ᜀ
	/// property.
	/// </summary>
	internal abstract class FontObjectBase : aaf
	{
		private ata objectData;

		public FontObjectBase()
		{
			this.objectData = new ata();
		}

		ata aaf.ᜀ
		{
			get { return objectData; }
		}
	}

	internal class StreamBasedLoader : vv
	{
		/// <summary>
		/// Wraps the given stream in an afu reader.
		/// </summary>
		protected override qf CreateReader(Stream stream)
		{
			return new afu(stream);
		}

		protected override string Name
		{
			get { return PdfNamedAction.b("", 0); }
		}

		public StreamBasedLoader()
		{
		}
	}

	/// <summary>
	/// ClipRegion is computed once and cached until ResetRegion drops it. A null from CreateRegion
	/// is not cached, so the next read calls CreateRegion again.
	/// </summary>
	internal abstract class ClipBoundsHolder
	{
		protected RectangleF bounds;
		private Anchor clipAnchor;

		protected ClipBoundsHolder(RectangleF bounds)
		{
			this.bounds = bounds;
		}

		public Anchor ClipRegion
		{
			get
			{
				if (clipAnchor != null)
				{
					return clipAnchor;
				}
				Region region = CreateRegion();
				if (region == null)
				{
					return null;
				}
				// The region is cloned because Region.Intersect changes the region it is called
				// on, and the one from CreateRegion must stay unchanged.
				region = region.Clone();
				region.Intersect(bounds);
				clipAnchor = bgf.ᜀ(region);
				return clipAnchor;
			}
		}

		protected void ResetRegion()
		{
			clipAnchor = null;
		}

		protected abstract Region CreateRegion();
	}
}
