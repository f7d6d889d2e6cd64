/// <summary>
/// Decodes Huffman-coded JPEG data one MCU at a time into coefficient blocks, for scans that carry
/// all 64 coefficients in one pass. It warns through ydx when the scan's four parameters are not 0,
/// 63, 0 and 0. The parameterless overload must run before each scan: it builds the DC and AC
/// tables of every scan component, picks tables for each block and records which coefficients each
/// block keeps. The block overload works on copies of the saved bit state and DC predictors and
/// commits them only if every read succeeds, while ProcessRestart resets the predictors every
/// ydx.icy MCUs.
/// </summary>
internal class ProgressiveScanDecoder : spr5003 {
	private Size2 savedBits;
	private int restartsToGo;
	private PredictorState lastDcValues = new PredictorState();

	private spr5102[] dcTables = new spr5102[4];

	private spr5102[] acTables = new spr5102[4];

	/// <summary>
	/// These per-block arrays hold 10 entries, so ydx.idt must not exceed 10.
	/// </summary>
	private spr5102[] blockDcTables = new spr5102[10];

	private spr5102[] blockAcTables = new spr5102[10];

	private bool[] dcNeeded = new bool[10];
	
	private bool[] acNeeded = new bool[10];

	public ProgressiveScanDecoder(ErrorHandler handler) {
		ydx = handler;
		for (int i = 0; i < 4; i++) {
			dcTables[i] = (acTables[i] = null);
		}
	}
	
	public override void __n5feceb66ffc86f38d952786c() {
		if (ydx.idv != 0 || ydx.idw != 63 || ydx.idy != 0 || ydx.idz != 0) {
			ydx.ibh(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_NOT_SEQUENTIAL);
		}

		for (int l = 0; l < ydx.idp; l++) {
			int num = ydx.idq[l];
			spr10686 comp_info2 = ydx.igh()[num];
			int num3 = comp_info2.zxs();
			int num4 = comp_info2.zya();
			__n5feceb66ffc86f38d952786c(true, num3, ref dcTables[num3]);
			__n5feceb66ffc86f38d952786c(false, num4, ref acTables[num4]);
			lastDcValues.LastDcValues[l] = 0;
		}

		for (int k = 0; k < ydx.idt; k++) {
			int num = ydx.idu[k];
			spr10686 comp_info = ydx.igh()[ydx.idq[num]];
			blockDcTables[k] = dcTables[comp_info.zxs()];
			blockAcTables[k] = acTables[comp_info.zya()];
			// Blocks whose component has zxk clear still have their bits read during decoding but
			// store nothing; AC coefficients are kept only when zxh exceeds 1.
			if (comp_info.zxk) {
				dcNeeded[k] = true;
				acNeeded[k] = comp_info.zxh > 1;
			}
			else {
				bool[] array = dcNeeded;
				int num2 = k;
				bool flag = (acNeeded[k] = false);
				array[num2] = flag;
			}
		}

		savedBits.aoad = 0;
		savedBits.Height = 0;
		ydy = false;
		restartsToGo = ydx.icy;
	}
	
