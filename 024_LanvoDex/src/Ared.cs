internal partial class ImageDrawer : ImageRenderBase2 {
	/// <summary>
	/// Builds a bitmap only when the source and destination sizes are all positive, optionally
	/// gives the current brush a vertical span, draws the bitmap through one of two Graphics paths
	/// depending on the brush, and then disposes the bitmap it created.
	/// </summary>
	private void DrawBitmap(int width, uint height, nint data, nint header, System.Drawing.RectangleF destination, System.Drawing.RectangleF source, LanvoDex.Native.RASTER_CODE rasterCode, int mode) {
		System.Drawing.Bitmap bitmap = null;
		// If any of the four dimensions is zero or negative, no bitmap is created and the variable
		// stays null for the draw calls below.
		if (width > 0 && height > 0 && destination.Width > 0f && destination.Height > 0f) {
			bitmap = CreateBitmap(width, height, data, header, mode);
		}
		if (destination.Height > 0f) {
			System.Drawing.PointF location = destination.Location;
			// The span is set only when the destination starts away from the top (Y not zero) and
			// has a positive height.
			if (location.Y != 0f) {
				VerticalSpan2 span = new VerticalSpan2(destination.Location.Y, destination.Height);
				GetBrush().SetSpan(span);
			}
		}
		System.Drawing.SolidBrush solidBrush = GetDeviceContext().GetCurrentBrush() as System.Drawing.SolidBrush;
		// A solid brush with alpha 0 takes the plain draw overload, which has no raster code. Any
		// other brush, including one that is not a SolidBrush, goes through the overload that
		// takes the brush and the raster operation.
		if (solidBrush != null && solidBrush.Color.A == 0) {
			GetGraphics().DrawImage(bitmap, destination, source, System.Drawing.GraphicsUnit.Pixel);
		} else {
			GetGraphics().DrawImage(bitmap, GetDeviceContext().GetCurrentBrush(), destination, source, (uint)rasterCode);
		}
		// The bitmap is owned by this method, so it is released once drawing is done.
		if (bitmap != null) {
			bitmap.Dispose();
		}
	}
	/// <summary>
	/// Converts the stored sine of the skew angle to degrees with Math.Asin, so the result lies in
	/// [-90, 90]; for example, a sine of 0.5 gives about 0.5236 radians, which is 30 degrees. A
	/// sine outside [-1, 1] makes Asin return NaN.
	/// </summary>
	private float GetSkewAngle(AngleInput input) {
		float sine = input.Image.SineOfSkewAngle;
		double radians = System.Math.Asin(sine);
		return (float)(radians * 180d / 3.141592653589793);
	}
}
internal class EqualsOperation : StackOperation, IStackOperation {
	public override void Execute(System.Collections.Generic.Stack<object> stack) {
		// The first Pop returns the top item, and its Equals is called with the item below it, so
		// an asymmetric Equals sees the operands in that order. The result is pushed as a boxed
		// bool. A stack with fewer than two items makes Pop throw InvalidOperationException.
		stack.Push(stack.Pop().Equals(stack.Pop()));
	}
}
internal partial class BitstreamDecoder : DecoderBase {
	/// <summary>
	/// Returns exportedCount, which ReadHeader fills from the header. DecodeStream also reads this
	/// value from other referred decoders.
	/// </summary>
	internal int GetCapacity() {
		return exportedCount;
	}
	internal void SetCapacity(int value) {
		exportedCount = value;
	}
	/// <summary>
	/// The adaptive offsets are sized to four pairs for generic decoding and two pairs for
	/// refinement; ReadHeader fills them before DecodeStream uses them.
	/// </summary>
	public BitstreamDecoder(DocumentContext context) : base(context) {
		flagReader = new FlagReader();
		tables = new VectorTables();
		bitReader = new BitReader();
		huffmanTables = new HuffmanTables();
		atX = new short[4];
		atY = new short[4];
		refinementAtX = new short[2];
		refinementAtY = new short[2];
	}
	public override void DecodeStream() {
		// ReadHeader must run first because it loads the flag word and sets exportedCount and
		// newCount, which every later step relies on.
		ReadHeader();
		System.Collections.IList tableSegments = new System.Collections.ArrayList();
		int inputCount = 0;
		int referredCount = ImageUtil.GetReferredCount();
		int[] referredSegments = ImageUtil.GetReferredSegments();
		// In the first pass, segments of type 0 add their exported count to inputCount, and
		// segments of type 53 are collected into tableSegments.
		for (int e = 0; e < referredCount; e++) {
			DecoderBase segment = ImageHelper.FindSegment(referredSegments[e]);
			int segmentType = segment.ImageUtil.GetSegmentType();
			if (segmentType == 0) {
				inputCount += ((BitstreamDecoder)segment).exportedCount;
			} else if (segmentType == 53) {
				tableSegments.Add(segment);
			}
		}
		int codeLength = 0;
		int i;
		// codeLength becomes the smallest number of bits that can index every symbol; with 5
		// symbols, i steps through 1, 2, 4 and 8, so codeLength is 3. A total of 0 or 1 leaves it
		// at 0.
		for (i = 1; i < inputCount + newCount; i <<= 1) {
			codeLength++;
		}
		// Inherited symbols fill the front of the array in reference order, and new symbols go at
		// inputCount + i.
		BlockSegment[] symbols = new BlockSegment[inputCount + newCount];
		int symbolIndex = 0;
		BitstreamDecoder lastDictionary = null;
		// The second pass copies the inherited symbols; lastDictionary ends as the last type 0
		// segment, whose statistics may be reused below.
		for (i = 0; i < referredCount; i++) {
			DecoderBase referred = ImageHelper.FindSegment(referredSegments[i]);
			if (referred.ImageUtil.GetSegmentType() == 0) {
				lastDictionary = (BitstreamDecoder)referred;
				for (int p = 0; p < lastDictionary.exportedCount; p++) {
					symbols[symbolIndex++] = lastDictionary.exportedSegments[p];
				}
			}
		}
		int[][] heightTable = null;
		int[][] widthTable = null;
		int[][] sizeTable = null;
		int[][] aggregateTable = null;
		bool useHuffman = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3)) != 0;
		int heightSelector = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		int widthSelector = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		int sizeSelector = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		int aggregateSelector = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		// Selector values 0 and 1 choose built-in tables; any other value leaves that table null.
		if (useHuffman) {
			if (heightSelector == 0) {
				heightTable = tables.TableD;
			} else if (heightSelector == 1) {
				heightTable = tables.TableE;
			} else {
				heightTable = null;
			}
			if (widthSelector == 0) {
				widthTable = tables.TableB;
			} else if (widthSelector == 1) {
				widthTable = tables.TableC;
			} else {
				widthTable = null;
			}
			if (sizeSelector == 0) {
				sizeTable = tables.TableA;
			} else {
				sizeTable = null;
			}
			if (aggregateSelector == 0) {
				aggregateTable = tables.TableA;
			} else {
				aggregateTable = null;
			}
		}
		int contextUsed = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		int template = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		// When context reuse is flagged and an earlier dictionary exists, the generic statistics
		// start from that dictionary's state; otherwise they start fresh. The ID statistics are
		// sized by codeLength.
		if (!useHuffman) {
			if (contextUsed != 0 && lastDictionary != null) {
				arithmeticDecoder.ResetGenericStats(template, lastDictionary.genericStats);
			} else {
				arithmeticDecoder.ResetGenericStats(template, null);
			}
			arithmeticDecoder.ResetIdStats(codeLength);
			arithmeticDecoder.Start();
		}
		int refinementAggregate = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		int refinementTemplate = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		if (refinementAggregate != 0) {
			if (contextUsed != 0 && lastDictionary != null) {
				arithmeticDecoder.ResetRefinementStats(refinementTemplate, lastDictionary.refinementStats);
			} else {
				arithmeticDecoder.ResetRefinementStats(refinementTemplate, null);
			}
		}
		int[] widths = new int[newCount];
		int height = 0;
		i = 0;
		// Each pass of this outer loop handles one height class. The delta height is added to the
		// running height, and the inner loop reads delta widths until the reader reports an
		// invalid value, advancing i once per symbol.
		while (i < newCount) {
			int deltaHeight = 0;
			if (!useHuffman) {
				deltaHeight = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetDeltaHeightContext()).GetValue();
			} else {
				deltaHeight = huffmanDecoder.Decode(heightTable).GetValue();
			}
			height += deltaHeight;
			int width = 0;
			int totalWidth = 0;
			// firstIndex records where this height class begins so the collective bitmap can be
			// split back into symbols afterwards.
			int firstIndex = i;
			while (true) {
				ValueReader reader;
				if (!useHuffman) {
					reader = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetDeltaWidthContext());
				} else {
					reader = huffmanDecoder.Decode(widthTable);
				}
				if (!reader.IsValid()) {
					break;
				}
				int deltaWidth = reader.GetValue();
				width += deltaWidth;
				// There are three cases. With Huffman and no refinement, only the widths are
				// recorded here. With no refinement (or aggregate), each symbol is a generic
				// bitmap. Otherwise the symbol is built by refinement or aggregation.
				if (useHuffman && refinementAggregate == 0) {
					widths[i] = width;
					totalWidth += width;
				} else if (refinementAggregate != 1) {
					BlockSegment generic = new BlockSegment(width, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
					generic.DecodeGeneric(false, template, false, false, null, atX, atY, 0);
					symbols[inputCount + i] = generic;
				} else {
					int instanceCount = 0;
					if (!useHuffman) {
						instanceCount = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetAggregateCountContext()).GetValue();
					} else {
						instanceCount = huffmanDecoder.Decode(aggregateTable).GetValue();
					}
					// An instance count other than 1 decodes a text-style aggregate of that many
					// instances. Exactly 1 refines a single existing symbol selected by id and
					// shifted by refDx and refDy.
					if (instanceCount != 1) {
						BlockSegment aggregate = new BlockSegment(width, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
						aggregate.DecodeText(useHuffman, true, instanceCount, 0, inputCount + i, null, codeLength, symbols, 0, 0, false, 1, 0, tables.TableF, tables.TableH, tables.TableK, tables.TableO, tables.TableO, tables.TableO, tables.TableO, tables.TableA, refinementTemplate, refinementAtX, refinementAtY, ImageHelper);
						symbols[inputCount + i] = aggregate;
					} else {
						int id = 0;
						int refDx = 0;
						int refDy = 0;
						if (!useHuffman) {
							id = (int)arithmeticDecoder.DecodeId(codeLength, arithmeticDecoder.GetIdContext());
							refDx = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetRefDxContext()).GetValue();
							refDy = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetRefDyContext()).GetValue();
						} else {
							id = ImageHelper.ReadBits(codeLength);
							refDx = huffmanDecoder.Decode(tables.TableO).GetValue();
							refDy = huffmanDecoder.Decode(tables.TableO).GetValue();
							// In Huffman mode the stream is aligned to a byte and the arithmetic
							// decoder is restarted, because DecodeRefinement uses the arithmetic
							// decoder.
							ImageHelper.AlignToByte();
							arithmeticDecoder.Start();
						}
						// id indexes the whole symbols array, so it can pick an inherited symbol
						// or a new one decoded earlier.
						BlockSegment reference = symbols[id];
						BlockSegment refined = new BlockSegment(width, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
						refined.DecodeRefinement(refinementTemplate, false, reference, refDx, refDy, refinementAtX, refinementAtY);
						symbols[inputCount + i] = refined;
					}
				}
				i++;
			}
			// In Huffman mode without refinement, every symbol of the height class is decoded as
			// one collective bitmap that is totalWidth wide. A bitmapSize of 0 means the bits are
			// stored uncompressed.
			if (useHuffman && refinementAggregate == 0) {
				int bitmapSize = huffmanDecoder.Decode(sizeTable).GetValue();
				ImageHelper.AlignToByte();
				BlockSegment collective = new BlockSegment(totalWidth, height, arithmeticDecoder, huffmanDecoder, mmrDecoder);
				if (bitmapSize != 0) {
					collective.DecodeGeneric(true, 0, false, false, null, null, null, bitmapSize);
				} else {
					int lastBits = totalWidth % 8;
					// rowBytes is ceil(totalWidth / 8). For example, a totalWidth of 13 gives
					// rowBytes of 2, and size of height * 2, since (13 + 7) >> 3 is also 2.
					int rowBytes = (int)System.Math.Ceiling(totalWidth / 8d);
					int size = height * (totalWidth + 7 >> 3);
					short[] data = new short[size];
					ImageHelper.ReadBytes(data);
					short[][] rows = huffmanTables.CreateMatrix(height, rowBytes);
					int dataIndex = 0;
					for (int row = 0; row < height; row++) {
						for (int column = 0; column < rowBytes; column++) {
							rows[row][column] = data[dataIndex];
							dataIndex++;
						}
					}
					int y = 0;
					int x = 0;
					// Pixels are unpacked from the most significant bit first. The last byte of
					// each row is handled separately and moves the cursor to the start of the next
					// row.
					for (int row = 0; row < height; row++) {
						for (int column = 0; column < rowBytes; column++) {
							if (column != rowBytes - 1) {
								short value = rows[row][column];
								for (int bit = 7; bit >= 0; bit--) {
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.SetPixel(x, y, pixel);
									x++;
								}
							} else {
								short value = rows[row][column];
								for (int bit = 7; bit >= lastBits; bit--) {
									short mask = (short)(1 << bit);
									int pixel = (value & mask) >> bit;
									collective.SetPixel(x, y, pixel);
									x++;
								}
								y++;
								x = 0;
							}
						}
					}
				}
				// The collective bitmap is cut into consecutive regions using the stored widths;
				// widths of 3 and 5 give regions at offsets 0 and 3.
				int offset = 0;
				while (firstIndex < i) {
					symbols[inputCount + firstIndex] = collective.GetRegion(offset, 0, widths[firstIndex], height);
					offset += widths[firstIndex];
					firstIndex++;
				}
			}
		}
		exportedSegments = new BlockSegment[exportedCount];
		// Run lengths alternate between skipped and exported symbols, starting with a skipped run
		// because exportFlag begins false. For example, runs of 2 then 3 skip symbols 0 and 1 and
		// export symbols 2 to 4.
		int exportIndex = i = 0;
		bool exportFlag = false;
		while (i < inputCount + newCount) {
			int runLength = 0;
			if (!useHuffman) {
				runLength = arithmeticDecoder.DecodeInt(arithmeticDecoder.GetExportFlagContext()).GetValue();
			} else {
				runLength = huffmanDecoder.Decode(tables.TableA).GetValue();
			}
			if (exportFlag) {
				for (int count = 0; count < runLength; count++) {
					exportedSegments[exportIndex++] = symbols[i++];
				}
			} else {
				i += runLength;
			}
			exportFlag = !exportFlag;
		}
		int contextRetained = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 3));
		// When the retain flag is 1 in arithmetic mode, the statistics are replaced with their
		// Copy() results. This lets a later decoder that reuses context read them through
		// genericStats and refinementStats.
		if (!useHuffman && contextRetained == 1) {
			genericStats = genericStats.Copy();
			if (refinementAggregate == 1) {
				refinementStats = refinementStats.Copy();
			}
		}
		ImageHelper.AlignToByte();
	}
	/// <summary>
	/// Reads fields in stream order: a 2-byte flag word, then the adaptive offsets, then a 4-byte
	/// exported count and a 4-byte new count. The adaptive offsets are read only in arithmetic
	/// mode, as one pair when the generic template is nonzero and four pairs when it is 0. Two
	/// refinement pairs follow only when aggregation is set and the refinement template is 0.
	/// </summary>
	private void ReadHeader() {
		short[] flagBytes = new short[2];
		ImageHelper.ReadBytes(flagBytes);
		int flags = bitReader.ToShort(flagBytes);
		flagReader.setFlags(flags);
		int huffman = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int genericTemplate = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		if (huffman == 0) {
			if (genericTemplate != 0) {
				atX[0] = ReadByte();
				atY[0] = ReadByte();
			} else {
				atX[0] = ReadByte();
				atY[0] = ReadByte();
				atX[1] = ReadByte();
				atY[1] = ReadByte();
				atX[2] = ReadByte();
				atY[2] = ReadByte();
				atX[3] = ReadByte();
				atY[3] = ReadByte();
			}
		}
		int aggregate = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		int refinementTemplate = flagReader.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 13));
		if (aggregate != 0 && refinementTemplate == 0) {
			refinementAtX[0] = ReadByte();
			refinementAtY[0] = ReadByte();
			refinementAtX[1] = ReadByte();
			refinementAtY[1] = ReadByte();
		}
		short[] exportedBytes = new short[4];
		ImageHelper.ReadBytes(exportedBytes);
		int exported = bitReader.ToInt(exportedBytes);
		exportedCount = exported;
		short[] newBytes = new short[4];
		ImageHelper.ReadBytes(newBytes);
		int created = bitReader.ToInt(newBytes);
		newCount = created;
	}
	/// <summary>
	/// Returns null until DecodeStream has built the exported array.
	/// </summary>
	public BlockSegment[] GetSegments() {
		return exportedSegments;
	}
}
internal partial class RangeSource : ImageRenderBase {
	public RangeSource(
			DocumentContext context,
			bool image,
			int[] Decode,
			int row) : base(context) {
		isImage = image;
		decode = Decode;
		rowCount = row;
	}
}
