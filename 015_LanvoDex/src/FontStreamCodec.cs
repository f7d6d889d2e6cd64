/*
 * Rebuilds a stream of named tables: ReencodeFontProgram reads a directory, metrics, character map
 * and dequantization table in a fixed order, then walks the named entries. Three kinds of entry
 * are decoded by the private methods, one goes to GlyphSubsetter, two are dropped and all others
 * are copied unchanged. Each decoder reads a leading 16-bit marker that picks either a raw
 * passthrough or a rebuild of values as a prediction plus small deltas. The static CharCodeMap81
 * dictionary is filled on the first call and reused by later ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
internal class FontStreamCodec {
	/// <summary>
	/// These bound the delta codes: 0–237 are literal steps, 238 escapes to a 16-bit value, 239–247
	/// are negative bands and 248–255 are positive bands.
	/// </summary>
	private const Int16 MaxCode = 255;
	private const Int16 PositiveBase = 248;
	private const Int16 NegativeMax = 247;
	private const Int16 NegativeBase = 239;
	private const Int16 CodeRange = 238;
	public static Byte[] ReencodeFontProgram(Byte[] A_0, Byte[] A_1, Byte[] A_2) {
		const int stringKey = 16;
		using (MemoryStream input = new MemoryStream(A_0)) {
			ObjectReader reader = new ObjectReader(input);
			reader.gvg();
			// The reads must keep this order, because the dequantization table is built from the
			// character map and the metrics read before it.
			reader.gvc(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			TableDirectory directory = TableDirectory.vac(reader.gvc());
			reader.gvc(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			GlyphMetrics metrics = new GlyphMetrics(reader.gvc());
			reader.gvc(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			CharacterMap characterMap = new CharacterMap(reader.gvc());
			reader.gvc(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			DequantizationTable dequantization = new DequantizationTable(reader.gvc(), characterMap.xxi, metrics.adty);
			FontWriter writer = new FontWriter(reader.gve().lzh);
			foreach (NameEntry entry in reader.gvf().GetValueList()) {
				String tableName = entry.xyf;
				if (tableName != null) {
					// The name-to-kind lookup is built once and cached in a shared static, so
					// later calls skip this block.
					if (GlyphNameMaps.CharCodeMap81 == null) {
						Dictionary<String, Int32> tableKinds = new Dictionary<String, Int32>(6);
						tableKinds.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 0);
						tableKinds.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 1);
						tableKinds.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 2);
						tableKinds.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 3);
						tableKinds.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 4);
						tableKinds.Add(LanvoDex.Actions.PdfNamedAction.b("", stringKey), 5);
						GlyphNameMaps.CharCodeMap81 = tableKinds;
					}
					Int32 tableKind;
					if (GlyphNameMaps.CharCodeMap81.TryGetValue(tableName, out tableKind)) {
						// Kinds 0–2 are decoded, kind 4 is written by GlyphSubsetter itself, and
						// kinds 3 and 5 are omitted from the output.
						switch (tableKind) {
							case 0:
								writer.aaox(entry.xyf, ReencodeQuantizedTable(reader.gvh(entry.xyf), metrics.adty, directory.uzw,
									dequantization));
								continue;
							case 1:
								writer.aaox(entry.xyf, ReencodeContourTable(reader.gvh(entry.xyf)));
								continue;
							case 2:
								writer.aaox(entry.xyf, ReencodeDeltaTable(reader.gvh(entry.xyf)));
								continue;
							case 3:
								continue;
							case 4:
								GlyphSubsetter.ouy(writer, reader.gvh(entry.xyf), A_1, A_2, directory);
								continue;
							case 5:
								continue;
						}
					}
				}
				// Null or unrecognised names fall through here and are copied byte for byte.
				writer.aaox(entry.xyf, reader.gvh(entry.xyf));
			}
			// The directory's bytes are written after every entry has been handled.
			writer.aaox(LanvoDex.Actions.PdfNamedAction.b("", stringKey), directory.guy());
			return writer.aaox();
		}
	}
	private static Byte[] ReencodeDeltaTable(Byte[] A_0) {
		using (MemoryStream input = new MemoryStream(A_0)) {
			BinaryReaderSource reader = new BinaryReaderSource(input);
			// Each value is written as two bytes, so the output buffer starts at count*2.
			UInt16 count = reader.qio();
			using (MemoryStream output = new MemoryStream(count*2)) {
				ByteWriter writer = new ByteWriter(output);
				Int16 previous = 0;
				for (Int32 index = 0; index < count; index++) {
					Int16 code = reader.qir();
					Int32 value;
					// A small code is a direct step, e.g. previous 100 with code 5 gives 105.
					if (code < CodeRange) {
						value = previous + code;
					}
					else if (code < NegativeBase) {
						value = previous + reader.qin();
					}
					else if (code <= NegativeMax) {
						// Negative band, e.g. code 240 followed by 10 gives previous-(238*1+10),
						// which is previous-248.
						value = previous - (CodeRange*(code-NegativeBase) + reader.qir());
					}
					else if (code <= MaxCode) {
						// Positive band, e.g. code 248 followed by 3 gives previous+238+3, which
						// is previous+241.
						value = previous + CodeRange*(code-PositiveBase+1) + reader.qir();
					}
					else {
						value = previous + reader.qin();
					}
					// Results wrap into the Int16 range, e.g. 32770 becomes -32766, so that the
					// cast to Int16 below holds the same value.
					if (value < -32768) {
						value = value+65536;
					}
					else if (value > 32767) {
						value = value-65536;
					}
					writer.qih(value);
					// Each value is predicted from the one written before it.
					previous = (Int16)value;
				}
				return output.ToArray();
			}
		}
	}
	private static Byte[] ReencodeQuantizedTable(Byte[] A_0, UInt16 A_1, UInt16 A_2, DequantizationTable A_3
		) {
		using (MemoryStream input = new MemoryStream(A_0)) {
			BinaryReaderSource reader = new BinaryReaderSource(input);
			UInt16 marker = reader.qio();
			// Marker 65535 means the bytes are not quantized, and they are passed through.
			if (marker != 65535) {
				ItemList items = new ItemList();
				items.wnc = marker;
				items.wnb = A_1;
				UInt16 blockCount = reader.qio();
				items.wmz = reader.qil();
				items.wna = new ChannelBlock[blockCount];
				for (Int32 blockIndex = 0; blockIndex < blockCount; blockIndex++) {
					BytePair pair = BytePair.Read(reader);
					ChannelBlock block = new ChannelBlock();
					block.qfi = pair.Second;
					block.qfj = pair.First;
					block.qfk = new Byte[A_1];
					items.wna[blockIndex] = block;
				}
				ValueReader3 deltas = new ValueReader3(input);
				for (Int32 blockIndex = 0; blockIndex < blockCount; blockIndex++) {
					for (Int32 channel = 0; channel < A_1; channel++) {
						// A rounded qfj*zlt/A_2 kept at 64x precision, e.g. qfj=10, zlt=1000,
						// A_2=1000 gives 640000+500→640, then (640+32)/64=10; A_2 must be nonzero.
						Int32 baseValue = ((64*items.wna[blockIndex].qfj*A_3.ilt(channel).zlt +
							A_2/2)/A_2 + 32)/64;
						Int16 delta = deltas.zlz();
						items.wna[blockIndex].qfk[channel] = (Byte)(baseValue+delta);
					}
				}
				items.RecalculateLength();
				return items.guy();
			}
			else {
				using (MemoryStream output = new MemoryStream()) {
					ByteWriter writer = new ByteWriter(output);
					// The marker is 65535 here, so this writes 0 ahead of the copied body.
					writer.qii(65535 - marker);
					writer.qif(A_0, 2, A_0.Length-2);
					return output.ToArray();
				}
			}
		}
	}
	private static Byte[] ReencodeContourTable(Byte[] A_0) {
		using (MemoryStream input = new MemoryStream(A_0)) {
			BinaryReaderSource reader = new BinaryReaderSource(input);
			using (MemoryStream output = new MemoryStream()) {
				ByteWriter writer = new ByteWriter(output);
				UInt16 marker = reader.qio();
				// Markers 65535 and 65534 are passed through and rewritten as 0 and 1.
				if (marker == 65535 || marker == 65534) {
					writer.qii(65535 - marker);
					writer.qif(A_0, 2, A_0.Length - 2);
					return output.ToArray();
				}
				UInt16 contourCount = reader.qio();
				UInt16 headerCount = reader.qio();
				writer.qii((Int32)marker);
				writer.qii((Int32)contourCount);
				writer.qii((Int32)headerCount);
				// The header of headerCount six-byte records is copied without change.
				writer.qif(reader.qil(headerCount*6));
				for (Int32 contourIndex = 0; contourIndex < contourCount; contourIndex++) {
					// The point position restarts at 8 for every contour and grows by one for each
					// point, plus its delta.
					UInt16 position = 8;
					UInt16 pointCount = reader.qio();
					Int16 slopeX = reader.qin();
					Int16 slopeY = reader.qin();
					ContourList contour = new ContourList();
					contour.zlr = new GlyphPoint[pointCount];
					// The delta reader continues from the stream's current position, after this
					// contour's count and slopes.
					ValueReader3 deltas = new ValueReader3(input);
					for (Int32 pointIndex = 0; pointIndex < pointCount; pointIndex++) {
						contour.zlr[pointIndex] = new GlyphPoint();
						Int16 positionDelta = deltas.zlz();
						Int16 xDelta = deltas.zlz();
						Int16 yDelta = deltas.zlz();
						contour.zlr[pointIndex].kih = (UInt16)(position+positionDelta);
						// Predicts the coordinate from the position, rounded over 2048, e.g.
						// position 8 and slope 512 give (4096+1024)/2048=2.
						Int32 predictedX = (contour.zlr[pointIndex].kih*slopeX+1024)/2048;
						// The sum is negated before the division, so position 8 with slope 512
						// gives -2.
						Int32 predictedY = -(contour.zlr[pointIndex].kih*slopeY+1024)/2048;
						contour.zlr[pointIndex].kif = (Int16)(predictedX+xDelta);
						contour.zlr[pointIndex].kig = (Int16)(predictedY+yDelta);
						position++;
					}
					contour.zls(writer);
				}
				return output.ToArray();
			}
		}
	}
}
