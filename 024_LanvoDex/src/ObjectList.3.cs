/*
 * Keeps boxed long keys alongside a parallel list of EntryObject records, each stored in a
 * fixed-width slot sized by base.hof(). FindEntry maps a key to the entry at the same index.
 */
using System.Collections;
using System.IO;
internal class ObjectList : ListBase {
	public ObjectList(long offset) : base(offset)
	{
		hog(26L);
	}
	public ObjectList()
	{
		hog(26L);
	}
	protected override object ReadValue(BinaryReader reader)
	{
		return BinaryHelper.hpt(reader);
	}
	internal ArrayList GetItems()
	{
		return hob;
	}
	internal ArrayList GetEntries()
	{
		return hod;
	}
	protected override object ReadEntry(BinaryReader reader)
	{
		long position = reader.BaseStream.Position;
		EntryObject entry = new EntryObject();
		entry.__n5feceb66ffc86f38d952786c(reader);
		// Seeking from the slot start, not from where the entry stopped reading, keeps each entry
		// aligned to the slot width.
		reader.BaseStream.Position = position + base.hof();
		return entry;
	}
	protected override void WriteValue(BinaryWriter writer, object value)
	{
		BinaryHelper.hps(writer, (long)value);
	}
	protected override void WriteEntry(BinaryWriter writer, object value)
	{
		long position = writer.BaseStream.Position;
		EntryObject entry = (EntryObject)value;
		entry.__n353767b239099863e13ca954(writer);
		long num = writer.BaseStream.Position - position;
		// Short entries are zero-padded to the slot width; longer ones are left as written.
		if (num < base.hof()) {
			writer.Write(new byte[base.hof() - num]);
		}
	}
	internal EntryObject FindEntry(long key)
	{
		// Linear scan for the first equal key; no match returns null.
		int num = -1;
		for (int num2 = 0; num2 < hob.Count; num2++) {
			if ((long)hob[num2] == key) {
				num = num2;
				break;
			}
		}
		if (num == -1) {
			return null;
		}
		return GetEntries()[num] as EntryObject;
	}
}
