/*
 * Record type adding no state; its constructor forwards every argument to sprg1.
 */
using sys = System;

namespace Spire.DataExport.Common
{
	internal class NameRecord : sprg1
	{
		public NameRecord
		(spraz doc,
		ushort id,
		ushort cb,
		byte[] data)
		: base(doc, id, cb, data)
		{
		}
	}
}
