/*
 * Decodes a symbol dictionary segment into CodeBlock bitmaps and exports a counted subset of them
 * through GetSubbands for segments that refer to this one. Set is the entry point and calls
 * ReadHeader first, which loads the flag word, pixel offsets and both counts. Set then gathers the
 * exported blocks of referred type 0 segments as inputs. Next it decodes new blocks by height
 * class, using either Huffman tables or HeaderWriter contexts, and ends by reading alternating
 * skip and export runs. Later BandDecoder instances read this one's bandCount, subbands and
 * contexts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

internal partial class BandDecoder : ContentObject
{
	internal int GetBandCount()
	{
		return bandCount;
	}

	internal void SetBandCount(int value)
	{
		bandCount = value;
	}

	/// <summary>
	/// The AT offset arrays hold four pairs for the generic template and two for refinement;
	/// ReadHeader fills only those its flags call for, and the rest stay zero.
	/// </summary>
	public BandDecoder(BitmapStreamBuilder source)
		: base(source)
	{
		flags = new FlagReader();
		tables = new TableSet();
		bitPacker = new BitPacker();
		gridBuilder = new GridBuilder();
		atX = new short[4];
		atY = new short[4];
		refinementAtX = new short[2];
		refinementAtY = new short[2];
	}

	public override void Set()
	{
		int key = 18;
		ReadHeader();
		List<ContentObject> tableSegments = new List<ContentObject>();
		int inputCount = 0;
		// First pass only counts inputs: each referred type 0 segment adds its exported bandCount,
		// so inputCount is known before the block array is sized.
		int referredCount = ConfigProvider.GetReferredCount();
		int[] referredSegments = ConfigProvider.GetReferredSegments();
		for (int index = 0; index < referredCount; index++)
		{
			ContentObject segment = ArrayUtil.FindSegment(referredSegments[index]);
			int segmentType = segment.ConfigProvider.GetSegmentType();
			if (segmentType == 0)
			{
				inputCount += ((BandDecoder)segment).bandCount;
			}
			else if (segmentType == 53)
			{
				tableSegments.Add(segment);
			}
		}

		// The sum is taken as long so that a large header count cannot wrap. For example,
		// 2,000,000,000 inputs plus 500,000,000 new ones exceeds int.MaxValue and throws instead
		// of going negative.
		long totalCount = (long)inputCount + newBandCount;
		if (newBandCount < 0 || bandCount < 0 || totalCount > int.MaxValue || bandCount > totalCount)
		{
			throw new InvalidDataException("Invalid symbol count in dictionary segment.");
		}

		// codeLength is the bit width needed to index any block, the smallest n with 2^n >=
		// totalCount. For totalCount 5 the limit steps 1, 2, 4 and stops at 8, giving 3; a total
		// of 0 or 1 gives 0.
		int codeLength = 0;
		for (long limit = 1; limit < totalCount; limit <<= 1)
		{
			codeLength++;
		}

		// Layout invariant: slots 0..inputCount-1 hold the input blocks in referral order, and new
		// block i goes to inputCount+i; lastInput ends as the last type 0 segment referred to.
		CodeBlock[] blocks = new CodeBlock[inputCount + newBandCount];
		int blockIndex = 0;
		BandDecoder lastInput = null;
		for (int index = 0; index < referredCount; index++)
		{
			ContentObject segment = ArrayUtil.FindSegment(referredSegments[index]);
			if (segment.ConfigProvider.GetSegmentType() == 0)
			{
				lastInput = (BandDecoder)segment;
				for (int j = 0; j < lastInput.bandCount; j++)
				{
					blocks[blockIndex++] = lastInput.subbands[j];
				}
			}
		}

		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		// All these flag reads depend on ReadHeader having already loaded the flag word, which is
		// why Set calls it first.
		bool huffman = flags.GetFlagValue(PdfNamedAction.Add("中", key)) != 0;
		int heightSelection = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int widthSelection = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int sizeSelection = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int aggregateSelection = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		if (huffman)
		{
			if (heightSelection == 0)
			{
				heightTable = tables.TableB4;
			}
			else if (heightSelection == 1)
			{
				heightTable = tables.TableB5;
			}
			else
			{
				heightTable = null;
			}

			if (widthSelection == 0)
			{
				widthTable = tables.TableB2;
			}
			else if (widthSelection == 1)
			{
				widthTable = tables.TableB3;
			}
			else
			{
				widthTable = null;
			}

			sizeTable = (sizeSelection == 0) ? tables.TableB1 : null;
			aggregateTable = (aggregateSelection == 0) ? tables.TableB1 : null;
		}

		int contextUsed = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int template = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		if (!huffman)
		{
			// With the context flag set, arithmetic decoding continues from the last input
			// segment's genericContext; otherwise it starts from none.
			if (contextUsed != 0 && lastInput != null)
			{
				HeaderWriter.DecodeId(template, lastInput.genericContext);
			}
			else
			{
				HeaderWriter.DecodeId(template, (ByteSource2)null);
			}
			HeaderWriter.DecodeId(codeLength);
			HeaderWriter.Reset();
		}

		int refinementAggregate = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int refinementTemplate = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		if (refinementAggregate != 0)
		{
			if (contextUsed != 0 && lastInput != null)
			{
				HeaderWriter.Decode(refinementTemplate, lastInput.refinementContext);
			}
			else
			{
				HeaderWriter.Decode(refinementTemplate, (ByteSource2)null);
			}
		}

		// widths is only filled on the Huffman path without refinement, where the per-symbol
		// widths later slice the shared collective bitmap.
		int[] widths = new int[newBandCount];
		int height = 0;
		int i = 0;
		while (i < newBandCount)
		{
			// Heights are coded as deltas: each height class adds to the running height, which
			// must stay non-negative.
			int heightDelta = huffman
				? TableFactory.Decode(heightTable).GetValue()
				: HeaderWriter.Decode(HeaderWriter.HeightContext()).GetValue();
			height += heightDelta;
			if (height < 0)
			{
				throw new InvalidDataException("Invalid symbol height in dictionary segment.");
			}
			int width = 0;
			int totalWidth = 0;
			int firstIndex = i;
			// Each pass decodes one symbol of the current height. A width delta for which IsValid
			// returns false ends the class, and decoding more than newBandCount symbols throws.
			while (true)
			{
				BitCursor widthDelta = huffman
					? TableFactory.Decode(widthTable)
					: HeaderWriter.Decode(HeaderWriter.Decode());
				if (!widthDelta.IsValid())
				{
					break;
				}
				width += widthDelta.GetValue();
				if (width < 0 || i >= newBandCount)
				{
					throw new InvalidDataException("Invalid symbol data in dictionary segment.");
				}
				if (huffman && refinementAggregate == 0)
				{
					widths[i] = width;
					totalWidth += width;
					if (totalWidth < 0)
					{
						throw new InvalidDataException("Invalid symbol width in dictionary segment.");
					}
				}
				else if (refinementAggregate == 1)
				{
					int instances = huffman
						? TableFactory.Decode(aggregateTable).GetValue()
						: HeaderWriter.Decode(HeaderWriter.AggregateContext()).GetValue();
					// An instance count other than 1 decodes the symbol as an aggregate of
					// existing blocks with the B-tables; exactly 1 decodes it as a refinement of
					// one referenced block.
					if (instances != 1)
					{
						CodeBlock aggregate = new CodeBlock(width, height, HeaderWriter, TableFactory, DataSource);
						aggregate.Decode(huffman, true, instances, 0, inputCount + i, (int[][])null, codeLength, blocks, 0, 0, false, 1, 0, tables.TableB6, tables.TableB8, tables.TableB11, tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB15, tables.TableB1, refinementTemplate, refinementAtX, refinementAtY, ArrayUtil);
						blocks[inputCount + i] = aggregate;
					}
					else
					{
						int symbolId;
						int deltaX;
						int deltaY;
						if (huffman)
						{
							symbolId = ArrayUtil.ReadBits(codeLength);
							deltaX = TableFactory.Decode(tables.TableB15).GetValue();
							deltaY = TableFactory.Decode(tables.TableB15).GetValue();
							ArrayUtil.Align();
							HeaderWriter.Reset();
						}
						else
						{
							symbolId = (int)HeaderWriter.DecodeId((long)codeLength, HeaderWriter.IdContext());
							deltaX = HeaderWriter.Decode(HeaderWriter.RefinementXContext()).GetValue();
							deltaY = HeaderWriter.Decode(HeaderWriter.RefinementYContext()).GetValue();
						}
						// A reference may only point at an input or an already decoded new block,
						// so symbolId must be below inputCount+i.
						if (symbolId < 0 || symbolId >= inputCount + i)
						{
							throw new InvalidDataException("Invalid symbol reference in dictionary segment.");
						}
						CodeBlock reference = blocks[symbolId];
						CodeBlock refined = new CodeBlock(width, height, HeaderWriter, TableFactory, DataSource);
						refined.Decode(refinementTemplate, false, reference, deltaX, deltaY, refinementAtX, refinementAtY);
						blocks[inputCount + i] = refined;
					}
				}
				else
				{
					// Plain arithmetic path: each symbol is decoded alone with the generic
					// template and its AT offsets.
					CodeBlock generic = new CodeBlock(width, height, HeaderWriter, TableFactory, DataSource);
					generic.Decode(false, template, false, false, (CodeBlock)null, atX, atY, 0);
					blocks[inputCount + i] = generic;
				}
				i++;
			}

			// On the Huffman path without refinement, all symbols of a height class are stored
			// side by side in one bitmap totalWidth wide. A non-zero size means that bitmap is
			// coded; zero means it is read as raw bytes.
			if (huffman && refinementAggregate == 0)
			{
				int size = TableFactory.Decode(sizeTable).GetValue();
				ArrayUtil.Align();
				CodeBlock collective = new CodeBlock(totalWidth, height, HeaderWriter, TableFactory, DataSource);
				if (size != 0)
				{
					collective.Decode(true, 0, false, false, (CodeBlock)null, (short[])null, (short[])null, size);
				}
				else
				{
					int remainder = totalWidth % 8;
					int rowBytes = (int)Math.Ceiling(totalWidth / 8d);
					// Computed as long so that height times row bytes cannot overflow before the
					// int.MaxValue check.
					long byteCount = (long)height * (totalWidth + 7 >> 3);
					if (byteCount > int.MaxValue)
					{
						throw new InvalidDataException("Invalid symbol size in dictionary segment.");
					}
					int length = (int)byteCount;
					short[] data = new short[length];
					ArrayUtil.ReadBytes(data);
					// Raw bytes are copied row by row into a grid of rowBytes columns per row.
					short[][] rows = gridBuilder.Build(height, rowBytes);
					int position = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							rows[row][column] = data[position];
							position++;
						}
					}

					// Each byte is unpacked from its high bit down into pixels. For totalWidth 16,
					// remainder is 0 and rowBytes is 2, so both bytes yield 8 pixels. pixelY
					// advances only after the last byte of a row.
					int pixelY = 0;
					int pixelX = 0;
					for (int row = 0; row < height; row++)
					{
						for (int column = 0; column < rowBytes; column++)
						{
							short value = rows[row][column];
							if (column != rowBytes - 1)
							{
								for (int bit = 7; bit >= 0; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.Decode(pixelX, pixelY, pixel);
									pixelX++;
								}
							}
							else
							{
								for (int bit = 7; bit >= remainder; bit--)
								{
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.Decode(pixelX, pixelY, pixel);
									pixelX++;
								}
								pixelY++;
								pixelX = 0;
							}
						}
					}
				}

				// The shared bitmap is sliced left to right: widths 3 and 5 give slices at offsets
				// 0 and 3.
				int offset = 0;
				for (int j = firstIndex; j < i; j++)
				{
					blocks[inputCount + j] = collective.Decode(offset, 0, widths[j], height);
					offset += widths[j];
				}
			}
		}

		// Export runs alternate, starting with a skip run. With 2 inputs, 3 new blocks and runs 1,
		// 2, 2, block 0 is skipped, blocks 1 and 2 are exported and blocks 3 and 4 are skipped.
		subbands = new CodeBlock[bandCount];
		int exportIndex = 0;
		i = 0;
		bool exporting = false;
		while (i < inputCount + newBandCount)
		{
			int run = huffman
				? TableFactory.Decode(tables.TableB1).GetValue()
				: HeaderWriter.Decode(HeaderWriter.ExportContext()).GetValue();
			// A run may not pass the end of the block array, and an export run may not overfill
			// the bandCount slots.
			if (run < 0 || run > inputCount + newBandCount - i || (exporting && run > bandCount - exportIndex))
			{
				throw new InvalidDataException("Invalid export run in dictionary segment.");
			}
			if (exporting)
			{
				for (int j = 0; j < run; j++)
				{
					subbands[exportIndex++] = blocks[i++];
				}
			}
			else
			{
				i += run;
			}
			exporting = !exporting;
		}

		// When contexts are retained on the arithmetic path, clones are stored so that later
		// segments continuing from this one start from a separate copy.
		int contextRetained = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		if (!huffman && contextRetained == 1)
		{
			genericContext = genericContext.Clone();
			if (refinementAggregate == 1)
			{
				refinementContext = refinementContext.Clone();
			}
		}
		// Realigns the reader to a byte boundary after the segment's bit-level data.
		ArrayUtil.Align();
	}

	/// <summary>
	/// Reads the 2-byte flag word into flags. If the Huffman flag is clear, it reads one AT offset
	/// pair for a non-zero template or four pairs for template 0. It reads two refinement pairs
	/// only for refinement with template 0.
	/// </summary>
	private void ReadHeader()
	{
		int key = 2;
		short[] flagBytes = new short[2];
		ArrayUtil.ReadBytes(flagBytes);
		int flagValue = bitPacker.ToUInt16(flagBytes);
		flags.setFlags(flagValue);
		int huffman = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int template = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		if (huffman == 0)
		{
			if (template != 0)
			{
				atX[0] = ReadSignedByte();
				atY[0] = ReadSignedByte();
			}
			else
			{
				atX[0] = ReadSignedByte();
				atY[0] = ReadSignedByte();
				atX[1] = ReadSignedByte();
				atY[1] = ReadSignedByte();
				atX[2] = ReadSignedByte();
				atY[2] = ReadSignedByte();
				atX[3] = ReadSignedByte();
				atY[3] = ReadSignedByte();
			}
		}

		int refinementAggregate = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		int refinementTemplate = flags.GetFlagValue(PdfNamedAction.Add("中", key));
		if (refinementAggregate != 0 && refinementTemplate == 0)
		{
			refinementAtX[0] = ReadSignedByte();
			refinementAtY[0] = ReadSignedByte();
			refinementAtX[1] = ReadSignedByte();
			refinementAtY[1] = ReadSignedByte();
		}

		// Two 4-byte counts follow: bandCount, the number of blocks to export, then newBandCount,
		// the number of blocks to decode; Set checks both.
		short[] countBytes = new short[4];
		ArrayUtil.ReadBytes(countBytes);
		bandCount = bitPacker.ToInt32(countBytes);
		short[] newCountBytes = new short[4];
		ArrayUtil.ReadBytes(newCountBytes);
		newBandCount = bitPacker.ToInt32(newCountBytes);
	}

	/// <summary>
	/// Returns null until Set has run; afterwards it returns exactly bandCount blocks.
	/// </summary>
	public CodeBlock[] GetSubbands()
	{
		return subbands;
	}
}
