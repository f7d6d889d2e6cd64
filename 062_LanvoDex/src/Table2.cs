/*
 * Table read in two passes: a count, that many ElementHeader entries and a 32-bit trailer value,
 * then each header's ShapeInfoRecord elements in header order, as many as its ElementCount
 * reports. Writing emits the same layout.
 */
using System.IO;
using System.Collections;

internal class Table2 : BinaryRecord {
	public ArrayList Items {
		get {
			return items;
		}
		set {
			items = value;
		}
	}

	protected override void ReadContent(BinaryReader reader) {
		count = reader.ReadUInt32();
		for (uint num = (uint)0; num < count; num += (uint)0x1L) {
			ElementHeader header = new ElementHeader();
			header.ReadFrom(reader);
			items.Add(header);
		}

		trailer = reader.ReadUInt32();

		for (uint num2 = (uint)0; num2 < count; num2 += (uint)0x1L) {
			// Elements for header 0 come first, then those for header 1, and so on; each element
			// is stored into its header's own list at its index.
			for (uint num3 = (uint)0; num3 < ((ElementHeader)items[(int)num2]).ElementCount(); num3 += (uint)0x1L)
			{
				ShapeInfoRecord element = new ShapeInfoRecord();
				element.ReadFrom(reader);
				((ElementHeader)items[(int)num2]).ElementList()[(int)num3] = element;
			}
		}
	}

	protected override void WriteContent(BinaryWriter writer) {
		writer.Write(count);
		foreach (ElementHeader header in items) {
			header.WriteTo(writer);
        }

		writer.Write(trailer);

		for (uint num = (uint)0; num < count; num += (uint)0x1L) {
			for (uint num2 = (uint)0; num2 < ((ElementHeader)items[(int)num]).ElementCount(); num2 += (uint)0x1L) {
				((ElementHeader)items[(int)num]).ElementList()[(int)num2].WriteTo(writer);
			}
		}
	}

	private ArrayList items = new ArrayList();

	private uint count;

	private uint trailer;
}
