/*
 * Reads and writes a property table laid out as a run of entries followed by the complex data
 * blocks those entries reference. The entry count comes from the constructor's second argument, so
 * a table built with the parameterless constructor reads no entries. Read loads every entry first,
 * then, in entry order, attaches and loads a block for each complex entry whose operand is
 * positive. Write emits all entries, then the blocks of the complex entries that hold data.
 */
using System;
using System.IO;
using System.Collections;
using DrawingFormat;

internal class PropertyTable : Record {
	#region Fields.
	private ArrayList entries = new ArrayList();
	private byte[] data;
	private int count;
	#endregion

	#region Constructor (s).
	public PropertyTable(Int32 A_0, Int32 A_1) {
		count = A_1;
	}
	public PropertyTable() {
	}
	#endregion

	#region Properties.
	public ArrayList GetEntries() {
		return entries;
	}
	public byte[] GetData() {
		return data;
	}
	public void SetData(byte[] value) {
		data = value;
	}
	#endregion

	#region Methods.
	protected override void Read(BinaryReader A_0) {
		for (Int32 i = 0; i < count; i++) {
			PropertyEntry entry = new PropertyEntry();
			entry.Load(A_0);
			GetEntries().Add(entry);
		}
		foreach (PropertyEntry item in GetEntries()) {
			// Simple entries, and complex ones with an operand of 0 or less, have no trailing
			// block and consume no further bytes.
			if (!item.GetDescriptor().GetIsComplex() || item.GetOperand() <= 0L) {
				continue;
			}
			DrawingFormat.Properties id = item.GetDescriptor().GetPropertyId();
			if (id == DrawingFormat.Properties.pVertices) {
				item.GetDescriptor().SetComplexData(new VertexArray());
			} else if (id == DrawingFormat.Properties.pSegmentInfo) {
				item.GetDescriptor().SetComplexData(new SegmentInfoArray());
			} else if (id == DrawingFormat.Properties.pConnectionSites) {
				item.GetDescriptor().SetComplexData(new ConnectionSiteArray());
			} else if (id == DrawingFormat.Properties.pGuides) {
				item.GetDescriptor().SetComplexData(new GuideArray());
			} else {
				// Any other complex property gets a generic block sized by its operand; an operand
				// of 24, for example, passes 24 as the size.
				item.GetDescriptor().SetComplexData(new ComplexDataBlock((int)item.GetOperand()));
			}
			// Blocks are read back to back, so their order in the stream must follow the order of
			// the entries.
			item.GetDescriptor().GetComplexData().Load(A_0);
		}
	}
	protected override void Write(BinaryWriter A_0) {
		foreach (PropertyEntry item in GetEntries()) {
			item.Save(A_0);
		}
		foreach (PropertyEntry item in GetEntries()) {
			if (item.GetDescriptor().GetIsComplex() && item.GetDescriptor().GetComplexData() != null) {
				item.GetDescriptor().GetComplexData().Save(A_0);
			}
		}
	}
	#endregion
}
