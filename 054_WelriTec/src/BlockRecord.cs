/*
 * Turns a stored item into a byte offset in 512-byte sectors, where each item is four bytes read
 * as an Int32.
 */
using System.IO; 
#pragma warning disable 1591

class BlockRecord : RecordBase
{
	const int ItemSize = 4;
	#region Constructor Function
	internal BlockRecord() : base(ItemSize) 
	{   
	}
	#endregion
	#region Methods
	internal int GetSectorOffset(int index)
	{   
		// The value from dmv is multiplied by 512, so a stored 3 gives offset 1536.
		return (int)dmv(index) * 512;
	}
	#endregion
	#region Interface implementations
	protected override object ReadValue(BinaryReader data)
	{
		return data.ReadInt32();
	}
	#endregion
}
