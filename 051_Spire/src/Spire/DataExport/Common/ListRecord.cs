using sys = System;

namespace Spire.DataExport.Common
{
	/// <summary>
	/// Adds no state; the record bytes are handed unchanged to sprg1.
	/// </summary>
	internal class ListRecord : sprg1
	{
		/// <summary>
		/// Construct record from memory
		/// </summary>
		public ListRecord
		(spraz doc,
		ushort id,
		ushort cb,
		byte[] data)
		: base(doc, id, cb, data)
		{
		}
	}
}
