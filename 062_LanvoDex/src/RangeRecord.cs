/*
 * A record made of a header followed by two unsigned 32-bit values. Read loads the header and then
 * calls the overridable Validate before reading either value, so a header with an unexpected
 * style, extent, level or offset stops reading right there with an exception.
 */
using System;
using System.IO;

internal class RangeRecord : Record {
	#region Fields.
	private RecordHeader info = new RecordHeader();
	private long first;
	private long second;
	#endregion
	
	#region Properties.
	public RecordHeader GetInfo() {
		return info;
	}
	public long GetFirst() {
		return first;
	}
	public void SetFirst(long value) {
		first = value;
	}
	public long GetSecond() {
		return second;
	}
	public void SetSecond(long value) {
		second = value;
	}
	#endregion
	
	#region Methods.
	/// <summary>
	/// The base check expects style 0, level 0, extent 61460 and offset 8.
	/// </summary>
	protected virtual void Validate() {
		if (GetInfo().Style != 0 || GetInfo().Extent != 61460 || GetInfo().Level != 0 || GetInfo().Offset != 8L) {
			throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", 18));
		}
	}
	protected override void Read(BinaryReader A_0) {
		GetInfo().Load(A_0);
		Validate();
		SetFirst(BinaryHelper.ReadUInt32(A_0));
		SetSecond(BinaryHelper.ReadUInt32(A_0));
	}
	/// <summary>
	/// Write does not call Validate, so the header is saved exactly as stored.
	/// </summary>
	protected override void Write(BinaryWriter A_0) {
		GetInfo().Save(A_0);
		BinaryHelper.WriteUInt32(A_0, GetFirst());
		BinaryHelper.WriteUInt32(A_0, GetSecond());
	}
	#endregion
}
