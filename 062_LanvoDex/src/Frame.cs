/*
 * Record made of a signature-checked header followed by MruColorRecord segments, with the segment
 * count held in the header's Level. The criteria from CreateSignature both check the header on
 * read and build it on write.
 */
using System;
using System.Collections;
using System.IO;

using LanvoDex.Actions;

internal class Frame : BinaryRecord {
	internal Frame() {
		extent = new RecordEntry();
		segments = new ArrayList();
	}

	internal ArrayList Segments {
		get {
			return segments;
		}
	}

	internal RecordEntry Extent {
		get {
			return extent;
		}
		set {
			extent = value;
		}
	}

	public static MatchCriteria CreateSignature() {
		MatchCriteria criteria = new MatchCriteria();
		criteria.SetShortFlag(0);
		criteria.SetIntId(61722);
		return criteria;
	}

	protected override void ReadContent(BinaryReader reader) {
		// Throws before anything is loaded when the stream does not match the expected signature.
		if (!MatchCriteria.Matches(CreateSignature(), reader)) {
			throw new Exception(PdfNamedAction.DecryptString("", 12));
		}

		Extent.Load(reader);
		int num = (int)Extent.Level;
		for (int i = 0; i < num; i++) {
			MruColorRecord shape = new MruColorRecord();
			shape.Load(reader);
			Segments.Add(shape);
		}
	}

	protected override void WriteContent(BinaryWriter writer) {
		Extent = CreateSignature().BuildEntry();
		Extent.Level = (short)Segments.Count;
		// The header is rebuilt from the signature on every write; for 3 segments Level is 3 and
		// Offset is 12.
		Extent.Offset = (long)(Segments.Count * 4);
		Extent.Save(writer);
		foreach (MruColorRecord shape in Segments) {
			shape.Save(writer);
		}
	}

	private ArrayList segments;

	private RecordEntry extent;
}
