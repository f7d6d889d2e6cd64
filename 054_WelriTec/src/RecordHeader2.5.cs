/*
 * Holds a fixed-layout record header and moves it to and from a stream field by field, in one
 * fixed order. Clone gives a copy whose Identifier array is separate from the original's.
 */
using System.IO;

internal class RecordHeader2 : BinaryHelper
{
	#region CSharp2Java
    public const int  IdLength=16;
    public const int  FixedSize=36;
    #endregion

    internal int Kind;
    internal int Revision;
    internal byte[] Identifier;
    internal int ItemCount;
    internal int FirstValue;
    internal int SecondValue;
    internal int ThirdValue;
    internal int Category;
    internal int ExtensionCount;
    internal int Marker;
    internal int Reserved;

	public void Read( Stream A_0)
	{
// Stream.ReadByte returns -1 at end of stream, so a short stream leaves -1 in these byte fields
// instead of throwing.
Kind = A_0.ReadByte();
Revision = A_0.ReadByte();

Identifier = this.dwa(A_0,16);

ItemCount= BinaryHelper.dwa(A_0);

FirstValue = BinaryHelper.dvx(A_0);

SecondValue = BinaryHelper.dvx(A_0);

ThirdValue = BinaryHelper.dvx(A_0);

Category = A_0.ReadByte();
ExtensionCount = A_0.ReadByte();
Marker = A_0.ReadByte();
Reserved = A_0.ReadByte();

// This check runs after every field is read, so the stream has already moved past the fixed part
// when the exception is thrown.
if(ExtensionCount > 0)
	throw new System.NotImplementedException
	( "Extension data is not supported." );

} //method Read()


	public void Write(System.IO.Stream A_0)
	{
		// Each int is cast to byte, so only its low 8 bits are written.
		A_0.WriteByte((byte) Kind);
		A_0.WriteByte((byte) Revision);
		// Identifier must hold at least 16 bytes, or Stream.Write throws.
		A_0.Write(Identifier, 0, 16);
		BinaryHelper.dvw(A_0, (short) ItemCount);
		BinaryHelper.dvx(A_0, FirstValue);
		BinaryHelper.dvx(A_0, SecondValue);
		BinaryHelper.dvx(A_0, ThirdValue);
		A_0.WriteByte((byte) Category);
		A_0.WriteByte((byte) ExtensionCount);
		A_0.WriteByte((byte) Marker);
		A_0.WriteByte((byte) Reserved);
		return;

} //method Write()


	public RecordHeader2 Clone() {

    RecordHeader2 loc2 = ( RecordHeader2 )MemberwiseClone();

    	// MemberwiseClone copies only the array reference, so a new array is made here to keep
    	// changes to one copy's Identifier out of the other.
    	loc2.Identifier = new byte[Identifier.Length ];

    	Identifier.CopyTo( loc2.Identifier, 0 );

		return loc2;
} //method Clone()

} // class RecordHeader2
