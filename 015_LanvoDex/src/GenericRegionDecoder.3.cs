/*
 * Decodes a JBIG2 generic region segment: reads its 16-bit flags, any template pixel offsets and
 * the data length, then builds a BitmapBuffer2 from them. Depending on useMmr, the bitmap is
 * stored as a new element or combined into the page bitmap found through gdt.hlc().
 */
using LanvoDex.General.Render.Decode.JBIG2;

internal partial class GenericRegionDecoder : RegionDecoderBase {
	public GenericRegionDecoder(PdfDocumentReader2 reader, bool mmr) : base(reader) {
		regionFlags = new GenericRegionFlags();
		useMmr = mmr;
	}

	public override void __n5feceb66ffc86f38d952786c() {
		int stringKey = 17;
		base.__n5feceb66ffc86f38d952786c();
		ReadFlags();
		bool mmrEncoded = (regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0);
		int template = regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
		short[] atX = new short[4];
		short[] atY = new short[4];
		// Template 0 reads four offset pairs and every other template reads one; MMR data reads
		// none.
		if (mmrEncoded == false) {
			if (template == 0) {
				atX[0] = gea();
				atY[0] = gea();
				atX[1] = gea();
				atY[1] = gea();
				atX[2] = gea();
				atY[2] = gea();
				atX[3] = gea();
				atY[3] = gea();
			} else {
				atX[0] = gea();
				atY[0] = gea();
			}
			gdv.qtw(template, (DecoderState) null);
			gdv.qtx();
		}
		bool typicalPrediction = (regionFlags.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)) != 0);
		int dataLength = gdt.hkx();
		// A length of -1 is measured by reading until firstMarker is directly followed by
		// secondMarker. A match on the 50th read gives dataLength 48 and WriteInt(-50).
		if (dataLength == -1) {
			oel = true;
			short firstMarker;
			short secondMarker;
			if (mmrEncoded == false) {
				firstMarker = 255;
				secondMarker = 172;
			} else {
				firstMarker = 0;
				secondMarker = 0;
			}
			int bytesRead = 0;
			short current;
			do {
				do {
					current = gdx.ReadShort();
					bytesRead += 1;
				} while (current != firstMarker);
				current = gdx.ReadShort();
				bytesRead += 1;
			} while (current != secondMarker);
			dataLength = bytesRead - 2;
			gdx.WriteInt(-bytesRead);
		}
		BitmapBuffer2 bitmap = new BitmapBuffer2(jqy, jqz, gdv, gdu, gdw);
		bitmap.zur(0);
		int mmrLength;
		if (mmrEncoded == true) {
			mmrLength = 0;
		} else {
			// Without MMR the last argument is the data length less 18; with MMR it is 0.
			mmrLength = dataLength - 18;
		}
		bitmap.zur(mmrEncoded, template, typicalPrediction, false, (BitmapBuffer2) null, atX, atY, mmrLength);
		if (useMmr == false) {
			bitmap.zup = gdt.hkw();
			gdx.AddElement(bitmap);
		} else {
			ChainFactory page = gdx.FindObjectNode(gdt.hlc());
			BitmapBuffer2 pageBitmap = page.ldy();
			int combinationOperator = jrc.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
			// When page.ldz() is -1 and jrb + jqz exceeds pageBitmap.zur(), the page bitmap is
			// grown to jrb + jqz before combining.
			if (page.ldz() == -1 && jrb + jqz > pageBitmap.zur()) {
				pageBitmap.zuq(jrb + jqz, page.ldx().GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", stringKey)));
			}
			pageBitmap.zur(bitmap, jra, jrb, (long) combinationOperator);
		}
		// oel is set to true by the unknown-length path above, which leads to the final
		// WriteInt(4).
		if (oel == true) {
			gdx.WriteInt(4);
		}
	}
	
	private void ReadFlags() {
		short flags = gdx.ReadShort();
		regionFlags.setFlags(flags);
	}
}
