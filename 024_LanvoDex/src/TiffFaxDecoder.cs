internal partial class TiffFaxDecoder : FaxDecoderBase {

	/// <summary>
	/// Returns how many consecutive 1 bits start at bit index start, never more than end - start;
	/// bits are read from the most significant bit of each byte, so start = 11 means byte offset +
	/// 1 with shift 3.
	/// </summary>
	private static int FindOneSpan(byte[] data, int offset, int start, int end) {
		int pos = offset + (start >> 3);
		int shift = start & 7;
		int span = 0;
		int bits = end - start;
		// A leading partial byte is shifted so that bit start becomes the top bit; the value uao
		// gives for it is then capped to the bits left in that byte and to the bits requested.
		if (bits > 0 && shift != 0) {
			span = uao[(data[pos] << shift) & 0xff];
			if (span > 8 - shift) {
				span = 8 - shift;
			}
			if (span > bits) {
				span = bits;
			}
			// If the run stops inside this byte, it cannot continue into the next one, so the
			// count is final.
			if (shift + span < 8) {
				return span;
			}
			bits -= span;
			pos++;
		}
		// Long ranges are first stepped one byte at a time until the helper accepts pos, and then
		// four 0xff bytes at a time; the first byte that is not 0xff ends the run with its own uao
		// value added.
		if (bits >= 64) {
			while (!__n670671cd97404156226e5079(pos)) {
				if (data[pos] != 0xff) {
					return span + uao[data[pos]];
				}
				span += 8;
				bits -= 8;
				pos++;
			}
			while (bits >= 32) {
				bool allSet = true;
				for (int i = 0; i < 4; i++) {
					if (data[pos + i] != 0xff) {
						allSet = false;
						break;
					}
				}
				if (!allSet) {
					break;
				}
				span += 32;
				bits -= 32;
				pos += 4;
			}
		}
		while (bits >= 8) {
			if (data[pos] != 0xff) {
				return span + uao[data[pos]];
			}
			span += 8;
			bits -= 8;
			pos++;
		}
		// The last partial byte is capped to the remaining bits so the run never passes end.
		if (bits > 0) {
			int run = uao[data[pos]];
			span += run > bits ? bits : run;
		}
		return span;
	}

	/// <summary>
	/// Gives the absolute bit position where the run that starts at start ends: a run of 1 bits
	/// when color is nonzero, otherwise whatever the other helper counts.
	/// </summary>
	private static int FindDifference(byte[] data, int offset, int start, int end, int color) {
		if (color != 0) {
			return start + FindOneSpan(data, offset, start, end);
		}
		return start + __nf5ca38f748a1d6eaf726b8a4(data, offset, start, end);
	}

	/// <summary>
	/// When start is already at or past end, no bits are scanned and end is returned.
	/// </summary>
	private static int FindDifferenceBounded(byte[] data, int offset, int start, int end, int color) {
		if (start < end) {
			return FindDifference(data, offset, start, end, color);
		}
		return end;
	}

	private bool IsEndOfData() {
		return (cex.edc >= cex.edd);
	}

	/// <summary>
	/// Peeks at the low count bits of tzl without consuming them; ClearBits consumes by shifting
	/// right, so input bits come out lowest bit first.
	/// </summary>
	private int GetBits(int count) {
		return tzl & ((1 << count) - 1);
	}

	private void ClearBits(int count) {
		tzm -= count;
		tzl >>= count;
	}

	/// <summary>
	/// Adds at most one input byte, run through tzk, above the tzm bits already held. At end of
	/// data with some bits left, tzm is raised to count so the caller goes on with what tzl holds;
	/// it fails only when no bits remain.
	/// </summary>
	private bool NeedBits8(int count) {
		if (tzm < count) {
			if (IsEndOfData()) {
				if (tzm == 0) {
					return false;
				}
				tzm = count;
			} else {
				tzl |= tzk[cex.eda[cex.edc]] << tzm;
				cex.edc++;
				tzm += 8;
			}
		}
		return true;
	}

	/// <summary>
	/// Like NeedBits8 but may load two bytes, so it can cover counts of up to 16 when tzm starts
	/// below 8.
	/// </summary>
	private bool NeedBits16(int count) {
		if (tzm < count) {
			if (IsEndOfData()) {
				if (tzm == 0) {
					return false;
				}
				tzm = count;
			} else {
				tzl |= tzk[cex.eda[cex.edc]] << tzm;
				cex.edc++;
				tzm += 8;
				if (tzm < count) {
					if (IsEndOfData()) {
						tzm = count;
					} else {
						tzl |= tzk[cex.eda[cex.edc]] << tzm;
						cex.edc++;
						tzm += 8;
					}
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Peeks bitCount bits and looks them up in uae, then consumes only entry.ubi bits, so a code
	/// shorter than the peek leaves the rest in tzl.
	/// </summary>
	private bool LookupCode(out CodeEntry entry, int bitCount) {
		if (!NeedBits8(bitCount))
		{
			entry = default(CodeEntry);
		return false;
		}
		entry = CodeEntry.ubk(uae, GetBits(bitCount));
		ClearBits((int)entry.ubi);
		return true;
	}

	/// <summary>
	/// Chooses uag for black and uaf for white, then consumes the same way as the other overload.
	/// </summary>
	private bool LookupCode(out CodeEntry entry, int bitCount, bool black) {
		if (!NeedBits16(bitCount))
		{
			entry = default(CodeEntry);
		return false;
		} else if (black) {
			entry = CodeEntry.ubk(uag, GetBits(bitCount));
		} else {
			entry = CodeEntry.ubk(uaf, GetBits(bitCount));
		}
		ClearBits((int)entry.ubi);
		return true;
	}

	/// <summary>
	/// When tzn is 0, slides one bit at a time until the next 11 bits are all zero. Whole zero
	/// bytes are then skipped, and then zero bits up to and including the first 1 bit, which leaves
	/// the reader just past the line marker.
	/// </summary>
	private bool SynchronizeEndOfLine() {
		if (tzn == 0) {
			for (;;) {
				if (!NeedBits16(11)) {
					return false;
				}
				if (GetBits(11) == 0) {
					break;
				}
				ClearBits(1);
			}
		}
		for (;;) {
			if (!NeedBits8(8)) {
				return false;
			}
			if (GetBits(8) != 0) {
				break;
			}
			ClearBits(8);
		}
		// This loop stops within 8 steps because the check above found a 1 among the low 8 bits.
		while (GetBits(1) == 0) {
			ClearBits(1);
		}
		ClearBits(1);
		tzn = 0;
		return true;
	}

	private bool SetupState() {
		// Only a zdc value of 1 is accepted; any other value is reported and setup fails.
		if (cex.ect.zdc != 1) {
			ErrorReporter.eeq(cex, cex.ede, cex.ecp,
				LanvoDex.Annotations.Pdf3DActivation.b("CStqHiwEaUtQvXpMvLhL", 9), new object[0]);
			return false;
		}
		int rowBytes;
		int rowPixels;
		if (cex.efj()) {
			rowBytes = cex.efk();
			rowPixels = cex.ect.zcy;
		} else {
			rowBytes = cex.efd();
			rowPixels = cex.ect.zcv;
		}
		tzh = rowBytes;
		tzi = rowPixels;
		bool needsReferenceLine;
		// A reference line is needed when the Group 3 options ask for 2D coding or the compression
		// is CCITTFAX4.
		if ((tys & LanvoDex.General.Render.Decode.Tiff.Enums.Group3Opt.ENCODING2D) != 0) {
			needsReferenceLine = true;
		} else {
			needsReferenceLine = cex.ect.zde == LanvoDex.General.Render.Decode.Tiff.Enums.Compression.CCITTFAX4;
		}
		tzo = null;
		int runCount = ErrorReporter.eeq(rowPixels, 32);
		if (needsReferenceLine) {
			// The count is doubled in a long so that an overflow can be reported instead of
			// wrapping.
			long doubled = runCount * 2L;
			if (doubled > int.MaxValue) {
				ErrorReporter.eeq(cex, cex.ede, cex.ecp,
					LanvoDex.Annotations.Pdf3DActivation.b("", 9), new object[] { rowPixels });
				return false;
			}
			runCount = (int)doubled;
		}
		if (runCount == 0 || runCount * 2L > int.MaxValue) {
			ErrorReporter.eeq(cex, cex.ede, cex.ecp,
				LanvoDex.Annotations.Pdf3DActivation.b("CStqHiwEaUtQvXpMvLhL", 9), new object[] { rowPixels });
			return false;
		}
		// tzo holds two halves of runCount entries each; tzq marks the current half, and tzp marks
		// the reference half, or is -1 when no reference line is kept.
		tzo = new int[2 * runCount];
		tzq = 0;
		if (needsReferenceLine) {
			tzp = runCount;
		} else {
			tzp = -1;
		}
		if (cex.ect.zde == LanvoDex.General.Render.Decode.Tiff.Enums.Compression.CCITTFAX3 && uar()) {
			tzj = Decoder.useFax3_2DDecoder;
		}
		if (needsReferenceLine) {
			// The reference line gets one byte more than a row.
			tzy = new byte[rowBytes + 1];
		} else {
			tzy = null;
		}
		return true;
	}

	private void ReportUnexpectedCode(string module) {
		ErrorReporter.eeq(cex, cex.ede, module,
			LanvoDex.Annotations.Pdf3DActivation.b("", 1),
			new object[] { cex.ecp, uab, cex.efj() ? LanvoDex.Annotations.Pdf3DActivation.b("", 1) : LanvoDex.Annotations.Pdf3DActivation.b("", 1), cex.efj() ? cex.ecw : cex.ecv,
			tzr });
	}

	private void ReportExtension(string module) {
		ErrorReporter.eeq(cex, cex.ede, module,
			LanvoDex.Annotations.Pdf3DActivation.b("", 9),
			new object[] { cex.ecp, uab, cex.efj() ? LanvoDex.Annotations.Pdf3DActivation.b("", 9) : LanvoDex.Annotations.Pdf3DActivation.b("", 9), cex.efj() ? cex.ecw : cex.ecv,
			tzr });
	}

	/// <summary>
	/// The message depends on whether tzr fell short of the row width tzi or went past it.
	/// </summary>
	private void ReportBadLength(string module) {
		ErrorReporter.eep(cex, cex.ede, module, LanvoDex.Annotations.Pdf3DActivation.b("", 13),
			new object[] { cex.ecp, tzr < tzi ? LanvoDex.Annotations.Pdf3DActivation.b("", 13) : LanvoDex.Annotations.Pdf3DActivation.b("", 13), uab, cex.efj() ? LanvoDex.Annotations.Pdf3DActivation.b("", 13) : LanvoDex.Annotations.Pdf3DActivation.b("", 13), cex.efj() ? cex.ecw : cex.ecv,
			tzr, tzi });
	}

	private void ReportPrematureEnd(string module) {
		ErrorReporter.eep(cex, cex.ede, module, LanvoDex.Annotations.Pdf3DActivation.b("", 17),
			new object[] { cex.ecp, uab, cex.efj() ? LanvoDex.Annotations.Pdf3DActivation.b("", 17) : LanvoDex.Annotations.Pdf3DActivation.b("", 17), cex.efj() ? cex.ecw : cex.ecv,
			tzr });
	}

	/// <summary>
	/// Each row first syncs on its line marker and is then decoded. rowCallback runs even when a
	/// step fails, so the part of the row already decoded is still written out.
	/// </summary>
	private bool DecodeOneDimensional(byte[] buffer, int offset, int count) {
		tzt = tzq;
		while (count > 0) {
			tzr = 0;
			tzs = 0;
			tzu = tzt;
			if (!SynchronizeEndOfLine())
			{
				__n6f4b6612125fb3a0daecd279(LanvoDex.Annotations.Pdf3DActivation.b("", 17));
				rowCallback(buffer, offset, tzo, tzt, tzu, tzi);
				return false;
			}
			if (!this.__n9400f1b21cb527d7fa3d3eab(LanvoDex.Annotations.Pdf3DActivation.b("", 17)))
			{
				rowCallback(buffer, offset, tzo, tzt, tzu, tzi);
				return false;
			}
			rowCallback(buffer, offset, tzo, tzt, tzu, tzi);
			// Each row takes tzh bytes of output; if count is not a multiple of tzh, the last step
			// makes it negative and the loop ends.
			offset += tzh;
			count -= tzh;
			uab++;
		}
		return true;
	}

	private bool DecodeTwoDimensional(byte[] buffer, int offset, int count) {
		while (count > 0) {
			tzr = 0;
			tzs = 0;
			tzu = tzq;
			tzt = tzq;
			bool endOfData = false;
			if (!SynchronizeEndOfLine()) {
				endOfData = true;
			}
			if (!endOfData && !NeedBits8(1)) {
				endOfData = true;
			}
			if (endOfData) {
				__n6f4b6612125fb3a0daecd279(LanvoDex.Annotations.Pdf3DActivation.b("", 2));
				rowCallback(buffer, offset, tzo, tzt, tzu, tzi);
				return false;
			}
			// One tag bit follows the marker: 0 decodes the row against the reference runs,
			// starting at tzo[tzp], and 1 decodes it without them.
			int mode = GetBits(1);
			ClearBits(1);
			tzv = tzp;
			int referenceRun = tzo[tzv];
			tzv++;
			bool decoded;
			if (mode == 0) {
				decoded = this.__n9400f1b21cb527d7fa3d3eab(LanvoDex.Annotations.Pdf3DActivation.b("", 2), referenceRun);
			} else {
				decoded = this.__n9400f1b21cb527d7fa3d3eab(LanvoDex.Annotations.Pdf3DActivation.b("", 2));
			}
			if (!decoded) {
				rowCallback(buffer, offset, tzo, tzt, tzu, tzi);
				return false;
			}
			rowCallback(buffer, offset, tzo, tzt, tzu, tzi);
			this.__n9400f1b21cb527d7fa3d3eab(0);
			// tzq and tzp are passed by reference, so the helper may reassign them before the next
			// row.
			__n9400f1b21cb527d7fa3d3eab(ref tzq, ref tzp);
			offset += tzh;
			count -= tzh;
			uab++;
		}
		return true;
	}

	/// <summary>
	/// Walks uac from bit offset uad, emitting runs that alternate between 0 bits and 1 bits across
	/// tzi pixels; the first run may have length 0 when the row starts with a 1 bit.
	/// </summary>
	private bool EncodeOneDimensionalRow() {
		int position = 0;
		for (;;) {
			int span = __nf5ca38f748a1d6eaf726b8a4(uac, uad, position, tzi);
			this.__n9400f1b21cb527d7fa3d3eab(span, false);
			position += span;
			if (position >= tzi) {
				break;
			}
			span = FindOneSpan(uac, uad, position, tzi);
			this.__n9400f1b21cb527d7fa3d3eab(span, true);
			position += span;
			if (position >= tzi) {
				break;
			}
		}
		// With byte or word alignment set, ubc runs when tzm is not 8, and with word alignment it
		// runs again when uas rejects the write index cex.edc.
		if ((tyr & (LanvoDex.General.Render.Decode.Tiff.Enums.FaxMode.BYTEALIGN | LanvoDex.General.Render.Decode.Tiff.Enums.FaxMode.WORDALIGN)) != 0) {
			if (tzm != 8) {
				ubc();
			}
			if ((tyr & LanvoDex.General.Render.Decode.Tiff.Enums.FaxMode.WORDALIGN) != 0 && !uas(cex.edc)) {
				ubc();
			}
		}
		return true;
	}
}
