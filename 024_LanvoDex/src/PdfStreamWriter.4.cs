/*
 * Reads this writer's flag words, gathers the blocks of the referred segments whose mrh() is zero,
 * and derives a symbol count and a fixed code length from their widths. When the Huffman flag is
 * set it picks tables by successive selection values and decodes run-length coded code lengths.
 * Otherwise it hands the fixed length to khx. It then reads the remaining flag values and passes
 * everything to a new DecodedBlock's aklx. ReadFlags must run first because it loads txa and txb,
 * which every later GetFlagValue call reads.
 */
using System.Collections;
using LanvoDex.Actions;

	internal partial class PdfStreamWriter : PageWriterBase
	{
			
		/// <summary>
		/// combine is kept in txd and decides at the end whether the decoded region is merged into
		/// a target block or stored through khz. txe and txf start as two zeros each, which
		/// ReadFlags may overwrite.
		/// </summary>
		public PdfStreamWriter (DocumentContext context, bool combine) : base (context)
		{
			txa = new ObjectFlags();
			txb = new StreamFlags();
			txe = new short[2];
			txf = new short[2];
			txg = new TableSet();
			txh = new BitPacker();
			txi = new SegmentTable();
			txd = combine;
		}
		
		public override void __n5feceb66ffc86f38d952786c ()
		{
			base.__n5feceb66ffc86f38d952786c ();
			
			ReadFlags ();
			
			short[] flags = new short[4];
			khz.alyc (flags);
			
			// Setting flags of the structure.
			txc = txh.pho (flags);
			
			int count = khv.mrj ();
			int[] referred = khv.mrk ();
			
			System.Collections.ArrayList symbols = new System.Collections.ArrayList();
			int symbolCount = 0;
			
			// Bounding by both count and referred.Length keeps a count larger than the array from
			// indexing past it.
			for (int i = 0; i < count && i < referred.Length; i++) {
				DecoderBase segment = khz.alyg (referred [i]);
				if (segment.khv.mrh () == 0) {
					symbols.Add (segment);
					// Segments passing this test are cast to ImageDecoder, so any other type
					// throws InvalidCastException here.
					symbolCount += ((ImageDecoder)segment).GetWidth ();
				}
			}
			
			// This computes the smallest length whose power of two reaches symbolCount. For 5 the
			// limit goes 1, 2, 4, 8, giving 3; for 0 or 1 it stays 0.
			int symbolCodeLength = 0;
			int limit = 1;
			while (limit < symbolCount) {
				symbolCodeLength++;
				limit <<= 1;
			}
			
			int position = 0;
			DecodedBlock[] blocks = new DecodedBlock[symbolCount];
			foreach (DecoderBase symbol in symbols) {
				if (symbol.khv.mrh () == 0) {
					DecodedBlock[] subBlocks = ((ImageDecoder)symbol).GetSubBlocks ();
					// Copying stops once blocks is full, so no more than symbolCount sub-blocks
					// are kept in total.
					for (int j = 0; j < subBlocks.Length && position < blocks.Length; j++) {
						blocks [position] = subBlocks [j];
						position++;
					}
				}
			}
			
			int[][] fsTable = null;
			int[][] dsTable = null;
			int[][] dtTable = null;
			int[][] rdwTable = null;
			int[][] rdhTable = null;
			int[][] rdxTable = null;
			int[][] rdyTable = null;
			int[][] rsizeTable = null;
			
			bool huffman = (txa.GetFlagValue (PdfNamedAction.b ("", 11)) != 0);
			if (huffman) {
				// Each table uses the next selection value in turn. A value with no matching
				// branch leaves that table null, as does a clear Huffman flag.
				int selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					fsTable = txg.afeo;
				}
				else if (selection == 1) {
					fsTable = txg.afep;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					dsTable = txg.afeq;
				}
				else if (selection == 1) {
					dsTable = txg.afer;
				}
				else if (selection == 2) {
					dsTable = txg.afes;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					dtTable = txg.afet;
				}
				else if (selection == 1) {
					dtTable = txg.afeu;
				}
				else if (selection == 2) {
					dtTable = txg.afev;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					rdwTable = txg.afew;
				}
				else if (selection == 1) {
					rdwTable = txg.afex;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					rdhTable = txg.afew;
				}
				else if (selection == 1) {
					rdhTable = txg.afex;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					rdxTable = txg.afew;
				}
				else if (selection == 1) {
					rdxTable = txg.afex;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					rdyTable = txg.afew;
				}
				else if (selection == 1) {
					rdyTable = txg.afex;
				}
				
				selection = txb.GetFlagValue (PdfNamedAction.b ("", 11));
				if (selection == 0) {
					rsizeTable = txg.afej;
				}
			}
			
			int[][] runCodes = txi.pfs (36, 4);
			// Sized symbolCount + 1 so the extra last entry can hold the terminator set after
			// decoding.
			int[][] codeLengths = txi.pfs (symbolCount + 1, 4);
			
			if (huffman) {
				khz.alye ();
				
				int k;
				for (k = 0; k < 32; k++) {
					runCodes [k] = new int[] { k, khz.alyf (4), 0, 0 };
				}
				runCodes [32] = new int[] { 259, khz.alyf (4), 2, 0 };
				runCodes [33] = new int[] { 515, khz.alyf (4), 3, 0 };
				runCodes [34] = new int[] { 523, khz.alyf (4), 7, 0 };
				runCodes [35] = new int[] { 0, 0, txg.afei };
				runCodes = txg.afey (runCodes, 35);
				
				for (k = 0; k < symbolCount; k++) {
					codeLengths [k] = new int[] { k, 0, 0, 0 };
				}
				
				k = 0;
				while (k < symbolCount) {
					int run = khw.afey (runCodes).zsk ();
					// Up to 256 is a length for one symbol. 257 to 512 repeats the previous length
					// run - 256 times, using 0 at the first symbol, so 259 gives three copies.
					// Above 512 writes run - 512 zeros. Both repeat loops stop at symbolCount,
					// dropping any excess.
					if (run <= 256) {
						codeLengths [k++][1] = run;
					}
					else if (run <= 512) {
						run -= 256;
						while (run != 0 && k < symbolCount) {
							codeLengths [k][1] = (k > 0) ? codeLengths [k - 1][1] : 0;
							k++;
							run--;
						}
					}
					else {
						run -= 512;
						while (run != 0 && k < symbolCount) {
							codeLengths [k++][1] = 0;
							run--;
						}
					}
				}
				
				codeLengths [symbolCount][1] = 0;
				codeLengths [symbolCount][2] = txg.afei;
				codeLengths = txg.afey (codeLengths, symbolCount);
				khz.alye ();
			}
			else {
				// Without Huffman coding no length table exists, and the fixed symbolCodeLength is
				// given to khx instead.
				codeLengths = null;
				khx.zsb (symbolCodeLength);
				khx.zsc ();
			}
			
			bool refine = (txa.GetFlagValue (PdfNamedAction.b ("", 11)) != 0);
			int strips = txa.GetFlagValue (PdfNamedAction.b ("", 11));
			int corner = txa.GetFlagValue (PdfNamedAction.b ("", 11));
			int transposed = txa.GetFlagValue (PdfNamedAction.b ("", 11));
			bool defaultPixel = (txa.GetFlagValue (PdfNamedAction.b ("", 11)) != 0);
			int combination = txa.GetFlagValue (PdfNamedAction.b ("", 11));
			int dsOffset = txa.GetFlagValue (PdfNamedAction.b ("", 11));
			int template = txa.GetFlagValue (PdfNamedAction.b ("", 11));
			
			if (refine) {
				khx.zro (template, (PatternState)null);
			}
			
			DecodedBlock region = new DecodedBlock (phd, phe, khx, khw, khy);
			region.aklx (huffman, refine, txc, strips, symbolCount, codeLengths, symbolCodeLength, blocks,
			             corner, transposed, defaultPixel, combination, dsOffset,
			             fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, rsizeTable,
			             template, txe, txf, khz);
			
			// When combining, the region is merged into the block obtained through
			// khz.alyb(khv.mrl()). Otherwise it is stamped with khv.mrf() and stored.
			if (txd) {
				FontHandle2 handle = khz.alyb (khv.mrl ());
				DecodedBlock target = handle.shd ();
				int value = phh.GetFlagValue (PdfNamedAction.b ("", 11));
				target.aklx (region, phf, phg, (long)value);
			}
			else {
				region.aklv = khv.mrf ();
				khz.alyc (region);
			}
			
			khz.alye ();
		}
		
		/// <summary>
		/// txb is loaded only when the first flag is nonzero. txe and txf are filled in the order
		/// txe[0], txf[0], txe[1], txf[1], and only when the second flag is set and the third is
		/// zero; otherwise they keep their previous values.
		/// </summary>
		private void ReadFlags ()
		{
			short[] flags = new short[2];
			khz.alyc (flags);
			
			int data = txh.php (flags);
			txa.setFlags (data);
			bool has = (txa.GetFlagValue (PdfNamedAction.b ("", 4)) != 0);
			if (has) {
				short[] tableFlags = new short[2];
				khz.alyc (tableFlags);
				
				data = txh.php (tableFlags);
				txb.setFlags (data);
			}
			bool have = (txa.GetFlagValue (PdfNamedAction.b ("", 4)) != 0);
			int s = txa.GetFlagValue (PdfNamedAction.b ("", 4));
			if (have && s == 0) {
				txe [0] = kic ();
				txf [0] = kic ();
				txe [1] = kic ();
				txf [1] = kic ();
			}
		}
	}
