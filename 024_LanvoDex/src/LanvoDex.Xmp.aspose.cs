internal partial class CompositeRecord : RecordBase {
	internal NestedRecord FirstSection {
		get { return agvp; }
		set { agvp = value; }
	}
	internal NestedRecord SecondSection {
		get { return agvq; }
		set { agvq = value; }
	}
	internal NestedRecord ThirdSection {
		get { return agvr; }
		set { agvr = value; }
	}
	internal NestedRecord FourthSection {
		get { return agvs; }
		set { agvs = value; }
	}
	internal NestedRecord FifthSection {
		get { return agvt; }
		set { agvt = value; }
	}
	internal NestedRecord SixthSection {
		get { return agvu; }
		set { agvu = value; }
	}
	/// <summary>
	/// Reads a 24 marker, then the six sections in a fixed order. That order must match
	/// WriteContent, or each section would read bytes that belong to another.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader) {
		// Any other leading value throws before any section is read, so the sections keep their
		// earlier contents.
		if (BinaryHelper.hry(reader) != 24) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 9));
		}
		FirstSection.__n5feceb66ffc86f38d952786c(reader);
		SecondSection.__n5feceb66ffc86f38d952786c(reader);
		ThirdSection.__n5feceb66ffc86f38d952786c(reader);
		FourthSection.__n5feceb66ffc86f38d952786c(reader);
		FifthSection.__n5feceb66ffc86f38d952786c(reader);
		SixthSection.__n5feceb66ffc86f38d952786c(reader);
	}
	/// <summary>
	/// Writes the same 24 marker that ReadContent checks, then the six sections in the order
	/// ReadContent reads them.
	/// </summary>
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		BinaryHelper.hry(writer, (short)24);
		FirstSection.__n06de973bb45531d52cdbd483(writer);
		SecondSection.__n06de973bb45531d52cdbd483(writer);
		ThirdSection.__n06de973bb45531d52cdbd483(writer);
		FourthSection.__n06de973bb45531d52cdbd483(writer);
		FifthSection.__n06de973bb45531d52cdbd483(writer);
		SixthSection.__n06de973bb45531d52cdbd483(writer);
	}
	/// <summary>
	/// All six sections are created here, so ReadContent and WriteContent can call into them
	/// without a null check. They fail only if a setter has assigned null.
	/// </summary>
	public CompositeRecord() {
		agvp = new NestedRecord();
		agvq = new NestedRecord();
		agvr = new NestedRecord();
		agvs = new NestedRecord();
		agvt = new NestedRecord();
		agvu = new NestedRecord();
	}
}
internal partial class ScalarRecord : RecordBase {
	internal int Flags {
		get { return agwb; }
		set { agwb = value; }
	}
	/// <summary>
	/// Reads five values and keeps only the second one, as Flags. The other four must be 0, 64, 0
	/// and 10, in that order, or the read throws.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader) {
		if (BinaryHelper.hsa(reader) != 0) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		agwb = BinaryHelper.hsa(reader);
		if (BinaryHelper.hsa(reader) != 64) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		if (BinaryHelper.hsa(reader) != 0) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
		if (BinaryHelper.hsa(reader) != 10) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 17));
		}
	}
	/// <summary>
	/// Writes the fixed values 0, 64, 0 and 10 around Flags. These are the values ReadContent
	/// requires, so the record keeps the same five-value layout.
	/// </summary>
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		BinaryHelper.hry(writer, 0);
		BinaryHelper.hry(writer, agwb);
		BinaryHelper.hry(writer, 64);
		BinaryHelper.hry(writer, 0);
		BinaryHelper.hry(writer, 10);
	}
	public ScalarRecord() {
	}
}
internal partial class MetricsRecord : RecordBase {
	internal ushort Tag {
		get { return agwd; }
		set { agwd = value; }
	}
	/// <summary>
	/// Size has no setter; only ReadContent assigns its field. A new record that was never read
	/// writes 0 here, the default of ushort.
	/// </summary>
	internal ushort Size {
		get { return agwe; }
	}
	internal ushort Code {
		get { return agwf; }
		set { agwf = value; }
	}
	internal short Offset {
		get { return agwg; }
		set { agwg = value; }
	}
	internal short Extent {
		get { return agwh; }
		set { agwh = value; }
	}
	internal short Delta {
		get { return agwi; }
		set { agwi = value; }
	}
	/// <summary>
	/// Reads nine 16-bit values. The third, fifth and sixth are read only to advance the stream and
	/// are thrown away.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader) {
		Tag = reader.ReadUInt16();
		agwe = reader.ReadUInt16();
		reader.ReadUInt16();
		Code = reader.ReadUInt16();
		reader.ReadUInt16();
		reader.ReadUInt16();
		Offset = reader.ReadInt16();
		Extent = reader.ReadInt16();
		Delta = reader.ReadInt16();
	}
	/// <summary>
	/// The three slots that ReadContent discards are written as the constants 1, 15 and 0. Whatever
	/// was read in those slots is not carried over.
	/// </summary>
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		writer.Write(Tag);
		writer.Write(Size);
		writer.Write((short)1);
		writer.Write(Code);
		writer.Write((ushort)15);
		writer.Write((ushort)0);
		writer.Write(Offset);
		writer.Write(Extent);
		writer.Write(Delta);
	}
	public MetricsRecord() {
	}
}
internal partial class QuadRecord : RecordBase {
	internal int FirstValue {
		get { return agwp; }
		set { agwp = value; }
	}
	internal int SecondValue {
		get { return agwq; }
		set { agwq = value; }
	}
	internal int ThirdValue {
		get { return agwr; }
		set { agwr = value; }
	}
	internal int FourthValue {
		get { return agws; }
		set { agws = value; }
	}
	/// <summary>
	/// In the stream the order is Second, Fourth, Third, First, not the order the property names
	/// suggest. WriteContent uses the same order, so a read followed by a write keeps each value in
	/// its own slot.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader) {
		SecondValue = reader.ReadInt32();
		FourthValue = reader.ReadInt32();
		ThirdValue = reader.ReadInt32();
		FirstValue = reader.ReadInt32();
	}
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		writer.Write(SecondValue);
		writer.Write(FourthValue);
		writer.Write(ThirdValue);
		writer.Write(FirstValue);
	}
	public QuadRecord() {
	}
}
internal partial class ContainerRecord : RecordBase {
	public ItemRecord Item {
		get { return agwx; }
		set { agwx = value; }
	}
	public LinkRecord Link {
		get { return agwy; }
		set { agwy = value; }
	}
	public TableRecord Table {
		get { return agwz; }
		set { agwz = value; }
	}
	public GlyphRecord Glyph {
		get { return agxa; }
		set { agxa = value; }
	}
	public StreamRecord Stream {
		get { return agxb; }
		set { agxb = value; }
	}
	public ArrayRecord Arrays {
		get { return agxc; }
		set { agxc = value; }
	}
	public DictionaryRecord Dictionary {
		get { return agxd; }
		set { agxd = value; }
	}
	public NameRecord Name {
		get { return agxe; }
		set { agxe = value; }
	}
	public FontRecord2 Font {
		get { return agxf; }
		set { agxf = value; }
	}
	public ColorRecord Color {
		get { return agxg; }
		set { agxg = value; }
	}
	public ObjectRecord Object {
		get { return agxh; }
		set { agxh = value; }
	}
	public ArrayRecord SecondArrays {
		get { return agxi; }
		set { agxi = value; }
	}
	public DictionaryRecord SecondDictionary {
		get { return agxj; }
		set { agxj = value; }
	}
	/// <summary>
	/// Builds a new template on each call. ReadContent uses it to check the record's header, and
	/// WriteContent uses it to build the Item that is written.
	/// </summary>
	public static StructureTemplate CreateTemplate() {
		StructureTemplate template = new StructureTemplate();
		template.tzu(15);
		template.tzs((short)0);
		template.tzs(61444);
		return template;
	}
	/// <summary>
	/// Item and Table are always read. Each optional record is read only when StructureTemplate.tzr
	/// matches that record's template at the current position. The checks run in a fixed order, so
	/// an optional record that comes out of sequence is not picked up.
	/// </summary>
	protected override void ReadContent(System.IO.BinaryReader reader) {
		if (!StructureTemplate.tzr(CreateTemplate(), reader)) {
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		Item.__n5feceb66ffc86f38d952786c(reader);
		// The constructor leaves Link null, so a new instance is created only when its template
		// matches.
		if (StructureTemplate.tzr(LinkRecord.abwq(), reader)) {
			Link = new LinkRecord();
			Link.__n5feceb66ffc86f38d952786c(reader);
		}
		Table.__n5feceb66ffc86f38d952786c(reader);
		// Whether a Glyph is present depends on two results from the Table that was just read, not
		// on a template check. For that reason Table must be read before this test.
		if (Table.affq() && !Table.affn()) {
			Glyph = new GlyphRecord();
			Glyph.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(StreamRecord.afgd(), reader)) {
			Stream = new StreamRecord();
			Stream.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(ArrayRecord.pkr(), reader)) {
			Arrays = new ArrayRecord();
			Arrays.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(DictionaryRecord.hqv(), reader)) {
			Dictionary = new DictionaryRecord();
			Dictionary.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(NameRecord.uan(), reader)) {
			Name = new NameRecord();
			Name.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(FontRecord2.abxb(), reader)) {
			Font = new FontRecord2();
			Font.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(ColorRecord.adrc(), reader)) {
			Color = new ColorRecord();
			Color.__n5feceb66ffc86f38d952786c(reader);
		}
		if (StructureTemplate.tzr(ObjectRecord.adqz(), reader)) {
			Object = new ObjectRecord();
			Object.__n5feceb66ffc86f38d952786c(reader);
		}
		// This is the same ArrayRecord check as before. The first match fills Arrays, and a later
		// match fills SecondArrays.
		if (StructureTemplate.tzr(ArrayRecord.pkr(), reader)) {
			SecondArrays = new ArrayRecord();
			SecondArrays.__n5feceb66ffc86f38d952786c(reader);
		}
		// As with the arrays, a second DictionaryRecord match goes to SecondDictionary.
		if (StructureTemplate.tzr(DictionaryRecord.hqv(), reader)) {
			SecondDictionary = new DictionaryRecord();
			SecondDictionary.__n5feceb66ffc86f38d952786c(reader);
		}
	}
	/// <summary>
	/// Writes a placeholder Item and then every child. After that it goes back and rewrites the
	/// Item with the measured length.
	/// </summary>
	protected override void WriteContent(System.IO.BinaryWriter writer) {
		// Item is replaced with a fresh one from the template on every write. Any Item that was
		// read earlier is not written back.
		Item = CreateTemplate().tzs();
		long start = writer.BaseStream.Position;
		Item.__n06de973bb45531d52cdbd483(writer);
		// Null optional records are skipped, so they are left out of the output, just as they are
		// when their template does not match on read.
		if (Link != null) {
			Link.__n06de973bb45531d52cdbd483(writer);
		}
		// Table is written with no null check. It relies on the constructor, or the caller, having
		// set it.
		Table.__n06de973bb45531d52cdbd483(writer);
		if (Glyph != null) {
			Glyph.__n06de973bb45531d52cdbd483(writer);
		}
		if (Stream != null) {
			Stream.__n06de973bb45531d52cdbd483(writer);
		}
		if (Arrays != null) {
			Arrays.__n06de973bb45531d52cdbd483(writer);
		}
		if (Dictionary != null) {
			Dictionary.__n06de973bb45531d52cdbd483(writer);
		}
		if (Name != null) {
			Name.__n06de973bb45531d52cdbd483(writer);
		}
		if (Font != null) {
			Font.__n06de973bb45531d52cdbd483(writer);
		}
		if (Color != null) {
			Color.__n06de973bb45531d52cdbd483(writer);
		}
		if (Object != null) {
			Object.__n06de973bb45531d52cdbd483(writer);
		}
		if (SecondArrays != null) {
			SecondArrays.__n06de973bb45531d52cdbd483(writer);
		}
		if (SecondDictionary != null) {
			SecondDictionary.__n06de973bb45531d52cdbd483(writer);
		}
		// Moving back to start needs a seekable stream. For example, start 100 and end 180 give
		// wdt(72): the 80 bytes written minus 8.
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		Item.wdt(end - start - 8L);
		// The Item is rewritten over the placeholder bytes. This assumes its size does not change
		// when the length changes.
		Item.__n06de973bb45531d52cdbd483(writer);
		// Restoring the position at end lets any later writes follow this record instead of
		// overwriting its children.
		writer.BaseStream.Position = end;
	}
	/// <summary>
	/// Only Item and Table are created here, because ReadContent and WriteContent use them without
	/// null checks. The optional records stay null until they are read or assigned.
	/// </summary>
	public ContainerRecord() {
		agwx = new ItemRecord();
		agwz = new TableRecord();
	}
}
