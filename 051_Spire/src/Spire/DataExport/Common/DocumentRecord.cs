using sys = System;

namespace Spire.DataExport.Common
{
	/// <summary>
	/// Adds no state; all parsing of the raw bytes is left to ellania.
	/// </summary>
	internal class DocumentRecord : ellania
	{
		/// <summary>
		/// Construct record from memory
		/// </summary>
		public DocumentRecord
		(spraz doc,
		ushort id,
		ushort cb,
		byte[] data)
		: base(doc, id, cb, data)
		{
		}
	}
}
