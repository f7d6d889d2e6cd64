/*
 * Record made of two length-prefixed sub-records, always read and written first then second, so
 * the byte order of the pair is fixed.
 */
using System.IO;

internal class SectionPair : BinaryRecord {
	public LengthPrefixedRecord2 First {
		get {
			return first;
		}
		set {
			first = value;
		}
	}

	public LengthPrefixedRecord2 Second {
		get {
			return second;
		}
		set {
			second = value;
		}
	}

	protected override void ReadContent(BinaryReader reader) {
        first.Load(reader);
        second.Load(reader);
	}

	protected override void WriteContent(BinaryWriter writer) {
        first.Save(writer);
        second.Save(writer);
	}

	private LengthPrefixedRecord2 first = new LengthPrefixedRecord2();

	private LengthPrefixedRecord2 second = new LengthPrefixedRecord2();
}
