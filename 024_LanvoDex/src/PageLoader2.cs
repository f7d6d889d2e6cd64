/*
 * Decodes a region that places symbols taken from the segments it refers to. It reads the region
 * flags and an extra header, then gathers the symbols of every referred segment of kind 0 into one
 * array. When the huffman flag is set, it also picks fixed tables and rebuilds per-symbol code
 * lengths from run-length codes read from laq. All settings then go to a new DecodeBlock through
 * aknk, and the result is either merged into the block behind lam.nkg() or stored through
 * laq.alzm.
 */
using System.Collections;
using System.IO;
using LanvoDex.Actions;

internal partial class PageLoader2 : ImageWriterBase
{
	/// <summary>
	/// composite decides, at the end of decoding, whether the region is merged into another block
	/// or stored on its own; uoq and uor are two-element arrays that ReadRegionFlags may fill.
	/// </summary>
	public PageLoader2(DecodeContext context, bool composite) : base(context)
	{
		uom = new FlagSetOne();
		uon = new FlagSetTwo();
		uoq = new short[2];
		uor = new short[2];
		uos = new LayoutTables();
		uot = new ValueReader();
		uou = new ArrayFactory();
		uop = composite;
	}

	/// <summary>
	/// Order matters here: the base call runs first, then ReadRegionFlags sets uom and uon, and
	/// every later flag read depends on them.
	/// </summary>
	public override void __n5feceb66ffc86f38d952786c()
	{
		base.__n5feceb66ffc86f38d952786c();
		ReadRegionFlags();
		short[] a = new short[4];
		laq.alzm(a);
		uoo = uot.pyv(a);
		int referenceCount = lam.nke();
		int[] references = lam.nki();
		// The declared count must fit within the reference array, so the loop below never indexes
		// past references.
		if (referenceCount < 0 || references == null || referenceCount > references.Length)
		{
			throw new InvalidDataException("Invalid referred segment count in text region.");
		}
		IList symbolSources = new ArrayList();
		int symbolCount = 0;
		for (int index = 0; index < referenceCount; index++)
		{
			DecoderBase segment = laq.alzp(references[index]);
			int kind = segment.lam.nkc();
			// Only kind 0 segments add symbols and all others are skipped, so symbolCount is the
			// sum of their plane counts; checked makes an overflowing sum throw.
			if (kind == 0)
			{
				symbolSources.Add(segment);
				int planeCount = ((ImageStreamDecoder)(object)segment).GetPlaneCount();
				if (planeCount < 0)
				{
					throw new InvalidDataException("Invalid symbol count in text region.");
				}
				symbolCount = checked(symbolCount + planeCount);
			}
		}

		int codeLength = 0;
		// codeLength is the bit width needed to number symbolCount symbols: for 5 symbols, limit
		// goes 1, 2, 4 and stops at 8, giving 3; for 0 or 1 symbols it stays 0. limit is a long,
		// so the shift cannot wrap.
		for (long limit = 1; limit < symbolCount; limit <<= 1)
		{
			codeLength++;
		}

		int position = 0;
		DecodeBlock[] symbols = new DecodeBlock[symbolCount];
		foreach (DecoderBase source in symbolSources)
		{
			if (source.lam.nkc() == 0)
			{
				DecodeBlock[] segments = ((ImageStreamDecoder)(object)source).GetSegments();
				// This guard stops a dictionary with more entries than its plane count from
				// writing past the end of symbols.
				if (segments.Length > symbolCount - position)
				{
					throw new InvalidDataException("Symbol dictionary holds more symbols than declared.");
				}
				for (int i = 0; i < segments.Length; i++)
				{
					symbols[position] = segments[i];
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
		int[][] sizeTable = null;
		// Each table selection below reads the next value from uon, and a value outside the listed
		// cases leaves that table null.
		bool huffman = uom.GetFlagValue(PdfNamedAction.b("", 6)) != 0;
		if (huffman)
		{
			int selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				fsTable = uos.afph;
			}
			else if (selection == 1)
			{
				fsTable = uos.afpi;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				dsTable = uos.afpj;
			}
			else if (selection == 1)
			{
				dsTable = uos.afpk;
			}
			else if (selection == 2)
			{
				dsTable = uos.afpl;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				dtTable = uos.afpm;
			}
			else if (selection == 1)
			{
				dtTable = uos.afpn;
			}
			else if (selection == 2)
			{
				dtTable = uos.afpo;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				rdwTable = uos.afpp;
			}
			else if (selection == 1)
			{
				rdwTable = uos.afpq;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				rdhTable = uos.afpp;
			}
			else if (selection == 1)
			{
				rdhTable = uos.afpq;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				rdxTable = uos.afpp;
			}
			else if (selection == 1)
			{
				rdxTable = uos.afpq;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				rdyTable = uos.afpp;
			}
			else if (selection == 1)
			{
				rdyTable = uos.afpq;
			}

			selection = uon.GetFlagValue(PdfNamedAction.b("", 6));
			if (selection == 0)
			{
				sizeTable = uos.afpc;
			}
		}

		// Both arrays are built in both branches; without huffman, the code-length table is
		// dropped and lao is set up with codeLength instead.
		int[][] runTable = uou.pxe(36, 4);
		int[][] codeLengths = uou.pxe(symbolCount + 1, 4);
		if (!huffman)
		{
			codeLengths = null;
			lao.aafi(codeLength);
			lao.aafj();
		}
		else
		{
			laq.alzo();
			for (int i = 0; i < 32; i++)
			{
				// Rows 0 to 31 map a length value to itself, each with a 4-bit code length read
				// from laq; rows 32 to 34 carry base values 259, 515 and 523 with 2, 3 and 7 in
				// the third column, and row 35 ends with uos.afpb.
				runTable[i] = new int[4] { i, laq.alzr(4), 0, 0 };
			}
			runTable[32] = new int[4] { 259, laq.alzr(4), 2, 0 };
			runTable[33] = new int[4] { 515, laq.alzr(4), 3, 0 };
			runTable[34] = new int[4] { 523, laq.alzr(4), 7, 0 };
			runTable[35] = new int[3] { 0, 0, uos.afpb };
			runTable = uos.afpr(runTable, 35);

			for (int i = 0; i < symbolCount; i++)
			{
				codeLengths[i] = new int[4] { i, 0, 0, 0 };
			}

			int symbol = 0;
			// A value up to 256 sets one symbol's length. A value from 257 to 512 repeats the
			// previous length (value minus 256) times, so 259 copies it to the next 3 symbols. A
			// higher value writes zeros (value minus 512) times. Every run stops at symbolCount,
			// so an overlong run is cut short.
			while (symbol < symbolCount)
			{
				int code = lan.afpr(runTable).aafr();
				if (code <= 256)
				{
					codeLengths[symbol][1] = code;
					symbol++;
				}
				else if (code <= 512)
				{
					// A repeat needs an earlier length to copy, so a repeat as the first code is
					// rejected.
					if (symbol == 0)
					{
						throw new InvalidDataException("Repeat code without a preceding symbol code length.");
					}
					code -= 256;
					while (code != 0 && symbol < symbolCount)
					{
						codeLengths[symbol][1] = codeLengths[symbol - 1][1];
						symbol++;
						code--;
					}
				}
				else
				{
					code -= 512;
					while (code != 0 && symbol < symbolCount)
					{
						codeLengths[symbol][1] = 0;
						symbol++;
						code--;
					}
				}
			}

			// The extra last row gets length 0 and uos.afpb, the same marker as row 35 of the run
			// table, before uos.afpr builds from it.
			codeLengths[symbolCount][1] = 0;
			codeLengths[symbolCount][2] = uos.afpb;
			codeLengths = uos.afpr(codeLengths, symbolCount);
			laq.alzo();
		}

		// These flags are read from uom in a fixed order after the tables; refine also sets up lao
		// with the template value.
		bool refine = uom.GetFlagValue(PdfNamedAction.b("", 6)) != 0;
		int stripSize = uom.GetFlagValue(PdfNamedAction.b("", 6));
		int corner = uom.GetFlagValue(PdfNamedAction.b("", 6));
		int transposition = uom.GetFlagValue(PdfNamedAction.b("", 6));
		bool defaultPixel = uom.GetFlagValue(PdfNamedAction.b("", 6)) != 0;
		int combination = uom.GetFlagValue(PdfNamedAction.b("", 6));
		int offset = uom.GetFlagValue(PdfNamedAction.b("", 6));
		int template = uom.GetFlagValue(PdfNamedAction.b("", 6));
		if (refine)
		{
			lao.aafi(template, (ActionTarget2)null);
		}

		DecodeBlock region = new DecodeBlock(pyk, pyl, lao, lan, lap);
		region.aknk(huffman, refine, uoo, stripSize, symbolCount, codeLengths, codeLength, symbols, corner, transposition, defaultPixel, combination, offset, fsTable, dsTable, dtTable, rdwTable, rdhTable, rdxTable, rdyTable, sizeTable, template, uoq, uor, laq);
		// When composite, the finished region is handed, with pym, pyn and a value from pyo, to
		// the block obtained from laq.alzn(lam.nkg()); otherwise the region gets akni from
		// lam.nka() and goes to laq.alzm.
		if (uop)
		{
			FontHandle hh = laq.alzn(lam.nkg());
			DecodeBlock hi = hh.szi();
			int hj = pyo.GetFlagValue(PdfNamedAction.b("", 6));
			hi.aknk(region, pym, pyn, (long)hj);
		}
		else
		{
			region.akni = lam.nka();
			laq.alzm(region);
		}
		laq.alzo();
	}

	/// <summary>
	/// Reads the first flag word into uom and, when a uom flag is set, a second word into uon; when
	/// another flag is set and a third flag is 0, four values from lat() follow.
	/// </summary>
	private void ReadRegionFlags()
	{
		short[] a = new short[2];
		laq.alzm(a);
		int b = uot.pyw(a);
		uom.setFlags(b);
		if (uom.GetFlagValue(PdfNamedAction.b("", 8)) != 0)
		{
			short[] d = new short[2];
			laq.alzm(d);
			b = uot.pyw(d);
			uon.setFlags(b);
		}
		bool e = uom.GetFlagValue(PdfNamedAction.b("", 8)) != 0;
		int f = uom.GetFlagValue(PdfNamedAction.b("", 8));
		if (e && f == 0)
		{
			// The reads alternate between the arrays, so the first and third values land in uoq
			// and the second and fourth in uor.
			uoq[0] = lat();
			uor[0] = lat();
			uoq[1] = lat();
			uor[1] = lat();
		}
	}
}
