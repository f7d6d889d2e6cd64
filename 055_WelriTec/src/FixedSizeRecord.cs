/*
 * Abstract base for Escher records whose payload length is a stored value set at construction. It
 * reports itself as a container with version 0, and subclasses supply Read and Write.
 */
using System.IO;
using System.Runtime.CompilerServices;




abstract class FixedSizeRecord : EscherRecordBase
{
    int dataSize;
    protected FixedSizeRecord(int recordId,int A_1) : base(recordId)
	{
	    dataSize = A_1;
	}
	[SpecialName]
	override internal bool IsContainer() { return true; }
	[SpecialName]
	 override internal int GetVersion() { return 0; }

	[SpecialName]
     internal int GetDataSize() { return dataSize; }
	[SpecialName]
     internal void SetDataSize(int A_0) { dataSize = A_0; }
	abstract internal void Read(BinaryReader reader);
	abstract internal void Write(BinaryWriter writer);
}
