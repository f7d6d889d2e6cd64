/*
 * Describes one content entry as a fixed binary header (offset, version, a flags word and size)
 * plus an optional stream holding the body bytes. Read and Write handle only the header.
 * WriteContent copies the body to the writer's current position and stores that position as the
 * offset, so a Write that follows it records where the body landed.
 */
using System.IO;

internal class ContentRecord : Record {
	#region Fields.
	private long offset;
	private short version;
	private bool isCompressed;
	private bool isEncrypted;
	private long size;
	internal Stream ContentStream;
	#endregion

	#region Properties.
	internal long GetOffset() {
		return offset;
	}
	internal void SetOffset(long value) {
		offset = value;
	}
	internal short GetVersion() {
		return version;
	}
	internal void SetVersion(short value) {
		version = value;
	}
	internal bool GetIsCompressed() {
		return isCompressed;
	}
	internal void SetIsCompressed(bool value) {
		isCompressed = value;
	}
	internal bool GetIsEncrypted() {
		return isEncrypted;
	}
	internal void SetIsEncrypted(bool value) {
		isEncrypted = value;
	}
	internal long GetSize() {
		return size;
	}
	internal void SetSize(long value) {
		size = value;
	}
	#endregion

	#region Methods.
	protected override void Read(BinaryReader A_0) {
		SetOffset(BinaryHelper.ReadUInt32(A_0));
		SetVersion(A_0.ReadInt16());
		// Bit 0 of the flags word marks compression and bit 1 marks encryption; for example, flags
		// 3 sets both, and any other bits are dropped.
		short flags = A_0.ReadInt16();
		SetIsCompressed((flags & 0x0001) == 0x0001);
		SetIsEncrypted((flags & 0x0002) == 0x0002);
		SetSize(BinaryHelper.ReadUInt32(A_0));
	}
	protected override void Write(BinaryWriter A_0) {
		BinaryHelper.WriteUInt32(A_0, GetOffset());
		BinaryHelper.WriteUInt16(A_0, GetVersion());
		// The flags word is rebuilt from the two booleans alone, so other bits seen on read are
		// not written back.
		short flags = (short)((GetIsCompressed() ? 1 : 0) | (GetIsEncrypted() ? 2 : 0));
		A_0.Write(flags);
		BinaryHelper.WriteUInt32(A_0, GetSize());
	}
	internal void WriteContent(BinaryWriter A_0) {
		if (ContentStream == null) {
			return;
		}
		// The offset becomes the absolute position in the writer's base stream where the body
		// starts.
		SetOffset(A_0.BaseStream.Position);
		Utilities.CopyStream(ContentStream, A_0.BaseStream);
		// Clearing the stream makes a second call write nothing and leave the offset as it was.
		ContentStream = null;
	}
	#endregion
}
