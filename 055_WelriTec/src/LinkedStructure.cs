using System;
using System.Runtime.InteropServices;
using WelriTec.Core.Biff_Records;
using WelriTec.Core.Biff_Records.Structures;

[CLSCompliant(false), StructLayout(LayoutKind.Explicit)]
internal partial class LinkedStructure : DataStructure
{

	#region Methods
	/// <summary>
	/// Gets the size of the data.
	/// </summary>
	/// <returns></returns>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetSize() { while(true) { return ᜀ; } }

	/// <summary>
	/// Fills the object data from the array.
	/// </summary>
	internal override void Read(byte[] data, int offset)
	{while(true){ this.ᜁ = DataStructure.ᜀ(data,ref offset);ᜂ = DataStructure.ᜃ(data,ref offset);ᜃ = DataStructure.ᜃ(data,ref offset);return; } }

	/// <summary>
	/// Writes entity data to the array.
	/// </summary>
	internal override int Write(byte[] data, int offset) {
		// Writes the three fields in the same order Read takes them; the returned size is the
		// stored value, not the bytes actually written.
		while(true) {
			WelriTec.Core.Biff_Records.Structures.DataStructure.ᜀ(data,ref offset,this.ᜁ);
			WelriTec.Core.Biff_Records.Structures.DataStructure.ᜀ(data,ref offset,ᜂ);
			WelriTec.Core.Biff_Records.Structures.DataStructure.ᜀ(data,ref offset,ᜃ);
			return ᜀ;
		}
	}
	#endregion
}
