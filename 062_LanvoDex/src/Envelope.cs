/*
 * Record laid out as a shape header, a 16-bit code, an item list and a section pair, read and
 * written in that order.
 */
using System.IO;

internal class Envelope : BinaryRecord {
	public ItemListRecord Header {
		get {
			return header;
		}
		set {
			header = value;
		}
	}

	internal ShapeHeader Trailer {
		get {
			return trailer;
		}
		set {
			trailer = value;
		}
	}

	internal short Code {
		get {
			return code;
		}
		set {
			code = value;
		}
	}

	protected override void ReadContent(BinaryReader reader) {
        Trailer.Load(reader);
        Code = reader.ReadInt16();
        // The trailer's Level is copied into the header before the header loads, so the header's
        // parse can depend on it; writing does not copy it back.
        header.Level = Trailer.Level;
        header.Load(reader);
        sections.Load(reader);
	}

	protected override void WriteContent(BinaryWriter writer) {
        Trailer.Save(writer);
        writer.Write(code);
        header.Save(writer);
        sections.Save(writer);
	}

	private ShapeHeader trailer = new ShapeHeader();

	private ItemListRecord header = new ItemListRecord();

	private SectionPair sections = new SectionPair();

	private short code;
}
