/*
 * Serializes a packet header through BinaryValueCodec as an Int64 offset, a nested cluster header
 * and cluster body, an Int64 length, and then Int16 flags and mode. Read and Write use the same
 * order, so a change to one must be made to both.
 */
using System;
using System.IO;

internal partial class PacketHeader : SerializableBase {
	public long Offset() {
		return offset;
	}

	public void SetOffset(long value) {
		offset = value;
	}

	internal ClusterHeader ClusterHeaderRef() {
		return clusterHeader;
	}

	internal ClusterBody ClusterBodyRef() {
		return clusterBody;
	}

	public long Length() {
		return length;
	}

	public void SetLength(long value) {
		length = value;
	}

	public short Flags() {
		return flags;
	}

	public void SetFlags(short value) {
		flags = value;
	}

	public short Mode() {
		return mode;
	}

	public void SetMode(short value) {
		mode = value;
	}

	/// <summary>
	/// The nested parts are created here because Read deserializes into these existing objects
	/// rather than making new ones.
	/// </summary>
	public PacketHeader(
		) {
		clusterHeader = new ClusterHeader(
			);
		clusterBody = new ClusterBody(
			);
	}

	protected override void Read(BinaryReader reader) {
		SetOffset(BinaryValueCodec.ReadInt64(reader));
		ClusterHeaderRef().Deserialize(reader);
		ClusterBodyRef().Deserialize(reader);
		SetLength(BinaryValueCodec.ReadInt64(reader));
		SetFlags(BinaryValueCodec.ReadInt16(reader));
		SetMode(BinaryValueCodec.ReadInt16(reader));
	}

	protected override void Write(BinaryWriter writer) {
		BinaryValueCodec.Write(writer, Offset());
		ClusterHeaderRef().Serialize(writer);
		ClusterBodyRef().Serialize(writer);
		BinaryValueCodec.Write(writer, Length());
		BinaryValueCodec.Write(writer, Flags());
		BinaryValueCodec.Write(writer, Mode());
	}
}
