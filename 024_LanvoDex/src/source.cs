using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text.RegularExpressions;

#if LANVODEX_024_UNNAMED_INTERFACES // PackedRecord: a drawing record named by no compiled file, on members held nowhere
internal class PackedRecord : RecordBase {
	internal short Kind { get; set; }

	internal long Value { get; set; }

	internal int Size { get; set; }

	internal short Tag { get; set; }

	protected override void ReadPacked(BinaryReader reader) {
		long packed = BinaryHelper.ReadLong(reader);
		Tag = (short)(packed & 15L);
		Kind = (short)(packed >> 4 & 4095L);
		Size = (int)(packed >> 16);
		Value = BinaryHelper.ReadLong(reader);
	}

	protected override void WritePacked(BinaryWriter writer) {
		long packed = Size << 16 | Kind << 4 | Tag;
		BinaryHelper.Write(writer, packed);
		BinaryHelper.Write(writer, Value);
	}

	public PackedRecord()
		: base() {
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // EntryList2: a drawing record named by no compiled file, on members held nowhere
internal class EntryList2 : RecordBase {
	public ArrayList Entries { get; }

	public EntryList2()
		: base() {
		Entries = new ArrayList();
	}

	protected override void ReadEntries(BinaryReader reader) {
		try {
			while(reader.BaseStream.Position != reader.BaseStream.Length) {
				EntryNode entry = new EntryNode();
				entry.Read(reader);
				Entries.Add(entry);
			}
		}
		catch(Exception) {
		}
	}

	protected override void WriteEntries(BinaryWriter writer) {
		foreach(EntryNode entry in Entries) {
			entry.Write(writer);
		}
	}
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class OptionalPayload : RecordBase {
	internal PropertyList Properties { get; set; }

	protected override void ReadPayload(BinaryReader reader) {
		if(1 != reader.ReadByte()) {
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
		Properties.Read(reader);
	}

	protected override void WritePayload(BinaryWriter writer) {
		if(Properties == null) {
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", 11));
		}
		writer.Write((byte)1);
		Properties.Write(writer);
	}

	public bool TryReadMarker(BinaryReader reader) {
		if(1 != reader.ReadByte()) {
			reader.BaseStream.Position -= 1L;
			return false;
		}
		return true;
	}

	public OptionalPayload()
		: base() {
		Properties = new PropertyList();
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // CountedValue: a drawing record named by no compiled file, on members held nowhere
internal partial class CountedValue : RecordBase {
	internal short Count { get; set; }

	internal short ExtendedCount { get; set; }

	protected override void ReadCounted(BinaryReader reader) {
		Count = BinaryHelper.ReadShort(reader);
		if(Count == 0) {
			ExtendedCount = BinaryHelper.ReadShort(reader);
		}
		stream.Length = (Count != 0) ? (2 * Count - 1) : (2 * ExtendedCount);
		stream.Read(reader);
	}

	protected override void WriteCounted(BinaryWriter writer) {
		Count = (short)(stream.Length / 2 + 1);
		BinaryHelper.Write(writer, Count);
		stream.Write(writer);
	}

	public CountedValue()
		: base() {
		stream = new StructureStream();
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // RecordHeader2: a drawing record named by no compiled file, on members held nowhere
internal partial class RecordHeader2 : RecordBase {
	internal int Size { get; set; }

	protected override void ReadFields(BinaryReader reader) {
		leadingValue = BinaryHelper.ReadInteger(reader);
		Size = reader.ReadInt32();
		trailingValue = BinaryHelper.ReadInteger(reader);
		longValue = BinaryHelper.ReadLong(reader);
	}

	protected override void WriteFields(BinaryWriter writer) {
		BinaryHelper.Write(writer, leadingValue);
		writer.Write(Size);
		BinaryHelper.Write(writer, trailingValue);
		BinaryHelper.Write(writer, longValue);
	}

	public RecordHeader2()
		: base() {
	}
}
#endif

internal class LocatedText : PathElement2 {
	public PointF Location { get; set; }

	public string Text { get; }

	public bool HasPrefix {
		get {
			return Text.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 10));
		}
	}

	public override void Accept(Dispatcher visitor) {
		visitor.Visit(this);
	}

	public LocatedText(PointF location, string text) {
		Location = location;
		Text = Sanitize(text);
	}

	internal static string Sanitize(string text) {
		Regex pattern = new Regex(LanvoDex.Actions.PdfNamedAction.b("", 0));
		return pattern.Replace(text, LanvoDex.Actions.PdfNamedAction.b("", 0));
	}
}

#if LANVODEX_024_UNNAMED_INTERFACES // ClipRegion: named by no compiled file (its namers 024 IBoundedShape and 062 LayoutSlot are under #if); its base BoundedShape means a region-clip base (region, OnChanged, Bounds, GetRegion) held nowhere
internal partial class ClipRegion : BoundedShape {
	public ClipRegion(RectangleF bounds)
		: base(bounds) {
	}

	public void ClearRegion() {
		region = null;
		OnChanged();
	}

	public void Combine(Region other, CombineMode mode) {
		EnsureRegion();
		switch(mode) {
		case CombineMode.Replace:
			region = other;
			break;
		case CombineMode.Intersect:
			region.Intersect(other);
			break;
		case CombineMode.Union:
			region.Union(other);
			break;
		case CombineMode.Xor:
			region.Xor(other);
			break;
		case CombineMode.Exclude:
			region.Exclude(other);
			break;
		case CombineMode.Complement:
			region.Complement(other);
			break;
		default:
			throw new ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 16));
		}
		OnChanged();
	}

	public void TranslateBy(SizeF delta) {
		if(delta.IsEmpty) {
			return;
		}
		if(region == null) {
			return;
		}
		region.Translate(delta.Width, delta.Height);
		OnChanged();
	}

	public ClipRegion Clone() {
		ClipRegion copy = new ClipRegion(Bounds);
		if(region != null) {
			copy.region = region.Clone();
		}
		return copy;
	}

	private void EnsureRegion() {
		if(region == null) {
			region = new Region();
		}
	}

	protected override Region GetRegion() {
		return region;
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // RectScaleTransform: colour filter named by no compiled file; on types or members held nowhere
internal class RectScaleTransform : ColorFilter {
	public RectScaleTransform()
		: base() {
	}

	public RectScaleTransform(IAppearance appearance)
		: base() {
		Appearance = appearance;
	}

	public override AlignmentMode Apply(AlignmentMode color) {
		int red = ScaleChannel(color.Red);
		int green = ScaleChannel(color.Green);
		int blue = ScaleChannel(color.Blue);
		return new AlignmentMode(color.Alpha, red, green, blue);
	}

	private int ScaleChannel(int channel) {
		double value = ColorChannel.Convert(channel);
		value *= Appearance.Factor;
		return ColorChannel.Convert(MathUtil.Clamp(value, 0.0, 1.0));
	}

	protected override ColorFilter CreateInstance() {
		return new RectScaleTransform();
	}
}
#endif

#if LANVODEX_024_UNNAMED_INTERFACES // ShapeScaleTransform: colour filter named by no compiled file; on types or members held nowhere
internal class ShapeScaleTransform : ColorFilter {
	public override AlignmentMode Apply(AlignmentMode color) {
		PositionCursor cursor = new PositionCursor(color);
		cursor.Level = cursor.Level * Appearance.Factor;
		return new AlignmentMode(color.Alpha, cursor.ToColor());
	}

	protected override ColorFilter CreateInstance() {
		return new ShapeScaleTransform();
	}

	public ShapeScaleTransform() {
	}
}
#endif
