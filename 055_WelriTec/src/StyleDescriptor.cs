/*
 * Holds a fixed 40-byte record: two single bytes, a 16-bit Width, two more single bytes, then a
 * 10-byte and a 24-byte block. Read and Write walk the fields in the same order, so a layout
 * change must touch both methods and GetSize.
 */
using WelriTec.Core.Biff_Records;
using WelriTec.Core.Biff_Records.Structures;
using System;
using WelriTec.Core.Escher;

#pragma warning disable
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential), CLSCompliant(false)]
internal partial class StyleDescriptor : DataStructure
{
	#region Public Block Declaration
	internal byte Size
	{
		get { return fsz; }
		set {
			if(value != fsz)
			{
				fsz = value;
			}
		}
	}

	internal byte Tag
	{
		get { return fta; }
		set {
			if(value != fta)
			{
				fta = value;
			}
		}
	}

	internal Int16 Width
	{
		get { return ᜅ; }
		set {
			if(value != ᜅ)
			{
				ᜅ = value;
			}
		}
	}

	internal byte Level
	{
		get { return ᜆ; }
		set {
			if(value != ᜆ)
			{
				ᜆ = value;
			}
		}
	}

	internal byte Flags
	{
		get { return ᜇ; }
		set {
			if(value != ᜇ)
			{
				ᜇ = value;
			}
		}
	}
	#endregion

	#region Overridden Methods
	/// <summary>
	/// Gets the size of the data.
	/// </summary>
	/// <returns></returns>
	[System.Runtime.CompilerServices.SpecialName]
	internal override int GetSize() { while(true) { return 40; } }

	/// <summary>
	/// Single-byte fields advance offset by hand, while the helper calls move it through their ref
	/// parameter.
	/// </summary>
	internal override void Read(byte[] data, int offset)
	{
		fsz = data[offset];
		offset += 1;
		fta = data[offset];
		offset += 1;
		ᜅ = DataStructure.ᜄ(data, ref offset);
		ᜆ = data[offset];
		offset += 1;
		ᜇ = data[offset];
		offset += 1;
		// Reads 10 then 24 bytes; with the 1+1+2+1+1 leading bytes this totals the 40 that GetSize
		// reports.
		ᜈ = DataStructure.ᜀ(data, 10, ref offset);
		ᜉ = DataStructure.ᜀ(data, 24, ref offset);
	}

	internal override int Write(byte[] data, int offset) { while(true) {
		data[offset] = fsz;
		offset += 1;
		data[offset] = fta;
		offset += 1;
		DataStructure.ᜀ(data, ref offset, ᜅ);
		data[offset] = ᜆ;
		offset += 1;
		data[offset] = ᜇ;

		offset += 1;
		DataStructure.ᜀ(data, ref offset, ᜈ);
		DataStructure.ᜀ(data, ref offset, ᜉ);
		// Returns the fixed size instead of counting bytes, so it holds only while the buffers
		// stay 10 and 24 long.
		return 40;
	} }
	#endregion

	#region Constructor
	/// <summary>
	/// Allocates zero-filled buffers with the lengths Read uses, so a new object has both trailing
	/// blocks before any Read.
	/// </summary>
	public StyleDescriptor() : base()	{
		ᜉ = new byte[24];
		ᜈ = new byte[10];
	}
	#endregion
}