	public override bool __n5feceb66ffc86f38d952786c(spr2020[] blocks) {
		if (ydx.icy != 0 && restartsToGo == 0) {
			if (!ProcessRestart()) {
				return false;
			}
		}

		if (!ydy) {
			int bitBuffer;
			int bitsLeft;
			GridCell br = default(GridCell);
			__n5feceb66ffc86f38d952786c(savedBits, out bitBuffer, out bitsLeft, ref br);

			PredictorState state = new PredictorState();
			// A false return leaves savedBits and lastDcValues untouched, so the same MCU can be
			// decoded again from the same position.
			state.CopyFrom(lastDcValues);

			for (int num = 0; num < ydx.idt; num++) {
				int num3;
				if (!spr5003.__n5feceb66ffc86f38d952786c(out num3, ref br, blockDcTables[num], ref bitBuffer, ref bitsLeft)) {
					return false;
				}

				if (num3 != 0) {
					if (!spr5003.__n5feceb66ffc86f38d952786c(ref br, num3, ref bitBuffer, ref bitsLeft)) {
						return false;
					}

					int num5 = spr5003.__n5feceb66ffc86f38d952786c(num3, bitBuffer, ref bitsLeft);
					num3 = spr5003.__n5feceb66ffc86f38d952786c(num5, num3);
				}

				if (dcNeeded[num]) {
					int num2 = ydx.idu[num];
					// The DC value is stored as a difference from the previous block of the same
					// scan component: a previous value of 100 and a difference of -3 store 97 at
					// coefficient 0, and 97 becomes the new predictor.
					num3 += state.LastDcValues[num2];
					state.LastDcValues[num2] = num3;
					blocks[num].zyc(0, (short)num3);
				}

				if (acNeeded[num]) {
					for (int num6 = 1; num6 < 64; num6++) {
						if (!spr5003.__n5feceb66ffc86f38d952786c(out num3, ref br, blockAcTables[num], ref bitBuffer, ref bitsLeft)) {
							return false;
						}

						// The high nibble is a run of positions to skip and the low nibble is the
						// bit count of the next value. For example, 0x23 skips 2 positions and
						// reads 3 bits, 0xF0 advances 16 positions together with the loop's
						// increment, and 0x00 ends the block.
						int num7 = num3 >> 4;
						num3 &= 15;
						if (num3 != 0) {
							num6 += num7;
							if (!spr5003.__n5feceb66ffc86f38d952786c(ref br, num3, ref bitBuffer, ref bitsLeft)) {
								return false;
							}

							int num8 = spr5003.__n5feceb66ffc86f38d952786c(num3, bitBuffer, ref bitsLeft);
							num3 = spr5003.__n5feceb66ffc86f38d952786c(num8, num3);
							// Clamping to 63 keeps an oversized run from indexing past the
							// 64-entry table.
							int index2 = spr3982.vxg[System.Math.Min(num6, 63)];
							blocks[num].zyc(index2, (short)num3);
						}
						else {
							if (num7 != 15) {
								break;
							}
							num6 += 15;
						}
					}
				}
				else {
					// The same symbols are consumed so the bit position stays right, but the value
					// bits are dropped.
					for (int num6 = 1; num6 < 64; num6++) {
						if (!spr5003.__n5feceb66ffc86f38d952786c(out num3, ref br, blockAcTables[num], ref bitBuffer, ref bitsLeft)) {
							return false;
						}

						int num7 = num3 >> 4;
						num3 &= 15;
						if (num3 != 0) {
							num6 += num7;
							if (!spr5003.__n5feceb66ffc86f38d952786c(ref br, num3, ref bitBuffer, ref bitsLeft)) {
								return false;
							}

							spr5003.__n5feceb66ffc86f38d952786c(num3, ref bitsLeft);
						}
						else {
							if (num7 != 15) {
								break;
							}
							num6 += 15;
						}
					}
				}
			}

			spr5003.__n5feceb66ffc86f38d952786c(ref savedBits, bitBuffer, bitsLeft);
			lastDcValues.CopyFrom(state);
		}

		// Counts down even when ydy skips reading, so restart handling stays on schedule.
		restartsToGo--;
		return true;
	}

	private bool ProcessRestart() {
		// Height is divided by 8 before being passed (17 gives 2) and is then zeroed.
		ydx.ieg.apsz(savedBits.Height / 8);
		savedBits.Height = 0;

		if (!ydx.ieg.apsx()) {
			return false;
		}

		for (int i = 0; i < ydx.idp; i++) {
			lastDcValues.LastDcValues[i] = 0;
		}

		restartsToGo = ydx.icy;
		if (ydx.iea == 0) {
			ydy = false;
		}

		return true;
	}

	private class PredictorState {
		public int[] LastDcValues = new int[4];

		public void CopyFrom(PredictorState other) {
			System.Buffer.BlockCopy(other.LastDcValues, 0, LastDcValues, 0, LastDcValues.Length * 4);
		}
	}
}
