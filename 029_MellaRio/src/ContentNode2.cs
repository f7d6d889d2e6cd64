/*
 * Option-button record whose text payload and selected flag are shared with its peer buttons. A
 * peer is any option button in the owning group when FindOwner returns one, and otherwise any
 * option button in Book that has no owner. ReadTextValue borrows a payload from a peer when this
 * button has none. ApplyText writes one encoded payload to every peer. RefreshState clears the
 * flag on all peers and writes this button's 1-based position to the cell that its Data() segment
 * points to.
 */
using System.Windows;

internal class ContentNode2 : CellStyle9
{
	private bool dirty;
	private bool enabled;

	internal ContentNode2(SheetContext2 context) : base(context, RecordKind.OptionButton, context) {
		Shadow = new SheetRow(this);
	}

	public override string ReadTextValue()
	{
		var bytes = Payload;
		if (bytes == null) {
			// With no payload of its own, the button takes the first non-null payload from a peer.
			// If no peer has one, the result is null.
			var group = BuildLayout();
			if (group != null) {
				foreach (CellStyle9 item in group.CollectCells()) {
					if (item.Source() != RecordKind.OptionButton)
						continue;
					bytes = ((ContentNode2)item).Payload;
					if (bytes != null)
						break;
				}
			}
			else {
				foreach (CellStyle9 item in Book) {
					if (item.Source() != RecordKind.OptionButton || item.FindOwner() != null)
						continue;
					bytes = ((ContentNode2)item).Payload;
					if (bytes != null)
						break;
				}
			}
			if (bytes == null)
				return null;
		}
		// The whole byte array is decoded, and a leading '=' is removed, so "=A1" comes back as
		// "A1".
		var text = GetFormat().rcy().amdi(0, bytes.Length, bytes, 0, 0, false);
		if (text != null && text != "" && text[0] == '=')
			return text.Substring(1);
		return text;
	}

	public override void ApplyText(string value)
	{
		// Null or empty text clears the payload of this button and of its peers.
		var valid = false;
		// valid stays false for null or empty text, so every peer is given null instead of bytes.
		var bytes = value == null || value == "" ? null : StreamFormatRouter.Route(GetFormat(), GetMetrics().juy(), value, false, true, false, out valid);
		// When tph() is false, every option button in Book is updated, whether or not it has an
		// owner.
		if (!GetBook().tph()) {
			foreach (CellStyle9 item in Book) {
				if (item.Source() != RecordKind.OptionButton)
					continue;
				((ContentNode2)item).Payload = valid ? bytes : null;
			}
			return;
		}
		var group = BuildLayout();
		if (group == null) {
			foreach (CellStyle9 item in Book) {
				if (item.Source() != RecordKind.OptionButton || item.FindOwner() != null)
					continue;
				((ContentNode2)item).Payload = valid ? bytes : null;
			}
			return;
		}
		foreach (CellStyle9 item in group.CollectCells()) {
			if (item.Source() != RecordKind.OptionButton)
				continue;
			((ContentNode2)item).Payload = valid ? bytes : null;
		}
	}

	internal void SetDirty(bool value)
	{
		dirty = value;
	}

	public bool IsDirty()
	{
		return dirty;
	}

	public void RefreshState(bool value)
	{
		if (dirty == value)
			return;
		// index stays -1 unless this button turns up among the peers that are scanned.
		var index = -1;
		if (value) {
			// position counts only option buttons in scope. If this button is the third peer,
			// index is 2 and the cell gets 3.
			var position = 0;
			if (!GetBook().tph()) {
				foreach (CellStyle9 item in Book) {
					if (item.Source() != RecordKind.OptionButton)
						continue;
					((ContentNode2)item).dirty = false;
					if (item == this)
						index = position;
					position++;
				}
			}
			else {
				var group = BuildLayout();
				if (group != null) {
					foreach (CellStyle9 item in group.CollectCells()) {
						if (item.Source() != RecordKind.OptionButton)
							continue;
						((ContentNode2)item).dirty = false;
						if (item == this)
							index = position;
						position++;
					}
				}
				else {
					foreach (CellStyle9 item in Book) {
						if (item.Source() != RecordKind.OptionButton || item.FindOwner() != null)
							continue;
						((ContentNode2)item).dirty = false;
						if (item == this)
							index = position;
						position++;
					}
				}
			}
		}
		dirty = value;
		// The flag is stored even when this button was not found among its peers, but no cell is
		// written then.
		if (value && index == -1)
			return;
		if (Payload == null)
			return;
		var data = Data();
		var found = false;
		// The target row range is decoded from this button's own data. If no segment is found,
		// nothing is written.
		var range = CodecSelector.ExtractSegment(GetFormat(), data, 0, 0, 0, out found);
		if (!found)
			return;
		var cell = GetMetrics().jsq().adzx(range.StartRow, range.EndRow, false);
		// Clearing the flag writes 0, and setting it writes the 1-based position.
		cell.SetInt(value ? index + 1 : 0);
	}

	public bool Enabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	internal void CopyFrom(ContentNode2 source, CopyOptions options)
	{
		enabled = source.enabled;
		Payload = source.Payload;
		dirty = source.dirty;
		// The button's own fields are copied before the base-class copy runs.
		CopyFrom((CellStyle9)source, options);
	}

	public SheetGroup BuildLayout()
	{
		// A null owner means the button counts as ungrouped, which sends peer lookups to Book.
		return FindOwner();
	}
}
