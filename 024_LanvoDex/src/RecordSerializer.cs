/*
 * Reads or writes a record as three parts, passing the same reader or writer to each part's
 * serializer in turn.
 */
using System.IO;

internal class RecordSerializer: SerializerBase {
	// Methods
	protected override void Serialize(BinaryReader A_0) {
		this.firstPart.Process(A_0);
		this.secondPart.Process(A_0);
		this.thirdPart.Process(A_0);
	}
	protected override void Serialize(BinaryWriter A_0) {
		// This is the same order as reading, so each part is read back from where it was written.
		this.firstPart.Process(A_0);
		this.secondPart.Process(A_0);
		this.thirdPart.Process(A_0);
	}
	
	// Fields
	private FirstPartSerializer firstPart = new FirstPartSerializer();
	private SecondPartSerializer secondPart = new SecondPartSerializer();
	private ThirdPartSerializer thirdPart = new ThirdPartSerializer();

	public RecordSerializer() {
	}
}
