/// <summary>
/// Holds a character count and its raw text bytes, written as the count through BinaryHelpers
/// followed by the bytes.
/// </summary>
internal class SerializableRecord : RecordBase2
{
	[global::System.Runtime.CompilerServices.SpecialName()]
	internal int get_CharCount() {
		return this.aqzr;
	}
	
	[global::System.Runtime.CompilerServices.SpecialName()]
	internal void set_CharCount(int A_0) {
		this.aqzr = A_0;
	}
	
	[global::System.Runtime.CompilerServices.SpecialName()]
	internal byte[] get_TextBytes() {
		return this.aqzs;
	}
	
	[global::System.Runtime.CompilerServices.SpecialName()]
	internal void set_TextBytes(byte[] A_0) {
		this.aqzs = A_0;
	}
	
	protected override void Deserialize(global::System.IO.BinaryReader A_0) {
		this.set_CharCount(BinaryHelpers.hvx(A_0));
		// Reads two bytes per counted character, so a count of 5 reads 10 bytes; near the stream's
		// end ReadBytes can return fewer.
		this.set_TextBytes(A_0.ReadBytes((this.get_CharCount() * 2)));
	}
	
	protected override void Serialize(global::System.IO.BinaryWriter A_0) {
		BinaryHelpers.hvv(A_0, this.get_CharCount());
		// Writes the array as stored, so it must hold CharCount times two bytes for Deserialize to
		// read it back.
		A_0.Write(this.get_TextBytes());
	}
}
