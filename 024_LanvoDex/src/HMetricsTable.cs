using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Holds an 'hmtx' table: a list of advance width and left side bearing pairs, followed by a plain
/// array of further left side bearings. The pair count comes from asxm().ahbv(). The array length
/// is asxi().amtv() minus that count. ParseTable reads both parts, Serialize writes them back in
/// the same order, and CheckConsistency compares their sizes with those two counts.
/// </summary>
internal class HMetricsTable : TableBase {
	/**
	* The name of this table.
	*/
	public const String TableTag = "hmtx";
	public const String TableTagName = "hmtx";
	private LongHorMetricBag hMetrics;
	private short[] leftSideBearing;

	public HMetricsTable(FontFile3 ttf) : base(ttf) {}
	public HMetricsTable(FontFile raf, uint tag, uint checksum, uint offSet) : base(raf, tag, checksum, offSet) {}

	public LongHorMetricBag Metrics {
		get {
			iwj();
			return hMetrics;
		}
	}

	public short[] LeftSideBearings {
		get {
			iwj();
			return leftSideBearing;
		}
	}

	internal override void ReadFrom(BinaryStream raf) {
		base.iwg(raf);
	}

	protected override void ParseTable(BinaryStream raf) {
		base.__n8b940be7fb78aaa6b6567dd7(raf);
		// When iwf() is true, the table starts with no metrics and an empty bearing array instead
		// of reading the stream.
		if (iwf()) {
			hMetrics = new LongHorMetricBag();
			leftSideBearing = new short[0];
		} else {
			raf.iwt((long)iwh());
			// Example: with ahbv() = 4 and amtv() = 10, four pairs are read and then six single
			// bearings.
			Int32 hMetricsSize = iwd().asxm().ahbv();

			hMetrics = new LongHorMetricBag(hMetricsSize);
			for (int i = 0; i < hMetricsSize; ++i) {
				hMetrics.Add(new LongHorMetric(raf.ixf(), raf.ixb()));
			}
			Int32 leftSideBearingSize = iwd().asxi().amtv() - iwd().asxm().ahbv();
			// A negative remainder ends parsing with leftSideBearing never assigned, and
			// CheckConsistency then returns false.
			if (leftSideBearingSize < 0) {
				return;
			}
			leftSideBearing = new short[leftSideBearingSize];
			for (int i = 0; i < leftSideBearingSize; ++i) {
				// If iws() reports the end of the stream, the remaining slots keep their default
				// of 0.
				if (raf.iws()) {
					return;
				}
				leftSideBearing[i] = raf.iwz();
			}
		}
	}

	internal override void Serialize(out byte[] result, out UInt32 checkElem, out UInt32 sizeElem) {
		// When iwf() is false, the base class produces the output. Otherwise the bytes are rebuilt
		// from the fields, with each pair's width and bearing first and then every single bearing,
		// through the big-endian writer.
		if (!iwf()) {
			base.iwg(out result, out checkElem, out sizeElem);
			return;
		}
		MemoryStream stream = new MemoryStream();
		try {
			BigEndianWriter writer = new BigEndianWriter(stream, true);

			for (int k = 0; k < hMetrics.Count; ++k) {
				LongHorMetric hm = hMetrics[k];
				writer.lqp(hm.AdvanceWidth);
				writer.lqp(hm.LeftSideBearing);
			}

			for (int k = 0; k < leftSideBearing.Length; ++k) {
				short lsb = leftSideBearing[k];
				writer.lqn(lsb);
			}
			iwg(writer, stream, out result, out checkElem, out sizeElem);
		} finally {
			if (stream != null) {
				stream.Dispose();
			}
		}
	}

	internal override bool CheckConsistency() {
		// hMetrics is read without a null check, so the table must have been parsed first.
		return hMetrics.Count == iwd().asxm().ahbv() && leftSideBearing != null && leftSideBearing.Length == iwd().asxi().amtv() - iwd().asxm().ahbv();
	}

	/**
	 * One entry of the hMetrics array: advance width and left side bearing.
	 */
	public struct LongHorMetric {
		public ushort AdvanceWidth;
		public short LeftSideBearing;

		public LongHorMetric(ushort advanceWidth, short leftSideBearing) {
			this.LeftSideBearing = leftSideBearing;
			this.AdvanceWidth = advanceWidth;
		}
	}

	/**
	 * List of the entries of the hMetrics array.
	 */
	internal class LongHorMetricBag {
		private List<LongHorMetric> ltm;

		/// <summary>
		/// The list capacity is preset to the expected pair count, so adding the pairs does not
		/// grow the list.
		/// </summary>
		public LongHorMetricBag(int hMetricsSize) {
			ltm = new List<LongHorMetric>(hMetricsSize);
		}
		public LongHorMetricBag() {
			ltm = new List<LongHorMetric>();
		}

		public int Count {
			get { return ltm.Count; }
		}

		public LongHorMetric this[int index] {
			get { return ltm[index]; }
			set { ltm[index] = value; }
		}

		public void Add(LongHorMetric lhm) {
			ltm.Add(lhm);
		}
	}
}
