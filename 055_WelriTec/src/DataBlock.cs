using System;
using System.Runtime.InteropServices;
using WelriTec.Core.Biff_Records.Structures;

[StructLayout(LayoutKind.Explicit), CLSCompliant(false)]
internal partial class DataBlock : DataStructure
{
	#region internal read-write blocks
	/// <summary>
	/// Read and written first in the record, before DataOffset and the payload.
	/// </summary>
	internal UInt16 FilePosition
	{
		get { return ffp; }
		set { ffp = value; }
	}

	internal uint DataOffset
	{
		get { return ᜃ; }
		set { ᜃ = value; }
	}

	internal Extent Payload
	{
		get { return ᜄ; }
		set { ᜄ = value; }
	}

	#endregion

	#region Methods
	/// <summary>
	/// Gets the size of the data.
	/// </summary>
	/// <returns></returns>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetSize() { while(true){ return 6 + ᜄ.ᜀ(); } }

	/// <summary>
	/// Fills the current object data from the array.
	/// </summary>
	internal override void Read(byte[] data, int offset)
	{while(true){ ffp = DataStructure.ᜁ(data, ref offset);ᜃ = DataStructure.ᜀ(data, ref offset);ᜄ.ᜁ(data, ref offset);return; } }

	/// <summary>
	/// Writes current object's data to the array.
	/// </summary>
	internal override int Write(byte[] data, int offset) {
		// The written size matches GetSize: 6 plus the payload size.
		while(true) {
			DataStructure.ᜀ(data, ref offset, ffp);
			DataStructure.ᜀ(data, ref offset, ᜃ);
			ᜄ.ᜀ(data, ref offset);
			return GetSize();
		}
	}
	#endregion

	/// <summary>
	/// Starts with an empty payload so GetSize and Write can run before Read.
	/// </summary>
	public DataBlock() : base() 
	{while(true){ ᜄ = default(Extent);return; } }
	
}
