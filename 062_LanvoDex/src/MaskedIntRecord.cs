/*
 * Stores a single int that is read as 32 bits and masked with 0x3FFFFF to its low 22 bits. Write
 * outputs all 32 bits of whatever value is held.
 */
using System.IO;

internal class MaskedIntRecord : Record {
	#region Fields.
	private int value;
	#endregion

	#region Properties.
	internal int GetValue() {
		return value;
	}
	internal void SetValue(int A_0) {
		value = A_0;
	}
	#endregion

	#region Methods.
	protected override void Read(BinaryReader A_0) {
		SetValue(A_0.ReadInt32() & 0x3FFFFF);
	}
	protected override void Write(BinaryWriter A_0) {
		A_0.Write(GetValue());
	}
	#endregion
}
